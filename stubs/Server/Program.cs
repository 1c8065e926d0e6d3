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
            qty = tag.Qty,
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
            isReceived = tag.IsReceived,
            isMissing = tag.IsMissing,
            isIssued = tag.IsIssued
        },
        tranDetail = tag.History
    });
});

// Receiving: printed tag ranges ("Generate" orders) and RFID tags ("Pairing" orders) are paired
// to order lines; a line's paired count is the number of tags on it.
int Paired(long detailId) => store.Tags.Count(t => t.DetailId == detailId);

object LineOf(Order order, OrderLine line, IEnumerable<Tag> serials = null)
{
    var item = store.Items.First(i => i.ItemMasterId == line.ItemMasterId);
    return new
    {
        detailId = line.DetailId,
        itemMasterId = item.ItemMasterId,
        itemMasterCode = item.Code,
        itemMasterDesc = item.Description,
        description = item.Description,
        itemUomId = item.UomId,
        itemUomCode = item.UomCode,
        orderQty = line.OrderQty,
        generatedQty = Paired(line.DetailId),
        pendingQty = line.OrderQty - Paired(line.DetailId),
        orderSerialList = (serials ?? Enumerable.Empty<Tag>()).Select(SerialOf)
    };
}

void Record(Tag tag, string tranType, string desc, User user)
{
    tag.History.Add(new TagEvent { TranType = tranType, TranDate = DateTime.Now, TranLocation = store.Locations.FirstOrDefault(l => l.WarehouseId == tag.WarehouseId)?.Code, TranDesc = desc + " by " + user.Username });
}

const string NoSerials = "No serials to post";

// A tag the server does not know, or one released from its line and never received, can be paired.
bool Free(Tag tag) => tag == null || (tag.IsActive && !tag.IsReceived && tag.DetailId == 0);

void Pair(string epc, int itemMasterId, Order order, long detailId, User user)
{
    var tag = store.FindTag(epc);
    if (tag == null)
        store.Tags.Add(tag = new Tag { Epc = epc, IsActive = true });
    tag.ItemMasterId = itemMasterId;
    tag.OrderId = order.OrderId;
    tag.DetailId = detailId;
    tag.WarehouseId = order.WarehouseId;
    Record(tag, "Pairing", "Paired on " + order.OrderNo, user);
}

// Only a tag paired to the line and not received yet can be released from it.
string Unreleasable(Tag tag, long detailId) =>
    tag?.DetailId != detailId ? $"{tag?.Epc} is not paired to this line" : tag.IsReceived ? $"{tag.Epc} Received Before" : null;

// A released tag keeps its record and history, with no order or line.
void Release(Tag tag, Order order, User user)
{
    tag.OrderId = 0;
    tag.DetailId = 0;
    Record(tag, "Unpairing", "Released from " + order.OrderNo, user);
}

// Orders of the warehouse and type: with a line still to pair, or for unpairing with tags paired.
app.MapGet("/Api/V2/Dorvanix/Receiving/GetReceivingOrders", (int warehouseId, string type, bool isUnpair) => Results.Json(new
{
    success = true,
    orders = store.Orders
        .Where(o => o.WarehouseId == warehouseId && o.Type == type)
        .Where(o => isUnpair ? store.Tags.Any(t => t.OrderId == o.OrderId) : o.Lines.Any(l => Paired(l.DetailId) < l.OrderQty))
        .Select(o => new { orderId = o.OrderId, orderNo = o.OrderNo })
}));

app.MapPut("/Api/V2/Dorvanix/Receiving/GetMultiReceivingOrderDetails", (OrderQuery query) =>
{
    var ids = query.Orders.Split(',').Select(long.Parse).ToList();
    return Results.Json(new
    {
        success = true,
        details = store.Orders.Where(o => ids.Contains(o.OrderId)).SelectMany(o => o.Lines.Select(l => LineOf(o, l)))
    });
});

