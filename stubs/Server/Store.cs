// Stand-in for the back-office server's database: the seed data, kept in memory and changed by the calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace StandIn.Server
{
    public class LoginRequest
    {
        public string Username { get; set; }
        public string Password { get; set; }
    }

    public class OrderQuery
    {
        public string Orders { get; set; }
        public bool IsUnpair { get; set; }
    }

    public class PostedSerial
    {
        public string SerialNo { get; set; }
        public decimal CountedQty { get; set; }
        public string Epc { get; set; }
        public long DetailId { get; set; }
        public int ItemMasterId { get; set; }
    }

    public class SerialPosting
    {
        public List<PostedSerial> ItemSerialList { get; set; } = new List<PostedSerial>();
        public long OrderId { get; set; }
        public bool IsPairing { get; set; }
    }

    public class PostedLine
    {
        public long DetailId { get; set; }
        public List<PostedSerial> OrderSerialList { get; set; } = new List<PostedSerial>();
    }

    public class FactoryPosting
    {
        public long OrderId { get; set; }
        public List<PostedLine> Details { get; set; }
    }

    public class MediaChunk
    {
        public string FileHandle { get; set; }
        public string Data { get; set; }
        public string StartAt { get; set; }
    }

    public class ItemImage
    {
        public int ItemMasterId { get; set; }
        public string Image { get; set; }
    }

    public class Apk
    {
        public string Version { get; set; }
        public bool Update { get; set; }
        public string File { get; set; }
    }

    public class User
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public int CompanyId { get; set; }
        public bool EnablePairing { get; set; }
        public bool IsRfid { get; set; }
        public List<string> Locations { get; set; } = new List<string>();
    }

    public class Location
    {
        public string Code { get; set; }
        public int WarehouseId { get; set; }
        public string Entity { get; set; }
        public string Description { get; set; }
        public int LocationTypeId { get; set; }
    }

    public class Item
    {
        public int ItemMasterId { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public int UomId { get; set; }
        public string UomCode { get; set; }
        public string Category { get; set; }
        public string Size { get; set; }
        public string Color { get; set; }
        /// <summary>The item's picture, base64.</summary>
        public string Image { get; set; }
    }

    public class OrderLine
    {
        public long DetailId { get; set; }
        public int ItemMasterId { get; set; }
        public decimal OrderQty { get; set; }
    }

    public class Order
    {
        public long OrderId { get; set; }
        public string OrderNo { get; set; }
        /// <summary>"Generate" orders take printed tag ranges, "Pairing" orders take RFID tags.</summary>
        public string Type { get; set; }
        public int WarehouseId { get; set; }
        public List<OrderLine> Lines { get; set; } = new List<OrderLine>();
    }

    public class TagEvent
    {
        public string TranType { get; set; }
        public DateTime TranDate { get; set; }
        public string TranLocation { get; set; }
        public string TranDesc { get; set; }
    }

    public class Tag
    {
        public string Epc { get; set; }
        public int ItemMasterId { get; set; }
        public long OrderId { get; set; }
        public long DetailId { get; set; }
        public int WarehouseId { get; set; }
        public bool IsActive { get; set; }
        public bool IsReceived { get; set; }
        public string BinCode { get; set; }
        public bool IsMissing { get; set; }
        public bool IsIssued { get; set; }
        public decimal Qty { get; set; } = 1;
        public string Pallet { get; set; }
        public string Package { get; set; }
        public List<TagEvent> History { get; set; } = new List<TagEvent>();
    }

    public class Bin
    {
        public int BinId { get; set; }
        public string Code { get; set; }
        public int WarehouseId { get; set; }
    }

    public class BinPosting
    {
        public List<PostedSerial> SerialList { get; set; } = new List<PostedSerial>();
        public string BinCode { get; set; }
        public string Remark { get; set; }
        public Location Warehouse { get; set; }
    }

    public class SerialChange
    {
        public List<PostedSerial> SerialList { get; set; } = new List<PostedSerial>();
        public string Serial { get; set; }
        public decimal Qty { get; set; }
        public int LabelQty { get; set; }
        public Location Warehouse { get; set; }
    }

    public class DeliveryOrder
    {
        public string OrderNo { get; set; }
        public int WarehouseId { get; set; }
        public List<string> Serials { get; set; } = new List<string>();
        public List<OrderLine> Lines { get; set; } = new List<OrderLine>();
    }

    public class IssuePosting
    {
        public List<PostedSerial> SerialList { get; set; } = new List<PostedSerial>();
        public string OrderNo { get; set; }
        public Location Warehouse { get; set; }
    }

    public class Store
    {
        private string _path;

        public Apk Apk { get; set; }
        public List<User> Users { get; set; } = new List<User>();
        public List<Location> Locations { get; set; } = new List<Location>();
        public List<Item> Items { get; set; } = new List<Item>();
        public List<Order> Orders { get; set; } = new List<Order>();
        public List<Tag> Tags { get; set; } = new List<Tag>();
        public List<Bin> Bins { get; set; } = new List<Bin>();
        public List<DeliveryOrder> DeliveryOrders { get; set; } = new List<DeliveryOrder>();
        public List<DeliveryOrder> PickingOrders { get; set; } = new List<DeliveryOrder>();
        public List<DeliveryOrder> DiscrepancyOrders { get; set; } = new List<DeliveryOrder>();

        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };

        public static Store Load(string path)
        {
            var store = JsonSerializer.Deserialize<Store>(File.ReadAllText(path), Options);
            store._path = path;
            return store;
        }

        public Tag FindTag(string epc) => Tags.Find(t => string.Equals(t.Epc, epc, StringComparison.OrdinalIgnoreCase));

        /// <summary>A serial is picked once a picking order holds it.</summary>
        public bool Picked(Tag tag) => PickingOrders.Exists(o => o.Serials.Contains(tag.Epc));

        public string Status(Tag tag) =>
            !tag.IsActive ? "Inactive" : tag.IsMissing ? "Missing" : tag.IsIssued ? "Issued" : Picked(tag) ? "Picked"
            : tag.BinCode != null ? "Put Away" : tag.IsReceived ? "Received" : tag.DetailId > 0 ? "Paired" : "Registered";

        /// <summary>The release on record, read again from the data file so a new release shows at once.</summary>
        public Apk CurrentApk() => Load(_path).Apk;
    }
}
