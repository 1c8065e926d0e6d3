/*
 * Covers the Register tile's barcode range pairing and un-pairing of an order line. OpenOrder
 * reaches the pairing page of the chosen order, and Scan shows one code to the scanner and returns
 * the screen once the scanner page has gone, so each range is set by a start scan and then an end
 * scan. A test that changes tag data runs against a server of its own, built from a copy of the
 * seed.
 */
using System.IO;
using System.Text.Json.Nodes;
using System.Threading;
using StandIn.Devices;
using StandIn.Host;
using Xunit;

namespace RenlaLor.Tests
{
    [Collection("app")]
    public class PairingTests
    {
        private readonly ServerFixture _server;

        public PairingTests(ServerFixture server)
        {
            _server = server;
        }

        /// <summary>Opens the Register tile in the chosen mode and the order with that number.</summary>
        private void OpenOrder(string mode, string orderNo, ServerFixture server = null)
        {
            // A null server means the shared fixture server.
            AppHost.Home(server ?? _server, "alice", "alice123");
            Screen.Tap("Register");
            Screen.Tap(mode);
            // Waits for the order number to be listed before tapping it.
            AppHost.WaitFor(orderNo);
            Screen.Tap(orderNo);
            AppHost.WaitFor("[PairingPage]");
        }

        /// <summary>Opens the camera with the button and shows it the code after its first second.</summary>
        private static string Scan(string button, string code)
        {
            Screen.Tap(button);
            AppHost.WaitFor("[ZXingScannerPage]");
            Thread.Sleep(1100);
            Camera.See(code);
            // Polls until the scanner page is off screen, so the returned text is the page the
            // scan came back to, error popups included.
            AppHost.Until(() => !Screen.Show().Contains("[ZXingScannerPage]"));
            return Screen.Show();
        }

        [Fact]
        public void APrintedRangeIsPairedToTheChosenLineAndItsCountRises()
        {
            OpenOrder("Pairing", "GR-5001");
            Screen.Tap("DetailsButton");
            Screen.Tap("SKU-JEANS-32 DENIM JEANS 32");
            Scan("StartQrButton", "F80100000040000000000001");
            var shown = Scan("EndQrButton", "F80100000040000000000004");
            // Start …01 and end …04 count inclusively: 4 tags.
            Assert.Contains("TotalCount: 4", shown);

            Screen.Tap("ConfirmButton");
            Screen.Tap("Yes");
            // The success text names the four tags and the order.
            Assert.Contains("4 tags paired to GR-5001", AppHost.WaitFor("[SuccessPopupPage]"));
            Screen.Tap("OK");

            Screen.Tap("DetailsButton");
            Screen.Tap("SKU-JEANS-32 DENIM JEANS 32");
            // Reopening the line shows its registered count raised by those four.
            Assert.Contains("RegisteredCount: 4", Screen.Show());
        }

        [Fact]
        public void TheRangeChecksRefuseABadTagAndAnEndBeforeTheStart()
        {
            OpenOrder("Pairing", "GR-5001");
            Screen.Tap("DetailsButton");
            Screen.Tap("SKU-TSHIRT-M COTTON T-SHIRT M");
            // A code far shorter than the tags is refused at the start scan with an error popup.
            Scan("StartQrButton", "F8010000005");
            Assert.Contains("[ErrorPopupPage]", Screen.Show());
            Screen.Tap("OK");

            Scan("StartQrButton", "F80100000050000000000009");
            Scan("EndQrButton", "F80100000050000000000003");
            // An end of …03 below the start …09 is refused, and the range stays empty, so
            // TotalCount is 0.
            Assert.Contains("[ErrorPopupPage]", Screen.Show());
            Screen.Tap("OK");
            Assert.Contains("TotalCount: 0", Screen.Show());
        }

        [Fact]
        public void UnpairReleasesOnlyTagsOfTheLineNotReceivedYetAndKeepsThemKnown()
        {
            // A server of its own whose GR-5001 holds jeans …60…01, T-shirt …60…02 and received jeans …60…03.
            var seed = JsonNode.Parse(File.ReadAllText(_server.Seed));
            // Each tuple becomes a tag object added to the seed's tags array: item and line ids,
            // order 5001, warehouse 1, active, and the received flag.
            foreach (var (epc, item, line, received) in new[] { ("F80100000060000000000001", 102, 9002, false), ("F80100000060000000000002", 101, 9001, false), ("F80100000060000000000003", 102, 9002, true) })
                seed["tags"].AsArray().Add(new JsonObject { ["epc"] = epc, ["itemMasterId"] = item, ["orderId"] = 5001, ["detailId"] = line, ["warehouseId"] = 1, ["isActive"] = true, ["isReceived"] = received });
            var data = Path.GetTempFileName();
            File.WriteAllText(data, seed.ToJsonString());
            // The using declaration disposes this server when the test ends.
            using var server = _server.On(data);
            OpenOrder("Un-Pair", "GR-5001", server);
            // A tag paired to another order is refused.
            Scan("StartQrButton", "F80100000010000000000001");
            Assert.Contains("not found in GR-5001", Screen.Show());
            Screen.Tap("OK");

            Scan("StartQrButton", "F80100000060000000000001");
            // The range …01 to …03 counts 3 tags, although the middle one belongs to the T-shirt
            // line.
            Assert.Contains("TotalCount: 3", Scan("EndQrButton", "F80100000060000000000003"));
            Screen.Tap("ConfirmButton");
            Screen.Tap("Yes");
            // Confirming refuses the range and names the tag on the other line.
            Assert.Contains("F80100000060000000000002 is not paired to this line", AppHost.WaitFor("[ErrorPopupPage]"));
            Screen.Tap("OK");
            // A new start of …03 with the end still at …03 narrows the range to one tag.
            Assert.Contains("TotalCount: 1", Scan("StartQrButton", "F80100000060000000000003"));
            Screen.Tap("ConfirmButton");
            Screen.Tap("Yes");
            // The received tag is refused as well.
            Assert.Contains("F80100000060000000000003 Received Before", AppHost.WaitFor("[ErrorPopupPage]"));
            Screen.Tap("OK");

            // An end of …01 before the start …03 raises an error, closed with OK.
            Scan("EndQrButton", "F80100000060000000000001");
            Screen.Tap("OK");
            Scan("StartQrButton", "F80100000060000000000001");
            Scan("EndQrButton", "F80100000060000000000001");
            Screen.Tap("ConfirmButton");
            Screen.Tap("Yes");
            // Only the jeans tag not yet received is released.
            Assert.Contains("1 tags released from GR-5001", AppHost.WaitFor("[SuccessPopupPage]"));
            // After release the server still knows the tag, its status reading Registered.
            Assert.Equal("Registered", RenlaLor.Services.SyncService.GetSerialDetails("F80100000060000000000001").Result.SerialNo.Status);
        }
    }
}