// The serials of receiving orders, by number, still to receive for the given item codes.
app.MapGet("/Api/V2/Dorvanix/Receiving/GetMultiReceivingOrderSerialsByCode", async (HttpRequest request, string orders) =>
{
    var codes = await EpcList(request);
    var ids = store.Orders.Where(o => orders.Split(',').Contains(o.OrderNo)).Select(o => o.OrderId).ToList();
    if (ids.Count == 0)
        return Results.Json(new { success = false, message = $"Order {orders} not found" });
    return Results.Json(new
    {
        success = true,
        serialNos = store.Tags.Where(t => ids.Contains(t.OrderId) && !t.IsReceived && codes.Contains(store.Items.First(i => i.ItemMasterId == t.ItemMasterId).Code)).Select(ItemSerialOf)
    });
});

app.MapGet("/Api/V2/Dorvanix/Data/CheckReceivingSerial", (string serialNo, long orderId) =>
{
    var tag = store.FindTag(serialNo);
    var order = store.Orders.FirstOrDefault(o => o.OrderId == orderId);
    if (tag == null || order == null || tag.OrderId != orderId)
        return Results.Json(new { success = false, message = $"{serialNo} is not paired to this order" });
    var line = order.Lines.First(l => l.DetailId == tag.DetailId);
    var item = store.Items.First(i => i.ItemMasterId == line.ItemMasterId);
    return Results.Json(new
    {
        success = true,
        serialNo = new
        {
            detailId = line.DetailId,
            itemMasterId = item.ItemMasterId,
            itemUomId = item.UomId,
            itemMasterCode = item.Code,
            description = item.Description,
            detailQty = line.OrderQty,
            generatedQty = Paired(line.DetailId)
        }
    });
});

// Pairs a printed range to its line, or releases it; all or nothing.
app.MapPost("/Api/V2/Dorvanix/Receiving/UpdateReceivingOrder", (SerialPosting posting, HttpContext context) =>
{
    var order = store.Orders.FirstOrDefault(o => o.OrderId == posting.OrderId);
    if (order == null)
        return Results.Json(new { success = false, message = $"Order {posting.OrderId} not found" });
    if (posting.ItemSerialList.Count == 0)
        return Results.Json(new { success = false, message = NoSerials });
    lock (store)
    {
        foreach (var serial in posting.ItemSerialList)
        {
            var tag = store.FindTag(serial.SerialNo);
            if (posting.IsPairing && !Free(tag))
                return Results.Json(new { success = false, message = $"{serial.SerialNo} is already registered" });
            if (!posting.IsPairing && (tag == null || tag.OrderId != order.OrderId))
                return Results.Json(new { success = false, message = $"{serial.SerialNo} is not paired to {order.OrderNo}" });
            if (!posting.IsPairing && Unreleasable(tag, serial.DetailId) is string refused)
                return Results.Json(new { success = false, message = refused });
            var line = order.Lines.FirstOrDefault(l => l.DetailId == serial.DetailId);
            if (posting.IsPairing && (line == null || Paired(line.DetailId) + posting.ItemSerialList.Count > line.OrderQty))
                return Results.Json(new { success = false, message = $"More tags than line {serial.DetailId} of {order.OrderNo} takes" });
        }
        foreach (var serial in posting.ItemSerialList)
        {
            if (posting.IsPairing)
                Pair(serial.SerialNo, serial.ItemMasterId, order, serial.DetailId, Me(context));
            else
                Release(store.FindTag(serial.SerialNo), order, Me(context));
        }
    }
    return Results.Json(new { success = true, message = $"{posting.ItemSerialList.Count} tags {(posting.IsPairing ? "paired to" : "released from")} {order.OrderNo}" });
});

app.MapGet("/Api/V2/Dorvanix/Receiving/GetReceivingDetails", (long orderId, string type) =>
{
    var order = store.Orders.FirstOrDefault(o => o.OrderId == orderId && o.Type == type);
    return order == null
        ? Results.Json(new { success = false, message = $"Order {orderId} not found" })
        : Results.Json(new { success = true, details = order.Lines.Select(l => LineOf(order, l)) });
});

