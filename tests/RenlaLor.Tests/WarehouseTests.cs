/*
 * Drives each warehouse screen through the running app. Each test sets GlobalVariables.OpMode and
 * pushes the page onto the main navigation stack. It then feeds tag reads through AppHost.Read or
 * barcodes through Hardware, taps controls by name, and waits for the dialog message that reports
 * the server's result. Tests that post changes mostly run on a private copy of the seed from
 * OwnServer, disposed by their using statement. Every read of page or view-model state goes
 * through Screen.Do. The "app" collection puts these tests in the same xUnit collection as the
 * start test, so they run one at a time and share the fixture given to the constructor.
 */
using System.Linq;
using RenlaLor.Data;
using RenlaLor.Models;
using RenlaLor.Views;
using StandIn.Host;
using Xamarin.Forms;
using Xunit;

namespace RenlaLor.Tests
{
    /// <summary>Warehouse operation screens, opened as their callers would.</summary>
    [Collection("app")]
    public class WarehouseTests
    {
        private readonly ServerFixture _server;

        public WarehouseTests(ServerFixture server)
        {
            _server = server;
        }

        /// <summary>A server on its own copy of the seed.</summary>
        private ServerFixture OwnServer()
        {
            // GetTempFileName already creates the file, so the copy must pass overwrite true;
            // without it File.Copy throws because the destination exists.
            var data = System.IO.Path.GetTempFileName();
            System.IO.File.Copy(_server.Seed, data, true);
            return _server.On(data);
        }

        /// <summary>A server on its own copy of the seed, signed in with the sled connected, on the home screen.</summary>
        private ServerFixture OwnServerWithReader()
        {
            var server = OwnServer();
            // Going back from the screen QuantityCheck leaves open brings up a prompt, and tapping
            // Yes answers it.
            AppHost.QuantityCheck(server, reader: true);
            Screen.Back();
            Screen.Tap("Yes");
            return server;
        }

        /// <summary>Opens the putaway of receiving order GR-5002's serials, as its caller does, and returns its model.</summary>
        private static RenlaLor.ViewModels.PutawayViewModel OpenReceivingPutaway()
        {
            // OpMode is static, so it is set before the page is built and stays set for whatever
            // runs next.
            GlobalVariables.OpMode = OperationMode.ReceivingPutaway;
            var orders = new System.Collections.Generic.List<JsonDataClass.JsonItemOrder> { new JsonDataClass.JsonItemOrder { OrderId = 5002, OrderNo = "GR-5002" } };
            // The order id 5002 is passed as the text "5002". The serials are fetched
            // synchronously through .Result, because the page takes them ready-made in its
            // constructor.
            var serials = RenlaLor.Services.SyncService.GetMultiReceivingOrderSerials(orders.Select(x => x.OrderId.ToString()).ToList()).Result.SerialNos;
            Screen.Do(() => Application.Current.MainPage.Navigation.PushAsync(new PutawayPage(serials, orders), false));
            AppHost.WaitFor("[PutawayPage]");
            // The cast model is handed back so tests can poll its serial lists.
            return Screen.Do(() => (RenlaLor.ViewModels.PutawayViewModel)Screen.Front().BindingContext);
        }

        [Fact]
        public void ReadSerialsArePutAwayToTheBin()
        {
            // This is the same sign-in and back-out as OwnServerWithReader, but against the shared
            // server.
            AppHost.QuantityCheck(_server, reader: true);
            Screen.Back();
            Screen.Tap("Yes");
            GlobalVariables.OpMode = OperationMode.Putaway;
            // A plain putaway is built from a bin code, unlike the receiving putaway, which is
            // built from order serials.
            Screen.Do(() => Application.Current.MainPage.Navigation.PushAsync(new PutawayPage("R01-2"), false));
            AppHost.WaitFor("[PutawayPage]");

            // Two tags are read. Waiting for the later one makes sure both are listed before
            // Query_Btn looks them up.
            AppHost.Read("F80100000010000000000001", "F801000000100000000000FF");
            AppHost.WaitFor("F801000000100000000000FF");
            Screen.Tap("Query_Btn");
            AppHost.WaitFor("[PutawayPage]");
            Screen.Tap("Confirm_Btn");
            // Only 1 of the 2 read tags is reported put away.
            AppHost.Until(() => Dialogs.Open.Any(d => d.Message == "1 serials put away to R01-2"));
        }

