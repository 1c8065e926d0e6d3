/*
 * Covers the settings page: its search, the scanning power limits and reset, the sled taking
 * settings when it connects, the EPC prefix list, switches saved on close, dark mode, and log
 * upload with a reachable and an unreachable server. OpenSettings signs in as alice and returns
 * the settings page text, and most checks read GlobalSettings directly after driving the page.
 */
using System.IO;
using System.Linq;
using RenlaLor.Helpers;
using StandIn.Host;
using Xamarin.Forms;
using Xunit;

namespace RenlaLor.Tests
{
    [Collection("app")]
    public class SettingsTests
    {
        private readonly ServerFixture _server;

        public SettingsTests(ServerFixture server)
        {
            _server = server;
        }

        private string OpenSettings()
        {
            AppHost.Home(_server, "alice", "alice123");
            Screen.Tap("settingButton");
            return AppHost.WaitFor("[SettingsPage]");
        }

        [Fact]
        public void SearchMatchesTheTextTheRowsShow()
        {
            OpenSettings();
            Screen.Type("Search...", "epc");
            var shown = Screen.Show();
            // Searching "epc" keeps the row whose shown label is EPC Prefix, though its tap name
            // is Prefix, and hides rows whose labels lack the text.
            Assert.Contains("tap Prefix: EPC Prefix", shown);
            Assert.DoesNotContain("RFID Reader", shown);
            Assert.DoesNotContain("Dark Mode", shown);
            Screen.Type("Search...", "text");
            // No shown label contains "text", so the prefix row goes too.
            Assert.DoesNotContain("tap Prefix", Screen.Show());
        }

        [Fact]
        public void PowerStaysWithinItsBoundsAndResetRestoresTheDefaults()
        {
            OpenSettings();
            Screen.Tap("ScanningPower");
            AppHost.WaitFor("[ScanningPowerPage]");
            // Twenty plus taps would carry the default 15 to 35; the value stops at 30.
            for (int i = 0; i < 20; i++)
                Screen.Tap("ReceivingPlusTapped");
            Screen.Tap("StockCountMinusTapped");
            Assert.Equal(30, GlobalSettings.ReceivingPower);
            // One minus tap takes stock count power from its default 30 to 29.
            Assert.Equal(29, GlobalSettings.StockCountPower);

            Screen.Back();
            Screen.Tap("Scanning Sound");
            Screen.Tap("DefaultSetting");
            Screen.Tap("Yes");
            Assert.Equal(15, GlobalSettings.ReceivingPower);
            Assert.Equal(30, GlobalSettings.StockCountPower);
            // Reset restores 15 and 30, and the Scanning Sound switch reads off.
            Assert.Contains("switch Scanning Sound: off", Screen.Show());
            Screen.Back();
            // The switch value is written to the setting when the page closes.
            Assert.False(GlobalSettings.ScanSound);
        }

        [Fact]
        public void TheSledConnectedFromSettingsTakesThePowerAndSoundSettings()
        {
            OpenSettings();
            // Both values are set before the sled connects, so connecting has to apply them.
            GlobalSettings.OperationPower = 25;
            GlobalSettings.ScanSound = false;
            Screen.Tap("RfidReader");
            Screen.Item("lvMenu", 1);
            var sled = Com.Zebra.Rfid.Api3.RFIDReader.Active;
            Assert.Equal(25, sled.Config.Antennas.GetAntennaRfConfig(1).TransmitPower);
            // Sound off maps to the quiet beeper volume.
            Assert.Equal(Com.Zebra.Rfid.Api3.BEEPER_VOLUME.QUIET_BEEP, sled.Config.BeeperVolume);
        }

        [Fact]
        public void PrefixesAreCheckedAddedAndRemoved()
        {
            OpenSettings();
            Screen.Tap("Prefix");
            AppHost.WaitFor("[ScanningPrefixPage]");
            Screen.Type("newPrefix", "XYZ1");
            Screen.Tap("AddTapped");
            // XYZ1 is refused with an error popup.
            AppHost.WaitFor("[ErrorPopupPage]");
            Screen.Tap("OK");

            Screen.Type("newPrefix", "F801");
            Screen.Tap("AddTapped");
            Assert.Contains("1. F801", Screen.Show());
            // Prefixes are stored as one string joined with ';', so trimming leaves just F801.
            Assert.Equal("F801", GlobalSettings.PrefixesSerialized.Trim(';'));

            Screen.Item("PrefixList", 1);
            // Tapping the listed prefix removes it, so no prefix remains stored.
            Assert.Equal("", GlobalSettings.PrefixesSerialized.Trim(';'));
        }

        [Fact]
        public void ScanSoundAndAutoQueryAreSavedWhenThePageCloses()
        {
            OpenSettings();
            Screen.Tap("Scanning Sound");
            Screen.Tap("Auto Query");
            // Before the page closes, the setting still reads false.
            Assert.False(GlobalSettings.ScanSound);
            Screen.Back();
            // Closing the page saves both switches as on.
            Assert.True(GlobalSettings.ScanSound);
            Assert.True(GlobalSettings.AutoQuery);
        }

        [Fact]
        public void DarkModeIsKeptAfterARestart()
        {
            OpenSettings();
            Screen.Tap("Dark Mode");
            // Dark Mode makes the PageBackground resource black, and after the restart it is black
            // again.
            Assert.Equal(Color.FromHex("#000000"), Screen.Do(() => (Color)Application.Current.Resources["PageBackground"]));
            AppHost.Restart();
            Assert.Equal(Color.FromHex("#000000"), Screen.Do(() => (Color)Application.Current.Resources["PageBackground"]));
        }

        [Fact]
        public void UploadLogsSendsTheLogThatSerilogWrites()
        {
            AppHost.Start();
            // A sign-in against a port nobody listens on fails, and the failure is logged.
            AppHost.SetServer("http://127.0.0.1:1");
            AppHost.SignIn("alice", "alice123");
            AppHost.WaitFor("[ErrorPopupPage]");
            Screen.Tap("OK");
            AppHost.SetServer(_server.Url);
            AppHost.SignIn("alice", "alice123");
            AppHost.WaitFor("[LocationCodePage]");
            Screen.Tap("settingButton");
            Screen.Tap("UploadLogs");

            // The fixture server stores uploaded files under Uploads; the test polls for log.txt
            // there.
            var uploaded = Path.Combine(_server.Uploads, "log.txt");
            AppHost.Until(() => File.Exists(uploaded));
            // The app's log in the Personal folder must match the upload byte for byte, and it
            // records the earlier failed sign-in as a Fatal Error.
            var log = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "log.txt");
            Assert.Contains("Fatal Error", File.ReadAllText(uploaded));
            Assert.Equal(File.ReadAllBytes(log), File.ReadAllBytes(uploaded));
        }

        [Fact]
        public void UploadLogsEndsWhenTheServerCannotBeReached()
        {
            var data = Path.GetTempFileName();
            File.Copy(_server.Seed, data, true);
            // A server of this test's own, disposed after sign-in so the upload finds it gone.
            var server = _server.On(data);
            AppHost.Start();
            AppHost.SetServer(server.Url);
            AppHost.SignIn("alice", "alice123");
            AppHost.WaitFor("[LocationCodePage]");
            server.Dispose();
            Screen.Tap("settingButton");
            Screen.Tap("UploadLogs");
            // Each failed send is logged to the file being sent; the upload still stops at its end.
            AppHost.Until(() => !Dialogs.Open.Any(d => d.Title == "Uploading"));
        }
    }
}