app.MapGet("/Api/V2/Dorvanix/Receiving/GetPairedDetails", (long orderId) =>
{
    var order = store.Orders.FirstOrDefault(o => o.OrderId == orderId);
    return order == null
        ? Results.Json(new { success = false, message = $"Order {orderId} not found" })
        : Results.Json(new
        {
            success = true,
            details = order.Lines.Where(l => Paired(l.DetailId) > 0).Select(l => LineOf(order, l, store.Tags.Where(t => t.DetailId == l.DetailId)))
        });
});

// The read tags the server already knows, which cannot be paired again.
app.MapGet("/Api/V2/Dorvanix/Receiving/CheckEpcReceivingStatus", async (HttpRequest request) =>
{
    var known = (await EpcList(request)).Select(store.FindTag).Where(t => !Free(t)).ToList();
    return Results.Json(new
    {
        success = true,
        details = known.Count == 0 ? new object[0] : new object[] { new { orderSerialList = known.Select(SerialOf) } }
    });
});

// RFID tags are paired to, or released from, one order line.
IResult FactoryPosting(FactoryPosting posting, bool pairing, User user)
{
    var order = store.Orders.FirstOrDefault(o => o.OrderId == posting.OrderId);
    var detail = posting.Details?.FirstOrDefault();
    var line = order?.Lines.FirstOrDefault(l => l.DetailId == detail?.DetailId);
    if (line == null)
        return Results.Json(new { success = false, message = "Order line not found" });
    var epcs = detail.OrderSerialList.Select(s => s.Epc).ToList();
    if (epcs.Count == 0)
        return Results.Json(new { success = false, message = NoSerials });
    lock (store)
    {
        if (pairing && epcs.FirstOrDefault(e => !Free(store.FindTag(e))) is string taken)
            return Results.Json(new { success = false, message = $"{taken} is already registered" });
        if (pairing && Paired(line.DetailId) + epcs.Count > line.OrderQty)
            return Results.Json(new { success = false, message = $"More tags than {order.OrderNo} line {line.DetailId} takes" });
        if (!pairing && epcs.Select(e => Unreleasable(store.FindTag(e) ?? new Tag { Epc = e }, line.DetailId)).FirstOrDefault(m => m != null) is string refused)
            return Results.Json(new { success = false, message = refused });
        foreach (var epc in epcs)
        {
            if (pairing)
                Pair(epc, line.ItemMasterId, order, line.DetailId, user);
            else
                Release(store.FindTag(epc), order, user);
        }
    }
    return Results.Json(new { success = true, message = $"{epcs.Count} tags {(pairing ? "paired to" : "released from")} {order.OrderNo}" });
}

app.MapPut("/Api/V2/Dorvanix/Receiving/UpdateFactoryPairing", (FactoryPosting posting, HttpContext context) => FactoryPosting(posting, true, Me(context)));
app.MapPut("/Api/V2/Dorvanix/Receiving/UpdateFactoryUnpair", (FactoryPosting posting, HttpContext context) => FactoryPosting(posting, false, Me(context)));

// One ZPL label per serial, with the item and the serial as a barcode; printing is recorded.
app.MapPost("/Api/V2/Dorvanix/Print/GetPrintingTemplate", (string type, bool isPrint, List<PostedSerial> serials, HttpContext context) =>
{
    var tags = serials.Select(s => store.FindTag(s.SerialNo)).ToList();
    var missing = serials.Where((s, i) => tags[i] == null).Select(s => s.SerialNo).FirstOrDefault();
    if (missing != null)
        return Results.Json(new { success = false, message = $"Serial {missing} not found" });
    if (isPrint)
        foreach (var tag in tags)
            Record(tag, "Print", "Label printed", Me(context));
    return Results.Json(new
    {
        success = true,
        itemPrintList = tags.Select(t =>
        {
            var item = store.Items.First(i => i.ItemMasterId == t.ItemMasterId);
            return new { printCode = $"^XA^FO30,30^A0N,30,30^FD{item.Code} {item.Description}^FS^FO30,80^BCN,80,Y,N,N^FD{t.Epc}^FS^XZ" };
        })
    });
});

