// Stand-in for the back-office REST server: serves the paths SyncService requests, on 127.0.0.1, from state loaded out of seed.json.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.IO;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.AspNetCore.Http;
using StandIn.Server;

var port = args.SkipWhile(a => a != "--port").Skip(1).FirstOrDefault() ?? "5080";
var seed = args.SkipWhile(a => a != "--data").Skip(1).FirstOrDefault() ?? Path.Combine(AppContext.BaseDirectory, "seed.json");

var uploads = args.SkipWhile(a => a != "--uploads").Skip(1).FirstOrDefault() ?? Path.Combine(AppContext.BaseDirectory, "uploads");
var store = Store.Load(seed);
var openUploads = new ConcurrentDictionary<string, string>();
var sessions = new ConcurrentDictionary<string, User>();

var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = Array.Empty<string>() });
builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var app = builder.Build();

// Every data call must carry the token that sign-in issued; sign-in and the file paths are open,
// as the app calls them on its tokenless client.
app.Use(async (context, next) =>
{
    var path = context.Request.Path.Value ?? "";
    if (path.StartsWith("/Api/V2/HHT/Authenticate/") || path.StartsWith("/Api/V2/File/"))
    {
        await next();
        return;
    }
    var auth = context.Request.Headers.Authorization.ToString();
    if (!auth.StartsWith("Bearer ") || !sessions.TryGetValue(auth.Substring(7), out var user))
    {
        context.Response.StatusCode = StatusCodes.Status401Unauthorized;
        return;
    }
    context.Items["user"] = user;
    await next();
});

User Me(HttpContext context) => (User)context.Items["user"];

app.MapPost("/Api/V2/HHT/Authenticate/Login", (LoginRequest login, HttpContext context) =>
{
    var apk = store.CurrentApk();
    var user = store.Users.FirstOrDefault(u => string.Equals(u.Username, login.Username, StringComparison.OrdinalIgnoreCase));
    if (user == null || user.Password != login.Password)
        return Results.Json(new { success = false, message = "Invalid username or password" });
    var token = Guid.NewGuid().ToString("N");
    sessions[token] = user;
    return Results.Json(new
    {
        success = true,
        authHeader = new
        {
            username = user.Username,
            token,
            validTill = DateTime.Now.AddHours(8),
            location = store.Locations.First(l => l.Code == user.Locations[0]),
            locations = store.Locations.Where(l => user.Locations.Contains(l.Code)),
            companyId = user.CompanyId,
            enablePairing = user.EnablePairing,
            isRFID = user.IsRfid,
            apkVersion = apk.Version,
            apkUpdate = apk.Update,
            apkLink = $"{context.Request.Scheme}://{context.Request.Host}/Api/V2/File/Apk/{apk.File}"
        }
    });
});

app.MapGet("/Api/V2/HHT/General/CheckApkVersion", () => Results.Json(new { success = true, message = store.CurrentApk().Version }));

// The new version's package; its bytes name the version it carries.
app.MapGet("/Api/V2/File/Apk/{file}", (string file) =>
    file == store.CurrentApk().File ? Results.Bytes(System.Text.Encoding.UTF8.GetBytes("APK " + store.CurrentApk().Version), "application/vnd.android.package-archive") : Results.NotFound());

// Orders of the warehouse with a line that has fewer tags paired than ordered.
app.MapGet("/Api/V2/Data/GetPendingOrderCount", (int warehouseId) => Results.Json(new
{
    success = true,
    pendingPairingCount = store.Orders.Count(o => o.WarehouseId == warehouseId && o.Lines.Any(l => store.Tags.Count(t => t.DetailId == l.DetailId) < l.OrderQty)),
    pendingReceivingCount = store.Orders.Count(o => o.WarehouseId == warehouseId && store.Tags.Any(t => t.OrderId == o.OrderId && !t.IsReceived))
}));

app.MapGet("/Api/V2/Data/GetSerialDetails", (string serialNo) =>
{
    var tag = store.FindTag(serialNo);
    if (tag == null)
        return Results.Json(new { success = false, message = $"Serial {serialNo} not found" });
    var item = store.Items.First(i => i.ItemMasterId == tag.ItemMasterId);
    return Results.Json(new
    {
        success = true,
        serialNo = new
        {
            itemMasterId = item.ItemMasterId,
            image = item.Image,
            serialNo = tag.Epc,
            qty = 1,
            itemMasterCode = item.Code,
            description = item.Description,
            itemCategory = item.Category,
            size = item.Size,
            color = item.Color,
            location = store.Locations.FirstOrDefault(l => l.WarehouseId == tag.WarehouseId)?.Code,
            orderNo = store.Orders.FirstOrDefault(o => o.OrderId == tag.OrderId)?.OrderNo,
            receivedDate = tag.History.LastOrDefault(h => h.TranType == "Receiving")?.TranDate,
            status = store.Status(tag)
        }
    });
});

