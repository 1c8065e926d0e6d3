/*
 * Covers pairing and releasing tags that the RFID sled reads against an order line. OpenLine
 * connects the sled through Quantity Check, sets the accepted prefix, leaves that screen, then
 * opens the RFID Register tile, the order and the line. Each test then reads tags, submits, and
 * reopens the line list to check the result.
 */
using RenlaLor.Helpers;
using StandIn.Host;
using Xunit;

namespace RenlaLor.Tests
{
    [Collection("app")]
    public class RfidPairingTests
    {
        private readonly ServerFixture _server;

        public RfidPairingTests(ServerFixture server)
        {
            _server = server;
        }

        /// <summary>Connects the sled, opens the RFID Register tile in the mode and the order, and picks the line.</summary>
        private static void OpenLine(ServerFixture server, string mode, string orderNo, string line)
        {
            AppHost.QuantityCheck(server, reader: true, autoQuery: true);
            // Only reads starting with F801 count as valid, which keeps the E2… read below out of
            // the valid count.
            GlobalSettings.PrefixesSerialized = "F801;";
            // Leaving Quantity Check asks for confirmation, answered Yes.
            Screen.Back();
            Screen.Tap("Yes");
            Screen.Tap("RFID Register");
            Screen.Tap(mode);
            AppHost.WaitFor(orderNo);
            Screen.Tap(orderNo);
            Screen.Tap("SkuButton");
            Screen.Tap(line);
        }

        [Fact]
        public void ReadTagsArePairedToTheLineExceptReceivedAndForeignOnes()
        {
            OpenLine(_server, "RFID Pairing", "GR-5002", "SKU-TSHIRT-M COTTON T-SHIRT M");
            Assert.Contains("CompletedSerialCount: 1", Screen.Show());

            AppHost.Read("F80100000070000000000001", "F80100000070000000000002", "E20000000070000000000003", "F80100000010000000000001");
            var shown = AppHost.WaitFor("Received Before 1");
            // Four reads give 2 valid, the two new …70… tags; the shirt tag counts as received
            // before, and the E2… read is not counted.
            Assert.Contains("ValidSerialCount: 2", shown);

            Screen.Tap("SubmitButton");
            Screen.Tap("Yes");
            AppHost.WaitFor("[SuccessPopupPage]");
            Screen.Tap("OK");
            Screen.Tap("SkuButton");
            Screen.Tap("SKU-TSHIRT-M COTTON T-SHIRT M");
            // The completed count rises from 1 by the 2 paired tags to 3.
            Assert.Contains("CompletedSerialCount: 3", Screen.Show());
        }

        [Fact]
        public void ReadTagsOfTheChosenLineAreReleased()
        {
            // Releasing a seed tag changes the data other tests read, so this test has a server of its own.
            var data = System.IO.Path.GetTempFileName();
            System.IO.File.Copy(_server.Seed, data, true);
            using var server = _server.On(data);
            OpenLine(server, "RFID Un-Pair", "GR-5002", "SKU-CAP BASEBALL CAP");
            // Of the cap and shirt tags read, only the cap belongs to the chosen line, so one is
            // valid.
            AppHost.Read("F80100000010000000000002", "F80100000010000000000001");
            var shown = AppHost.WaitFor("ValidSerialCount: 1");
            Assert.Contains("1. F80100000010000000000002", shown);

            Screen.Tap("SubmitButton");
            Screen.Tap("Yes");
            AppHost.WaitFor("[SuccessPopupPage]");
            Screen.Tap("OK");
            Screen.Tap("SkuButton");
            // After the release the SKU-CAP line no longer appears in the line list.
            Assert.DoesNotContain("SKU-CAP", AppHost.WaitFor("[ListPopupPage]"));
        }
    }
}