// Putaway: the serials of read tags, the bins of the warehouse, and putting serials into a bin.
object ItemSerialOf(Tag tag)
{
    var item = store.Items.First(i => i.ItemMasterId == tag.ItemMasterId);
    return new { serialNo = tag.Epc, epcNo = tag.Epc, regradedSerialNo = tag.Epc, itemMasterId = item.ItemMasterId, itemMasterCode = item.Code, regradedItemMasterCode = item.Code, qty = tag.Qty, suggestedLocations = tag.BinCode, pallet = tag.Pallet };
}

app.MapGet("/Api/V2/Dorvanix/Data/GetSerialByEpcList", async (HttpRequest request, bool isPutaway) =>
{
    var epcs = await EpcList(request);
    // For a putaway, only received serials still in the warehouse.
    var usable = epcs.Select(store.FindTag).Where(t => t != null && t.IsActive && (!isPutaway || (t.IsReceived && !t.IsIssued))).ToList();
    return Results.Json(new
    {
        success = true,
        serialNos = usable.Select(ItemSerialOf),
        invalidSerialNos = epcs.Where(e => !usable.Any(t => string.Equals(t.Epc, e, StringComparison.OrdinalIgnoreCase))).Select(e => new { serialNo = e, epcNo = e })
    });
});

app.MapGet("/Api/V2/Dorvanix/Data/GetBinLocationByLoc", (int warehouseId, string location) =>
{
    var bin = store.Bins.FirstOrDefault(b => b.WarehouseId == warehouseId && string.Equals(b.Code, location, StringComparison.OrdinalIgnoreCase));
    return bin == null
        ? Results.Json(new { success = false, message = $"Bin {location} not found" })
        : Results.Json(new { success = true, location = new { binId = bin.BinId, code = bin.Code, warehouseId = bin.WarehouseId } });
});

// The serials of receiving orders, by id, not put away yet.
app.MapGet("/Api/V2/Dorvanix/Receiving/GetMultiReceivingOrderSerials", async (HttpRequest request) =>
{
    var ids = (await EpcList(request)).Select(long.Parse).ToList();
    return Results.Json(new { success = true, serialNos = store.Tags.Where(t => ids.Contains(t.OrderId) && t.IsActive && t.BinCode == null).Select(ItemSerialOf) });
});

// The serials of discrepancy orders, by number, not put away yet.
app.MapGet("/Api/V2/Dorvanix/Discrepancy/GetMultiDiscrepancyOrderSerials", (HttpRequest request) =>
    OrderSerials(request, store.DiscrepancyOrders, "Discrepancy", t => t.BinCode == null));

// Serials put away to a bin, given by code or id; order putaways post the same way.
IResult PutAway(BinPosting posting, HttpContext context)
{
    var bin = store.Bins.FirstOrDefault(b => b.Code == posting.BinCode || b.BinId.ToString() == posting.BinCode);
    if (bin == null || bin.WarehouseId != posting.Warehouse?.WarehouseId)
        return Results.Json(new { success = false, message = $"Bin {posting.BinCode} is not in this warehouse" });
    var tags = posting.SerialList.Select(s => store.FindTag(s.SerialNo)).ToList();
    if (tags.Count == 0)
        return Results.Json(new { success = false, message = NoSerials });
    if (tags.Any(t => t == null || !t.IsActive))
        return Results.Json(new { success = false, message = "A serial cannot be put away" });
    foreach (var tag in tags)
    {
        tag.BinCode = bin.Code;
        tag.WarehouseId = bin.WarehouseId;
        Record(tag, "Putaway", "Put away to " + bin.Code, Me(context));
    }
    return Results.Json(new { success = true, message = $"{tags.Count} serials put away to {bin.Code}" });
}
app.MapPost("/Api/V2/Dorvanix/Putaway/UpdateSerialBin", PutAway);
app.MapPost("/Api/V2/Dorvanix/Putaway/UpdateDeliveryOrderSerialBin", PutAway);
app.MapPost("/Api/V2/Dorvanix/Putaway/UpdateDiscrepancyOrderSerialBin", PutAway);