        [Fact]
        public void ReadSerialsOfAReceivingOrderArePutAwayToAScannedBin()
        {
            using var server = OwnServerWithReader();
            var putaway = OpenReceivingPutaway();

            AppHost.Read("F80100000010000000000001");
            // The current AllSerials value is kept so the wait below can tell when the model sets
            // a new one after the putaway.
            var before = putaway.AllSerials;
            AppHost.Until(() => Screen.Do(() => putaway.ScannedSerials.Count) == 1);
            Screen.Tap("Confirm_Btn");
            // Confirm leads to a barcode scan page. The bin's barcode is fed in on the UI thread,
            // and the page then shows it as its bin label.
            AppHost.WaitFor("[BarcodeScanPage]");
            Screen.Do(() => Hardware.Barcode("R01-2"));
            AppHost.WaitFor("BinLabel: R01-2");
            Screen.Tap("ConfirmButton");
            AppHost.Until(() => Dialogs.Open.Any(d => d.Message == "1 serials put away to R01-2"));
            Screen.Answer("OK");
            AppHost.Until(() => Screen.Do(() => putaway.AllSerials != before));
            // Once the read serial is put away, exactly one serial of the order is left in the
            // list.
            Assert.Equal("F80100000010000000000002", Screen.Do(() => putaway.AllSerials.Single().SerialNo));
        }

        [Fact]
        public void OnAC72TheScanKeyReadsTheFieldOnlyWhileItIsHeld()
        {
            // The device identity comes from environment variables. The finally block clears them
            // so later tests don't run as this device.
            System.Environment.SetEnvironmentVariable("HANDHELD_MANUFACTURER", "Chainway");
            System.Environment.SetEnvironmentVariable("HANDHELD_MODEL", "C72");
            using var server = OwnServer();
            try
            {
                AppHost.Home(server, "alice", "alice123");
                var putaway = OpenReceivingPutaway();

                AppHost.Read("F80100000010000000000001");
                AppHost.Until(() => Screen.Do(() => putaway.ScannedSerials.Count) == 1);
                // A second tag is placed in the field after the read, with no key held. After a
                // second's wait the list must still hold only the first tag.
                StandIn.Devices.RfidField.Put(new[] { new StandIn.Devices.FieldTag { Epc = "F80100000010000000000002", Distance = 100 } });
                System.Threading.Thread.Sleep(1000);
                Assert.Equal("F80100000010000000000001", Screen.Do(() => putaway.ScannedSerials.Single().SerialNo));

                // A plain putaway gathers what the key reads for its server query.
                GlobalVariables.OpMode = OperationMode.Putaway;
                // This page is pushed over the receiving putaway, which stays beneath it on the
                // stack.
                Screen.Do(() => Application.Current.MainPage.Navigation.PushAsync(new PutawayPage("R01-2"), false));
                AppHost.Read("F801000000100000000000FF");
                // The numbered row shows that the tag read here reached this page's list.
                AppHost.WaitFor("1. F801000000100000000000FF");
            }
            finally
            {
                // Emptying the field keeps the placed tag from being read by later tests.
                StandIn.Devices.RfidField.Put(new StandIn.Devices.FieldTag[0]);
                System.Environment.SetEnvironmentVariable("HANDHELD_MANUFACTURER", null);
                System.Environment.SetEnvironmentVariable("HANDHELD_MODEL", null);
            }
        }

