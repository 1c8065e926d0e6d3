using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using StandIn.Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RenlaLor.Tests
{
    /// <summary>
    /// The server stand-in on a free port of 127.0.0.1, started from its build output with its
    /// seed data, once for the whole run.
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        private readonly Process _server;

        public ServerFixture()
        {
            var root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "RenlaLor.sln")))
                root = Path.GetDirectoryName(root.TrimEnd('/'));
            var config = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;
            ServerFolder = Path.Combine(root, "stubs/Server/bin/Server", config, "net10.0");
            _server = StartServer(null);
        }

        private ServerFixture(ServerFixture first, string data)
        {
            ServerFolder = first.ServerFolder;
            _server = StartServer(data);
        }

        /// <summary>A second server on another data file, for a test that changes the server's data.</summary>
        public ServerFixture On(string data) => new ServerFixture(this, data);

        private string ServerFolder { get; }
        public string Seed => Path.Combine(ServerFolder, "seed.json");

        private Process StartServer(string data)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var server = Process.Start(new ProcessStartInfo("dotnet", $"{Path.Combine(ServerFolder, "Server.dll")} --port {Port}" + (data == null ? "" : $" --data {data}"))
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true
            });
            AppHost.Until(() =>
            {
                using (var client = new TcpClient())
                {
                    try
                    {
                        client.Connect(IPAddress.Loopback, Port);
                        return true;
                    }
                    catch (SocketException)
                    {
                        return false;
                    }
                }
            });
            return server;
        }

        public int Port { get; private set; }
        public string Uploads => Path.Combine(ServerFolder, "uploads");
        public string Url => "http://127.0.0.1:" + Port;

        public void Dispose()
        {
            _server.Kill();
        }
    }

    [CollectionDefinition("app")]
    public class AppCollection : ICollectionFixture<ServerFixture>
    {
    }

    /// <summary>
    /// Starts the app through MainActivity on the stand-in host, in a personal folder of its own,
    /// and drives it as the person does in the launcher.
    /// </summary>
    public static class AppHost
    {
        public static void Start()
        {
            var home = Path.Combine(Path.GetTempPath(), "renlalor-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            Environment.SetEnvironmentVariable("HOME", home);
            AndroidHost.Start(typeof(Droid.MainActivity).Assembly);
        }

        /// <summary>Closes nothing and starts the app again on the same personal folder, as after a reboot.</summary>
        public static void Restart()
        {
            AndroidHost.Start(typeof(Droid.MainActivity).Assembly);
        }

        /// <summary>Signs in and picks the location in row n of the list, reaching the home screen.</summary>
        public static string Home(ServerFixture server, string user, string password, int location = 1)
        {
            Start();
            SetServer(server.Url);
            SignIn(user, password);
            WaitFor("[LocationCodePage]");
            Screen.Item("GroupsListView", location);
            return WaitFor("Quantity Check");
        }

        /// <summary>Opens Quantity Check from the home screen, after connecting the sled when asked.</summary>
        public static string QuantityCheck(ServerFixture server, bool reader, bool autoQuery = false)
        {
            Home(server, "alice", "alice123");
            RenlaLor.Helpers.GlobalSettings.AutoQuery = autoQuery;
            if (reader)
            {
                Screen.Tap("settingButton");
                Screen.Tap("RfidReader");
                Screen.Item("lvMenu", 1);
                Screen.Back();
                Screen.Back();
            }
            Screen.Item("FunctionList", 3);
            return WaitFor("[QuantityCheckPage]");
        }

        /// <summary>Puts the tags in the reader's field and pulls the trigger for one read.</summary>
        public static void Read(params string[] epcs)
        {
            StandIn.Devices.RfidField.Put(System.Linq.Enumerable.Select(epcs, e => new StandIn.Devices.FieldTag { Epc = e, Distance = 100 }));
            Screen.Do(() => Hardware.PullTrigger());
            Thread.Sleep(500);
            Screen.Do(() => Hardware.PullTrigger());
            StandIn.Devices.RfidField.Put(new StandIn.Devices.FieldTag[0]);
        }

        public static void Until(Func<bool> condition, int seconds = 15)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                    throw new TimeoutException();
                Thread.Sleep(100);
            }
        }

        /// <summary>Waits until the screen shows the text, and returns what it shows.</summary>
        public static string WaitFor(string text, int seconds = 15)
        {
            string shown = null;
            try
            {
                Until(() => (shown = Screen.Show()).Contains(text), seconds);
            }
            catch (TimeoutException)
            {
                Assert.Fail($"'{text}' never showed; the screen shows:\n{shown}\napp errors:\n{string.Join("\n", AndroidHost.Crashes)}");
            }
            return shown;
        }

        /// <summary>Points the app at the server stand-in through the login page's server popup.</summary>
        public static void SetServer(string url)
        {
            Screen.Tap("Instance Selection");
            Screen.Tap("Production");
            Screen.Tap("Edit.png");
            Screen.Type("firstEntry", url);
            Screen.Tap("SAVE");
            WaitFor("[LoginAppPage]");
        }

        public static void SignIn(string user, string password, string button = "Login")
        {
            Screen.Type("usernameEntry", user);
            Screen.Type("passwordEntry", password);
            Screen.Tap(button);
        }
    }
}