// Stock take: the serials put away to a bin, and the counts of one; what was not counted goes missing.
app.MapGet("/Api/V2/Dorvanix/StockCount/GetAllSerialsByBin", (int warehouseId, string type, string binCode) =>
    !store.Bins.Any(b => b.WarehouseId == warehouseId && b.Code == binCode)
        ? Results.Json(new { success = false, message = $"Bin {binCode} not found" })
        : Results.Json(new { success = true, serialNos = store.Tags.Where(t => t.WarehouseId == warehouseId && t.BinCode == binCode && t.IsActive).Select(ItemSerialOf) }));

app.MapPost("/Api/V2/Dorvanix/StockCount/UpdateInventory", (BinPosting posting, HttpContext context) =>
{
    var counts = posting.SerialList.Select(s => (Tag: store.FindTag(s.SerialNo), s.CountedQty)).ToList();
    if (counts.Count == 0)
        return Results.Json(new { success = false, message = NoSerials });
    if (counts.Any(c => c.Tag == null))
        return Results.Json(new { success = false, message = "A counted serial is not known" });
    foreach (var (tag, counted) in counts)
    {
        tag.IsMissing = counted <= 0;
        Record(tag, "StockTake", (tag.IsMissing ? "Missing in " : "Counted in ") + posting.Remark, Me(context));
    }
    return Results.Json(new { success = true, message = $"{counts.Count(c => c.CountedQty > 0)} counted, {counts.Count(c => c.CountedQty <= 0)} missing" });
});

// The serials of the orders of a list, by the numbers in the body, that the filter keeps.
async Task<IResult> OrderSerials(HttpRequest request, List<DeliveryOrder> list, string kind, Func<Tag, bool> keep)
{
    var orderNos = await EpcList(request);
    var orders = list.Where(o => orderNos.Contains(o.OrderNo)).ToList();
    if (orders.Count == 0)
        return Results.Json(new { success = false, message = kind + " order not found" });
    return Results.Json(new { success = true, serialNos = orders.SelectMany(o => o.Serials).Select(store.FindTag).Where(keep).Select(ItemSerialOf) });
}

// Issuance: the serials of delivery orders still to issue, and issuing them; for a transfer
// putaway, the issued serials not put away since they were issued.
app.MapGet("/Api/V2/Dorvanix/Delivery/GetMultiDeliveryOrderSerials", (HttpRequest request, bool isPutaway) =>
    OrderSerials(request, store.DeliveryOrders, "Delivery", t => isPutaway ? t.IsIssued && t.History.LastOrDefault()?.TranType == "Issuance" : !t.IsIssued));

app.MapPost("/Api/V2/Dorvanix/Delivery/UpdateDeliveryOrderBySerials", (IssuePosting posting, HttpContext context) =>
{
    var tags = posting.SerialList.Select(s => store.FindTag(s.Epc ?? s.SerialNo)).ToList();
    if (tags.Count == 0 || tags.Any(t => t == null || t.IsIssued || !store.DeliveryOrders.Any(o => o.Serials.Contains(t.Epc))))
        return Results.Json(new { success = false, message = "A serial is not on an open delivery order" });
    foreach (var tag in tags)
    {
        tag.IsIssued = true;
        Record(tag, "Issuance", "Issued on " + store.DeliveryOrders.First(o => o.Serials.Contains(tag.Epc)).OrderNo, Me(context));
    }
    return Results.Json(new { success = true, message = $"{tags.Count} serials issued" });
});