        [Fact]
        public void ABinIsCountedAndWhatWasNotCountedIsMissing()
        {
            AppHost.QuantityCheck(_server, reader: true);
            Screen.Back();
            Screen.Tap("Yes");
            var bins = new System.Collections.Generic.List<JsonDataClass.JsonLocation> { new JsonDataClass.JsonLocation { Code = "R01-1", Description = "RACK 1 LEVEL 1" } };
            // The single bin is the only row on the location page, and tapping its code and
            // description opens the stock take.
            Screen.Do(() => Application.Current.MainPage.Navigation.PushAsync(new StorageBinLocationPage(bins, "Full"), false));
            Screen.Tap("R01-1 RACK 1 LEVEL 1");
            AppHost.WaitFor("[StockTakePage]");
            // Confirming before anything is read is refused with a dialog.
            Screen.Tap("Confirm_Btn");
            AppHost.Until(() => Dialogs.Open.Any(d => d.Message == "No serials scanned"));
            Screen.Answer("OK");

            AppHost.Read("F80100000010000000000003");
            AppHost.Until(() => Screen.Do(() => ((RenlaLor.ViewModels.StockTakeViewModel)Screen.Front().BindingContext).ScannedCount) == 1);
            Screen.Tap("Confirm_Btn");
            // With one serial read, the bin reports one counted and one missing, so one serial of
            // the bin went unread.
            AppHost.Until(() => Dialogs.Open.Any(d => d.Message == "1 counted, 1 missing"));
            Screen.Answer("OK");

            Screen.Tap("Missing_Btn");
            // The missing list shows the unread serial and not the counted one. WaitFor returns
            // the screen text once the unread serial appears.
            Assert.DoesNotContain("F80100000010000000000003", AppHost.WaitFor("F80100000010000000000004"));
        }

        [Fact]
        public void TheSerialsOfADeliveryOrderAreReadAndIssued()
        {
            using var server = OwnServerWithReader();
            GlobalVariables.OpMode = OperationMode.Issuance;
            var orders = new System.Collections.Generic.List<string> { "DO-7001" };
            var serials = RenlaLor.Services.SyncService.GetMultiDeliveryOrderSerials(orders).Result.SerialNos;
            // The order has exactly two serials, and both are read below.
            Assert.Equal(2, serials.Count);
            // An empty issuance details object is enough for the page to open.
            Screen.Do(() => Application.Current.MainPage.Navigation.PushAsync(new IssuancePage(serials, orders, new JsonDataClass.JsonMobileIssuanceDetails()), false));
            AppHost.WaitFor("[IssuancePage]");

            AppHost.Read("F80100000010000000000005", "F80100000010000000000006");
            AppHost.Until(() => Screen.Do(() => ((RenlaLor.ViewModels.IssuanceViewModel)Screen.Front().BindingContext).ScannedSerials.Count) == 2);
            Screen.Tap("Confirm");
            AppHost.Until(() => Dialogs.Open.Any(d => d.Message == "2 serials issued"));
        }

        [Fact]
        public void ReadSerialsAreMergedIntoAKeyedSerialOfTheSameItem()
        {
            using var server = OwnServerWithReader();
            GlobalVariables.OpMode = OperationMode.Merge;
            Screen.Do(() => Application.Current.MainPage.Navigation.PushAsync(new MergePage(), false));
            AppHost.WaitFor("[MergePage]");

            // Two tags are read, but after Query_Btn only one of them stays scanned.
            AppHost.Read("F80100000010000000000006", "F80100000010000000000004");
            AppHost.WaitFor("F80100000010000000000004");
            Screen.Tap("Query_Btn");
            AppHost.Until(() => Screen.Do(() => ((RenlaLor.ViewModels.MergeSplitViewModel)Screen.Front().BindingContext).ScannedSerials.Count) == 1);
            Screen.Tap("Confirm");
            AppHost.WaitFor("[BarcodeScanPage]");
            // The merge target is typed in and searched rather than scanned.
            Screen.Type("SerialEntry", "F80100000010000000000005");
            Screen.Tap("SearchButton");
            AppHost.WaitFor("F80100000010000000000005");
            Screen.Tap("ConfirmButton");
            AppHost.Until(() => Dialogs.Open.Any(d => d.Message == "1 serials merged into F80100000010000000000005"));
            // The target's quantity, read straight from the server, is 2 after the one read serial
            // is merged into it.
            Assert.Equal(2m, RenlaLor.Services.SyncService.GetSerialByLoc("F80100000010000000000005", false, true, false, true, false).Result.SerialNo.Qty);
        }