app.MapPut("/Api/V2/Data/UpdateSkuImage", (ItemImage body) =>
{
    var item = store.Items.FirstOrDefault(i => i.ItemMasterId == body.ItemMasterId);
    if (item == null)
        return Results.Json(new { success = false, message = $"Item {body.ItemMasterId} not found" });
    item.Image = body.Image;
    return Results.Json(new { success = true, message = $"Image of {item.Code} updated" });
});

// The app sends the EPC list as the body of a GET.
async Task<List<string>> EpcList(HttpRequest request) =>
    await JsonSerializer.DeserializeAsync<List<string>>(request.Body) ?? new List<string>();

object SerialOf(Tag tag) => new { epc = tag.Epc, serial = tag.Epc, isActive = tag.IsActive };

// Counted tags grouped by their item; tags the server does not know are left out.
app.MapGet("/Api/V2/Dorvanix/StockCount/CheckStockCountEpc", async (HttpRequest request) =>
{
    var tags = (await EpcList(request)).Select(store.FindTag).Where(t => t != null).ToList();
    return Results.Json(new
    {
        success = true,
        details = tags.GroupBy(t => t.ItemMasterId).Select(g =>
        {
            var item = store.Items.First(i => i.ItemMasterId == g.Key);
            return new
            {
                itemMasterId = item.ItemMasterId,
                itemMasterCode = item.Code,
                itemMasterDesc = item.Description,
                itemUomId = item.UomId,
                itemUomCode = item.UomCode,
                orderSerialList = g.Select(SerialOf)
            };
        })
    });
});

app.MapGet("/Api/V2/Dorvanix/Data/QuerySerial", (string serial) =>
{
    var tag = store.FindTag(serial);
    if (tag == null)
        return Results.Json(new { success = false, message = $"Serial {serial} not found" });
    var item = store.Items.First(i => i.ItemMasterId == tag.ItemMasterId);
    var location = store.Locations.FirstOrDefault(l => l.WarehouseId == tag.WarehouseId);
    return Results.Json(new
    {
        success = true,
        detail = new
        {
            serial = tag.Epc,
            warehouseCode = location?.Code,
            warehouseDesc = location?.Description,
            itemMasterCode = item.Code,
            itemUomCode = item.UomCode,
            itemMasterDesc = item.Description,
            isActive = tag.IsActive,
            isReceived = tag.IsReceived
        },
        tranDetail = tag.History
    });
});

// A file arrives in chunks: begin names it, each chunk is written at its offset, end keeps it
// under the uploads folder when all its bytes came, or drops it.
app.MapGet("/Api/V2/File/BeginFileUpload", (string fileName) =>
{
    var handle = Guid.NewGuid().ToString("N");
    Directory.CreateDirectory(uploads);
    File.WriteAllBytes(Path.Combine(uploads, handle + ".part"), Array.Empty<byte>());
    openUploads[handle] = Path.GetFileName(fileName);
    return Results.Json(new { success = true, message = handle });
});

app.MapPost("/Api/V2/File/UploadChunk", (MediaChunk chunk) =>
{
    if (chunk.FileHandle == null || !openUploads.ContainsKey(chunk.FileHandle))
        return Results.Json(new { success = false, message = "Unknown file handle" });
    using (var part = new FileStream(Path.Combine(uploads, chunk.FileHandle + ".part"), FileMode.Open))
    {
        part.Position = long.Parse(chunk.StartAt);
        var bytes = Convert.FromBase64String(chunk.Data ?? "");
        part.Write(bytes, 0, bytes.Length);
    }
    return Results.Json(new { success = true });
});

app.MapGet("/Api/V2/File/EndFileUpload", (string fileHandle, bool quitUpload, long fileSize) =>
{
    if (!openUploads.TryRemove(fileHandle, out var fileName))
        return Results.Json(new { success = false, message = "Unknown file handle" });
    var part = Path.Combine(uploads, fileHandle + ".part");
    if (quitUpload || new FileInfo(part).Length != fileSize)
    {
        File.Delete(part);
        return Results.Json(new { success = false, message = quitUpload ? "Upload cancelled" : "File size does not match" });
    }
    File.Move(part, Path.Combine(uploads, fileName), true);
    return Results.Json(new { success = true, message = fileName });
});

app.Run();