// Merge and split: one serial of the warehouse, serials merged into another of the same item,
// and a quantity split off a serial into new labels.
// A serial is a pallet once serials are on it; one that is on a pallet cannot be a pallet.
app.MapGet("/Api/V2/Dorvanix/Data/GetSerialByLoc", (int warehouseId, string serial, bool isPallet, bool isReceived, bool isActive, bool isIssued, bool isPicked) =>
{
    var tag = store.FindTag(serial);
    return tag == null || tag.WarehouseId != warehouseId || tag.IsActive != isActive || tag.IsIssued != isIssued || tag.IsReceived != isReceived
        || store.Picked(tag) != isPicked || (isPallet ? tag.Pallet != null : store.Tags.Any(t => t.Pallet == tag.Epc))
        ? Results.Json(new { success = false, message = $"Serial {serial} not found in this warehouse" })
        : Results.Json(new { success = true, serialNo = ItemSerialOf(tag) });
});

app.MapPost("/Api/V2/Dorvanix/Serial/UpdateMergeSerial", (SerialChange change, HttpContext context) =>
{
    var target = store.FindTag(change.Serial);
    var tags = change.SerialList.Select(s => store.FindTag(s.SerialNo)).ToList();
    if (target == null || !target.IsActive || tags.Count == 0 || tags.Any(t => t == null || t == target || !t.IsActive || t.ItemMasterId != target.ItemMasterId))
        return Results.Json(new { success = false, message = "Serials cannot be merged into " + change.Serial });
    foreach (var tag in tags)
    {
        target.Qty += tag.Qty;
        tag.IsActive = false;
        Record(tag, "Merge", "Merged into " + target.Epc, Me(context));
    }
    Record(target, "Merge", $"{tags.Count} serials merged in", Me(context));
    return Results.Json(new { success = true, message = $"{tags.Count} serials merged into {target.Epc}" });
});

app.MapPost("/Api/V2/Dorvanix/Serial/CreateSplitSerial", (SerialChange change, HttpContext context) =>
{
    var parent = store.FindTag(change.Serial);
    if (parent == null || !parent.IsActive || change.Qty <= 0 || change.Qty >= parent.Qty || change.LabelQty < 1)
        return Results.Json(new { success = false, message = $"Cannot split {change.Qty} off {change.Serial}" });
    parent.Qty -= change.Qty;
    var labels = Enumerable.Range(1, change.LabelQty).Select(n => new Tag
    {
        Epc = $"{parent.Epc}-{parent.History.Count}{n}", ItemMasterId = parent.ItemMasterId, WarehouseId = parent.WarehouseId,
        IsActive = true, IsReceived = parent.IsReceived, BinCode = parent.BinCode, Qty = change.Qty / change.LabelQty
    }).ToList();
    store.Tags.AddRange(labels);
    Record(parent, "Split", $"{change.Qty} split into {string.Join(", ", labels.Select(t => t.Epc))}", Me(context));
    return Results.Json(new { success = true, message = $"{change.Qty} split into {labels.Count} serials" });
});

app.MapPost("/Api/V2/Dorvanix/Pallet/UpdatePallet", (SerialChange change, HttpContext context) =>
{
    var pallet = store.FindTag(change.Serial);
    var tags = change.SerialList.Select(s => store.FindTag(s.SerialNo)).ToList();
    if (pallet == null || !pallet.IsActive || tags.Count == 0 || tags.Any(t => t == null || t == pallet || !t.IsActive || t.WarehouseId != pallet.WarehouseId))
        return Results.Json(new { success = false, message = "Serials cannot go on pallet " + change.Serial });
    foreach (var tag in tags)
    {
        tag.Pallet = pallet.Epc;
        Record(tag, "Pallet", "Put on pallet " + pallet.Epc, Me(context));
    }
    return Results.Json(new { success = true, message = $"{tags.Count} serials on pallet {pallet.Epc}" });
});

// Packing: the picked serials of picking orders still to pack, and packing some into a new package.
app.MapGet("/Api/V2/Dorvanix/Picking/GetMultiPickingOrderSerials", (HttpRequest request, bool isPicked, bool isPacked) =>
    OrderSerials(request, store.PickingOrders, "Picking", t => store.Picked(t) == isPicked && (t.Package != null) == isPacked));