        [Fact]
        public void ReadSerialsArePutOnAScannedPallet()
        {
            using var server = OwnServerWithReader();
            GlobalVariables.OpMode = OperationMode.Palletize;
            Screen.Do(() => Application.Current.MainPage.Navigation.PushAsync(new PalletPage(), false));
            AppHost.WaitFor("[PalletPage]");
            // Confirming with nothing read is refused first.
            Screen.Tap("Confirm_Btn");
            AppHost.Until(() => Dialogs.Open.Any(d => d.Message == "No serials scanned"));
            Screen.Answer("OK");

            AppHost.Read("F80100000010000000000006");
            AppHost.WaitFor("F80100000010000000000006");
            Screen.Tap("Query_Btn");
            AppHost.Until(() => Screen.Do(() => ((RenlaLor.ViewModels.PalletViewModel)Screen.Front().BindingContext).ScannedSerials.Count) == 1);
            Screen.Tap("Confirm_Btn");
            AppHost.WaitFor("[BarcodeScanPage] Scan Pallet Serial");
            // The pallet is itself a serial, scanned by barcode onto the page titled "Scan Pallet
            // Serial".
            Screen.Do(() => Hardware.Barcode("F80100000010000000000005"));
            AppHost.WaitFor("BinLabel: F80100000010000000000005");
            Screen.Tap("ConfirmButton");
            AppHost.Until(() => Dialogs.Open.Any(d => d.Message == "1 serials on pallet F80100000010000000000005"));
        }

        [Fact]
        public void PickedSerialsArePackedUntilNoneAreLeft()
        {
            using var server = OwnServerWithReader();
            var orders = new System.Collections.Generic.List<string> { "PL-8001" };
            // No OpMode is set here; the packing page is opened directly with the order's serials.
            var serials = RenlaLor.Services.SyncService.GetMultiPickingOrderSerials(orders, true, false).Result.SerialNos;
            Screen.Do(() => Application.Current.MainPage.Navigation.PushAsync(new PackingPage(serials, orders), false));
            AppHost.WaitFor("[PackingPage]");

            AppHost.Read("F80100000010000000000003");
            AppHost.Until(() => Screen.Do(() => ((RenlaLor.ViewModels.PackingViewModel)Screen.Front().BindingContext).ScannedSerials.Count) == 1);
            Screen.Tap("Confirm_Btn");
            // The first confirm packs into PKG-0001. The remaining list then shows the other
            // serial but not the packed one.
            AppHost.Until(() => Dialogs.Open.Any(d => d.Message == "1 serials packed in PKG-0001"));
            Screen.Answer("OK");
            Assert.DoesNotContain("F80100000010000000000003", AppHost.WaitFor("F80100000010000000000004"));

            AppHost.Read("F80100000010000000000004");
            AppHost.Until(() => Screen.Do(() => ((RenlaLor.ViewModels.PackingViewModel)Screen.Front().BindingContext).ScannedSerials.Count) == 1);
            Screen.Tap("Confirm_Btn");
            // The second confirm packs into the next number, PKG-0002.
            AppHost.Until(() => Dialogs.Open.Any(d => d.Message == "1 serials packed in PKG-0002"));
            Screen.Answer("OK");
            // With no serials left to pack, the packing page leaves the front.
            AppHost.Until(() => Screen.Front() is not PackingPage);
        }

