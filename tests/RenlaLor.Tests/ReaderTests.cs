/*
 * Runs the Quantity Check screen with and without an RFID sled: online counts per SKU, offline
 * queuing and querying, a server that has gone, barcode and key-in entry, the power setting, and a
 * serial's query and locate from the SKU detail. AppHost.QuantityCheck opens the screen with the
 * reader and auto-query choices and returns its text, and AppHost.Read passes tag reads to the
 * app.
 */
using StandIn.Host;
using Xunit;

namespace RenlaLor.Tests
{
    [Collection("app")]
    public class ReaderTests
    {
        private const string Shirt = "F80100000010000000000001";
        private const string Cap = "F80100000010000000000002";
        /// <summary>
        /// A tag the seed server does not know, which shows up under Not Registered.
        /// </summary>
        private const string Unknown = "F801000000100000000000FF";
        private readonly ServerFixture _server;

        public ReaderTests(ServerFixture server)
        {
            _server = server;
        }

        [Fact]
        public void ReadsAreCountedPerSkuOnlineAndUnknownTagsAreNotRegistered()
        {
            // With a reader connected the screen reports RFID as its scan mode.
            Assert.Contains("ScanModeLabel: RFID", AppHost.QuantityCheck(_server, reader: true, autoQuery: true));

            // Four reads: two known tags, one unknown tag and a value that is not a tag; each
            // known SKU counts 1, and Not Registered counts 1.
            AppHost.Read(Shirt, Cap, Unknown, "NOT-AN-EPC");
            var shown = AppHost.WaitFor("SKU-CAP PCS 1");
            Assert.Contains("SKU-TSHIRT-M PCS 1", shown);
            Assert.Contains("Not Registered 1", shown);
        }

        [Fact]
        public void OfflineReadsAreQueuedAndCheckedByQuery()
        {
            AppHost.QuantityCheck(_server, reader: true);

            AppHost.Read(Shirt, Unknown);
            // Without auto-query both reads wait in the offline queue.
            Assert.Contains("OfflineScanCount: 2", Screen.Show());
            Screen.Tap("QueryButton");
            var shown = AppHost.WaitFor("SKU-TSHIRT-M PCS 1");
            Assert.Contains("Not Registered 1", shown);
            // The query checks the queued reads, and the offline entry goes away.
            Assert.DoesNotContain("Offline Scan", shown);
        }

        [Fact]
        public void AnOfflineQueryWithTheServerGoneSaysSoAndKeepsTheReads()
        {
            var data = System.IO.Path.GetTempFileName();
            System.IO.File.Copy(_server.Seed, data, true);
            // This server is disposed right after the read, so the query finds nothing listening.
            var server = _server.On(data);
            AppHost.QuantityCheck(server, reader: true);
            AppHost.Read(Shirt);
            server.Dispose();

            Screen.Tap("QueryButton");
            Assert.Contains("Operation timeout", AppHost.WaitFor("[ErrorPopupPage]"));
            Screen.Tap("OK");
            // The queued read survives the failed query.
            Assert.Contains("OfflineScanCount: 1", Screen.Show());
        }

        [Fact]
        public void WithoutAReaderTheBarcodeScannerAndKeyInAddTags()
        {
            Assert.Contains("ScanModeLabel: Barcode", AppHost.QuantityCheck(_server, reader: false));

            Screen.Do(() => Hardware.Barcode(Shirt));
            Screen.Tap("KeyInButton");
            // The code is typed in lower case yet listed as the upper-case Cap value.
            Screen.Type("Input...", Cap.ToLower());
            Screen.Tap("Confirm");
            var shown = Screen.Show();
            Assert.Contains("1. " + Shirt, shown);
            Assert.Contains("2. " + Cap, shown);
        }

        [Fact]
        public void TheSettingsPopupSetsThePowerOfTheCurrentOperationOnTheReader()
        {
            AppHost.QuantityCheck(_server, reader: true);
            Screen.Tap("SettingsButton");
            Screen.Tap("PowerMinusTapped");
            // One minus tap lowers the operation power to 29.
            Assert.Contains("OpsPower: 29", Screen.Show());
            Screen.Back();
            // Closing the popup applies the power to antenna 1 of the active reader.
            AppHost.Until(() => Com.Zebra.Rfid.Api3.RFIDReader.Active.Config.Antennas.GetAntennaRfConfig(1).TransmitPower == 29);
        }

        [Fact]
        public void ASerialIsQueriedAndLocatedFromTheSkuDetail()
        {
            AppHost.QuantityCheck(_server, reader: true, autoQuery: true);
            AppHost.Read(Shirt);
            AppHost.WaitFor("SKU-TSHIRT-M PCS 1");

            Screen.Item("SkuDetailList", 1);
            AppHost.WaitFor("[SerialPopupPage]");
            Screen.Item("SerialList", 1);
            Screen.Tap("Query");
            var query = AppHost.WaitFor("[SerialQueryPopupPage]");
            Assert.Contains("MAIN WAREHOUSE", query);
            Screen.Tap("Transaction");
            // The transaction view lists the tag's receipt on GR-5002.
            AppHost.WaitFor("Received on GR-5002");
            Screen.Tap("Cancel");

            Screen.Item("SerialList", 1);
            Screen.Tap("Locate");
            AppHost.WaitFor("[LocateSerialPopupPage]");
            // One tag sits at distance 70; the locate progress must rise above 0 between the two
            // trigger pulls.
            StandIn.Devices.RfidField.Put(new[] { new StandIn.Devices.FieldTag { Epc = Shirt, Distance = 70 } });
            Screen.Do(() => Hardware.PullTrigger());
            AppHost.Until(() => Screen.Do(() => ((RenlaLor.ViewModels.LocateViewModel)Screen.Front().BindingContext).ScanningProgress) > 0);
            Screen.Do(() => Hardware.PullTrigger());
        }
    }
}