// Picking: what is left to pick on the lines of a picking order for some item codes, the serials
// put away in its warehouse that can be picked for them, and picking serials to the order.
IEnumerable<(Item Item, decimal Qty)> LeftToPick(DeliveryOrder order, List<string> codes) => order.Lines
    .Select(l => (Item: store.Items.First(i => i.ItemMasterId == l.ItemMasterId), Qty: l.OrderQty - order.Serials.Count(s => store.FindTag(s).ItemMasterId == l.ItemMasterId)))
    .Where(x => (codes == null || codes.Contains(x.Item.Code)) && x.Qty > 0);

bool Pickable(Tag tag, DeliveryOrder order) => tag != null && tag.IsActive && !tag.IsIssued && tag.BinCode != null
    && tag.WarehouseId == order.WarehouseId && !store.PickingOrders.Any(o => o.Serials.Contains(tag.Epc));

app.MapGet("/Api/V2/Dorvanix/Picking/GetPickingOrderDetailsBySku", async (HttpRequest request, string orderNo) =>
{
    var codes = await EpcList(request);
    var order = store.PickingOrders.FirstOrDefault(o => o.OrderNo == orderNo);
    return order == null
        ? Results.Json(new { success = false, message = $"Picking order {orderNo} not found" })
        : Results.Json(new { success = true, details = LeftToPick(order, codes).Select(x => new { itemMasterCode = x.Item.Code, description = x.Item.Description, orderQty = x.Qty }) });
});

app.MapGet("/Api/V2/Dorvanix/Picking/GetPickingOrderSerialsBySku", async (HttpRequest request, string orderNo) =>
{
    var codes = await EpcList(request);
    var order = store.PickingOrders.FirstOrDefault(o => o.OrderNo == orderNo);
    if (order == null)
        return Results.Json(new { success = false, message = $"Picking order {orderNo} not found" });
    var items = LeftToPick(order, codes).Select(x => x.Item.ItemMasterId).ToList();
    return Results.Json(new { success = true, serialNos = store.Tags.Where(t => items.Contains(t.ItemMasterId) && Pickable(t, order)).Select(ItemSerialOf) });
});

app.MapPost("/Api/V2/Dorvanix/Picking/UpdatePickingSerial", (IssuePosting posting, HttpContext context) =>
{
    var order = store.PickingOrders.FirstOrDefault(o => o.OrderNo == posting.OrderNo);
    if (order == null)
        return Results.Json(new { success = false, message = $"Picking order {posting.OrderNo} not found" });
    var tags = posting.SerialList.Select(s => store.FindTag(s.SerialNo)).ToList();
    if (tags.Count == 0 || tags.Any(t => !Pickable(t, order)))
        return Results.Json(new { success = false, message = "A serial cannot be picked" });
    var left = LeftToPick(order, null).ToList();
    if (tags.GroupBy(t => t.ItemMasterId).Any(g => g.Count() > left.Where(x => x.Item.ItemMasterId == g.Key).Sum(x => x.Qty)))
        return Results.Json(new { success = false, message = $"More serials than {order.OrderNo} has left to pick" });
    foreach (var tag in tags)
    {
        order.Serials.Add(tag.Epc);
        Record(tag, "Picking", "Picked on " + order.OrderNo, Me(context));
    }
    return Results.Json(new { success = true, message = $"{tags.Count} serials picked on {order.OrderNo}" });
});

app.MapPost("/Api/V2/Dorvanix/Packing/CreatePacking", (SerialChange change, HttpContext context) =>
{
    var tags = change.SerialList.Select(s => store.FindTag(s.SerialNo)).ToList();
    if (tags.Count == 0 || tags.Any(t => t == null || t.Package != null || !store.PickingOrders.Any(o => o.Serials.Contains(t.Epc))))
        return Results.Json(new { success = false, message = "A serial is not on an open picking order" });
    var package = $"PKG-{store.Tags.Select(t => t.Package).Where(p => p != null).Distinct().Count() + 1:0000}";
    foreach (var tag in tags)
    {
        tag.Package = package;
        Record(tag, "Packing", "Packed in " + package, Me(context));
    }
    return Results.Json(new { success = true, message = $"{tags.Count} serials packed in {package}" });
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