        [Fact]
        public void TickedLinesOfAPickingOrderArePickedUntilNoneAreLeft()
        {
            using var server = OwnServerWithReader();
            GlobalVariables.OpMode = OperationMode.Picking;
            // Nothing posted yet in this run of the app, so the page keeps the lines as given.
            GlobalVariables.IsPosted = false;
            var details = new System.Collections.Generic.List<JsonDataClass.JsonItemOrderDetails> { new JsonDataClass.JsonItemOrderDetails { ItemMasterCode = "SKU-CAP", Description = "Baseball cap", OrderQty = 1 } };
            Screen.Do(() => Application.Current.MainPage.Navigation.PushAsync(new OrderDetailsPage("PL-8001", details), false));
            AppHost.WaitFor("[OrderDetailsPage]");
            // The first Confirm, before any line is ticked, brings up a dialog that OK closes.
            Screen.Tap("Confirm_Btn");
            Screen.Answer("OK");
            Screen.Tap("SelectAll_CheckBox");
            // Show returns the screen text, in which each line carries its check state.
            Assert.Contains("SKU-CAP Baseball cap 1 (check: on)", Screen.Show());
            Screen.Tap("Confirm_Btn");
            // The picking page opens listing the serials available for the ticked line.
            Assert.Contains("F80100000010000000000006", AppHost.WaitFor("[PickingPage]"));

            // Two serials are read against a line of quantity 1, which is more than the order has
            // left.
            AppHost.Read("F80100000010000000000005", "F80100000010000000000006");
            AppHost.Until(() => Screen.Do(() => ((RenlaLor.ViewModels.IssuanceViewModel)Screen.Front().BindingContext).ScannedSerials.Count) == 2);
            Screen.Tap("Confirm");
            AppHost.Until(() => Dialogs.Open.Any(d => d.Message == "More serials than PL-8001 has left to pick"));
            Screen.Answer("OK");
            // Clear empties the reads, while the page still lists both serials.
            Screen.Tap("Clear");
            Assert.Contains("F80100000010000000000005", AppHost.WaitFor("F80100000010000000000006"));
            AppHost.Read("F80100000010000000000005");
            AppHost.Until(() => Screen.Do(() => ((RenlaLor.ViewModels.IssuanceViewModel)Screen.Front().BindingContext).ScannedSerials.Count) == 1);
            Screen.Tap("Confirm");
            AppHost.Until(() => Dialogs.Open.Any(d => d.Message == "1 serials picked on PL-8001"));
            Screen.Answer("OK");
            // After the only line is picked, both the picking page and the order details page have
            // left the front.
            AppHost.Until(() => Screen.Front() is not PickingPage && Screen.Front() is not OrderDetailsPage);
        }

        [Fact]
        public void TagsReadOnTheTappedLineArePairedToIt()
        {
            using var server = OwnServerWithReader();
            GlobalVariables.OpMode = OperationMode.Pairing;
            // The pairing line needs its order, detail and item ids. The row is tapped by its
            // code, description and quantity.
            var details = new System.Collections.Generic.List<JsonDataClass.JsonItemOrderDetails> { new JsonDataClass.JsonItemOrderDetails { OrderId = 5002, DetailId = 9004, ItemMasterId = 103, ItemMasterCode = "SKU-CAP", Description = "BASEBALL CAP", OrderQty = 3 } };
            Screen.Do(() => Application.Current.MainPage.Navigation.PushAsync(new OrderDetailsPage("GR-5002", details), false));
            Screen.Tap("SKU-CAP BASEBALL CAP 3");
            AppHost.WaitFor("[ReceivingPage]");

            // Two tags are read and confirmed against the tapped line.
            AppHost.Read("F80100000080000000000001", "F80100000080000000000002");
            Screen.Tap("Confirm");
            AppHost.Until(() => Dialogs.Open.Any(d => d.Message == "2 tags paired to GR-5002"));
            // Pairing is checked on the server by the second tag's status.
            Assert.Equal("Paired", RenlaLor.Services.SyncService.GetSerialDetails("F80100000080000000000002").Result.SerialNo.Status);
        }

