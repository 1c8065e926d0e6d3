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

    public class Store
    {
        public Apk Apk { get; set; }
        public List<User> Users { get; set; } = new List<User>();
        public List<Location> Locations { get; set; } = new List<Location>();

        public static Store Load(string path) =>
            JsonSerializer.Deserialize<Store>(File.ReadAllText(path), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
    }
}
