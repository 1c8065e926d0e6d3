// Stand-in for the back-office REST server: serves the paths SyncService requests, on 127.0.0.1, from state loaded out of seed.json.
using System;
using System.Collections.Concurrent;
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

var store = Store.Load(seed);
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
            companyId = user.CompanyId,
            enablePairing = user.EnablePairing,
            isRFID = user.IsRfid,
            apkVersion = store.Apk.Version,
            apkUpdate = store.Apk.Update,
            apkLink = $"{context.Request.Scheme}://{context.Request.Host}/Api/V2/File/Apk/{store.Apk.File}"
        }
    });
});

app.MapGet("/Api/V2/HHT/General/CheckApkVersion", () => Results.Json(new { success = true, message = store.Apk.Version }));

// The new version's package; its bytes name the version it carries.
app.MapGet("/Api/V2/File/Apk/{file}", (string file) =>
    file == store.Apk.File ? Results.Bytes(System.Text.Encoding.UTF8.GetBytes("APK " + store.Apk.Version), "application/vnd.android.package-archive") : Results.NotFound());

app.MapGet("/Api/V2/Dorvanix/Data/GetLocations", (HttpContext context) =>
    Results.Json(new { success = true, locations = store.Locations.Where(l => Me(context).Locations.Contains(l.Code)) }));

app.Run();