        [Fact]
        public void TheSerialsOfTickedReceivingLinesArePrinted()
        {
            // Printed output is written to this temp file through PRINTER_OUTPUT, and the test
            // reads it back at the end.
            var output = System.IO.Path.GetTempFileName();
            System.Environment.SetEnvironmentVariable("PRINTER_OUTPUT", output);
            AppHost.Home(_server, "alice", "alice123");
            // A Bluetooth device is declared so the printer list's search finds it. Tapping it and
            // answering Yes selects it.
            Android.Bluetooth.BluetoothAdapter.DefaultAdapter.Declare("ZQ520", "AC:3F:A4:00:00:01");
            Screen.Do(() => Application.Current.MainPage.Navigation.PushAsync(new PrinterListPage(), false));
            Screen.Tap("Search");
            Screen.Tap("ZQ520");
            Screen.Answer("Yes");
            AppHost.Until(() => Dialogs.Open.Any(d => d.Message == "Wish to calibrate the printer?"));
            // Calibration is declined.
            Screen.Answer("No");

            GlobalVariables.OpMode = OperationMode.Print;
            var details = new System.Collections.Generic.List<JsonDataClass.JsonItemOrderDetails> { new JsonDataClass.JsonItemOrderDetails { ItemMasterCode = "SKU-CAP", OrderQty = 1 } };
            // This overload takes a list of order numbers instead of a single one.
            Screen.Do(() => Application.Current.MainPage.Navigation.PushAsync(new OrderDetailsPage(new System.Collections.Generic.List<string> { "GR-5002" }, details), false));
            AppHost.WaitFor("[OrderDetailsPage]");
            // Ticking the first line and confirming opens the receiving page with that line's
            // serials.
            Screen.Tap("check 1");
            Screen.Tap("Confirm_Btn");
            Assert.Contains("F80100000010000000000002 SKU-CAP", AppHost.WaitFor("[ReceivingPage]"));
            // The first serial is ticked there and printed.
            Screen.Tap("check 1");
            Screen.Tap("Confirm");
            AppHost.Until(() => Dialogs.Open.Any(d => d.Message == "Selected labels successfully printed"));
            // The output file must hold the serial right after ^FD.
            Assert.Contains("^FDF80100000010000000000002", System.IO.File.ReadAllText(output));
        }

        [Fact]
        public void AKeyedSerialIsSplitIntoLabels()
        {
            // This is the same private copy of the seed that OwnServer makes, but inline.
            var data = System.IO.Path.GetTempFileName();
            System.IO.File.Copy(_server.Seed, data, true);
            using var server = _server.On(data);
            AppHost.Home(server, "alice", "alice123");
            // The merge is done on the server first, so the keyed serial holds a quantity of 2
            // before the split page opens.
            var merged = RenlaLor.Services.SyncService.UpdateMergeSerial(RenlaLor.Services.SyncService.GetSerialByEpcList(new System.Collections.Generic.List<string> { "F80100000010000000000006" }).Result.SerialNos, "F80100000010000000000005").Result;
            Assert.True(merged.Success, merged.Message);
            GlobalVariables.OpMode = OperationMode.Default;
            Screen.Do(() => Application.Current.MainPage.Navigation.PushAsync(new SplitPage(), false));
            AppHost.WaitFor("[SplitPage]");

            Screen.Tap("Key In");
            // The keyed serial carries a trailing space, and the page still finds it and shows its
            // total quantity of 2.
            Screen.Answer("F80100000010000000000005 ");
            AppHost.WaitFor("entry (Total Quantity): 2");
            Screen.Tap("Confirm");
            // Splitting the whole quantity of 2 is refused.
            AppHost.Until(() => Dialogs.Open.Any(d => d.Message == "Cannot split 2 off F80100000010000000000005"));
            Screen.Answer("OK");
            // In Child Split mode, a quantity of 1 is split into 2 labels, reported as "1 split
            // into 2 serials".
            Screen.Tap("Child Split");
            Screen.Type("Total Quantity", "1");
            Screen.Type("Label Amount", "2");
            Screen.Tap("Confirm");
            AppHost.Until(() => Dialogs.Open.Any(d => d.Message == "1 split into 2 serials"));
        }
    }
}
