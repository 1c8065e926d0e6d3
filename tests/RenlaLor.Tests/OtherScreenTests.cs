/*
 * Builds each page inside Screen.Do and pushes it, then drives it: the Bluetooth printer list and
 * label printing, the side menu's log-out, and the signature, camera, scanner, item list, locate
 * and count pages, plus the location view model. Results are mostly read back from the page
 * objects, such as their closing tasks and collected values. Every test first reaches home with
 * alice's account.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using JsonDataClass;
using RenlaLor.Views;
using StandIn.Devices;
using StandIn.Host;
using Xamarin.Forms;
using Xunit;

namespace RenlaLor.Tests
{
    /// <summary>Screens that no tile opens, each opened as its caller would.</summary>
    [Collection("app")]
    public class OtherScreenTests
    {
        /// <summary>
        /// One tag value serves as the serial these tests print, list, locate and scan.
        /// </summary>
        private const string Shirt = "F80100000010000000000001";
        private readonly ServerFixture _server;

        public OtherScreenTests(ServerFixture server)
        {
            _server = server;
        }

        /// <summary>
        /// Pushes onto the current main page's navigation stack without animation, on the UI thread
        /// through Screen.Do.
        /// </summary>
        private static void Open(Page page) =>
            Screen.Do(() => Application.Current.MainPage.Navigation.PushAsync(page, false));

        [Fact]
        public void APrinterFoundOverBluetoothIsConnectedAndCalibratedAndPrintsASerialsLabel()
        {
            var output = Path.GetTempFileName();
            // Names a temp file for the printer output, which the test reads below.
            System.Environment.SetEnvironmentVariable("PRINTER_OUTPUT", output);
            AppHost.Home(_server, "alice", "alice123");
            // Declares a Bluetooth device with this name and address for the Search step to find.
            Android.Bluetooth.BluetoothAdapter.DefaultAdapter.Declare("ZQ520", "AC:3F:A4:00:00:01");
            Open(Screen.Do(() => new PrinterListPage()));
            Screen.Tap("Search");
            Screen.Tap("ZQ520");
            Screen.Answer("Yes");
            // The first Yes connects; calibration is then offered in a second dialog.
            AppHost.Until(() => Dialogs.Open.Any(d => d.Message == "Wish to calibrate the printer?"));
            Screen.Answer("Yes");
            // Polls until the calibration commands have reached the output file.
            AppHost.Until(() => File.ReadAllText(output).Contains("~jc^xa^jus^xz"));

            Open(Screen.Do(() => new PrintPage()));
            Screen.Type("Serial_Entry", Shirt);
            Screen.Tap("Search");
            AppHost.Until(() => Dialogs.Open.Any(d => d.Message == "Selected labels successfully printed"));
            // The printed label's field data carries the serial typed into Serial_Entry.
            Assert.Contains("^FD" + Shirt, File.ReadAllText(output));
        }

        [Fact]
        public void TheSideMenuLogsOut()
        {
            AppHost.Home(_server, "alice", "alice123");
            // Making the menu page the main page gives the test a Master page whose drawer list it
            // can tap.
            Screen.Do(() => Application.Current.MainPage = new MainMenuPage());
            var menu = Screen.Do(() => ((MainMenuPage)Application.Current.MainPage).Master);
            // Row index 1 is the second drawer row; tapping it logs out, and the check below shows
            // that logging out also clears AutoLogin.
            Screen.Do(() => ((ListView)menu.FindByName("navigationDrawerList")).NotifyRowTapped(1, null));
            AppHost.WaitFor("[LoginAppPage]");
            Assert.False(RenlaLor.Helpers.GlobalSettings.AutoLogin);
        }

        [Fact]
        public void TheSignaturePageReturnsTheDrawnSignatureAsAPicture()
        {
            AppHost.Home(_server, "alice", "alice123");
            var page = Screen.Do(() => new SignaturePage(new RenlaLor.ViewModels.SignatureViewModel(new List<RenlaLor.Models.ItemSerial>(), "DO-1", "VAN-7", "D01")));
            Open(page);
            // Confirming before anything is drawn raises a dialog, answered OK, and leaves the
            // page open.
            Screen.Tap("Confirm");
            Screen.Answer("OK");
            // Two neighbouring points make a minimal stroke, enough for the next Confirm to close
            // the page with a non-empty Signature.
            Screen.Draw("signatureView", new[] { new Point(10, 10), new Point(11, 11) });
            Screen.Tap("Confirm");
            Assert.True(page.PageClosedTask.Wait(5000));
            Assert.NotEmpty(page.Signature);
        }

        [Fact]
        public void TheCameraPageCollectsPhotosAndTheScannerPageCollectsCodes()
        {
            AppHost.Home(_server, "alice", "alice123");
            var camera = Screen.Do(() => new CameraPage(new List<string>()));
            Open(camera);
            Screen.Tap("CameraButton");
            var photo = Path.GetTempFileName();
            File.WriteAllBytes(photo, new byte[] { 7, 8, 9 });
            Camera.Photo(photo);
            Screen.Tap("Confirm");
            Assert.True(camera.PageClosedTask.Wait(5000));
            // One photo taken gives exactly one entry in ImageStr.
            Assert.Single(camera.ImageStr);

            var scanner = Screen.Do(() => new ZxingScannerPage());
            Open(scanner);
            Camera.See(Shirt);
            // One sighting shows as a total of 1; Done then leaves the code in TagIds.
            AppHost.WaitFor("Total Scanned: 1");
            Screen.Tap("Done_Btn");
            Assert.Equal(new[] { Shirt }, scanner.TagIds);
        }

        [Fact]
        public void TheListCountLocateAndLocationPagesShowTheirData()
        {
            AppHost.Home(_server, "alice", "alice123");
            Open(Screen.Do(() => new ItemListPage(new List<JsonItemSerial> { new JsonItemSerial { SerialNo = Shirt, ItemMasterCode = "SKU-TSHIRT-M", Qty = 1 } })));
            var list = Screen.Show();
            Assert.Contains(Shirt, list);
            Assert.Contains("SKU-TSHIRT-M", list);
            Screen.Back();

            // Connecting a reader from settings, second row of lvMenu, gives LocateTag a sled to
            // read from.
            Screen.Tap("settingButton");
            Screen.Tap("RfidReader");
            Screen.Item("lvMenu", 1);
            var locate = Screen.Do(() => new LocateTag(Shirt, "SKU-TSHIRT-M"));
            Open(locate);
            // One tag is placed in the field at distance 40; the first trigger pull starts the
            // search and the second stops it.
            RfidField.Put(new[] { new FieldTag { Epc = Shirt, Distance = 40 } });
            Screen.Do(() => Hardware.PullTrigger());
            // The distance stands alone on its line.
            AppHost.WaitFor("\n  40\n");
            Screen.Do(() => Hardware.PullTrigger());

            var locations = Screen.Do(() => new RenlaLor.ViewModels.LocationViewModel());
            Screen.Do(() => locations.RefreshCommand.Execute(null));
            // Refreshing loads three locations from the server.
            Assert.Equal(3, locations.Locations.Count);
        }

        [Fact]
        public void TheCountPageReturnsTheCountedQuantity()
        {
            AppHost.Home(_server, "alice", "alice123");
            var count = Screen.Do(() => new ItemCountPage(new RenlaLor.ViewModels.ItemCountViewModel(new RenlaLor.Models.StockCountItemData { UOM = "PCS" })));
            Open(count);
            // Zero is refused: the page stays open and shows a validation message.
            Screen.Type("weightEntry", "0");
            Screen.Tap("Save");
            Assert.False(count.PageClosedTask.IsCompleted);
            Assert.Contains("ValidationLabel: Value must be numeric greater than 0!", Screen.Show());
            Screen.Type("weightEntry", "12");
            Screen.Tap("Save");
            // PageClosedTask carries the saved quantity as a Task<decimal>; typing 12 gives 12m,
            // and the page keeps the UOM of the model it was given.
            Assert.Equal(12m, ((System.Threading.Tasks.Task<decimal>)count.PageClosedTask).Result);
            Assert.Equal("PCS", count.UOM);

            // GetQty opens the page itself and returns a task of the quantity, completed here by
            // typing 7 and saving.
            var saved = Screen.Do(() => ItemCountPage.GetQty(Application.Current.MainPage.Navigation, new RenlaLor.ViewModels.ItemCountViewModel(new RenlaLor.Models.StockCountItemData { UOM = "PCS" })));
            Screen.Type("weightEntry", "7");
            Screen.Tap("Save");
            Assert.Equal(7m, saved.Result);
        }
    }
}
