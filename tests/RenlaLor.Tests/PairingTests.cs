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
        private void OpenOrder(string mode, string orderNo)
        {
            AppHost.Home(_server, "alice", "alice123");
            Screen.Tap("Register");
            Screen.Tap(mode);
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
            Assert.Contains("TotalCount: 4", shown);

            Screen.Tap("ConfirmButton");
            Screen.Tap("Yes");
            Assert.Contains("4 tags paired to GR-5001", AppHost.WaitFor("[SuccessPopupPage]"));
            Screen.Tap("OK");

            Screen.Tap("DetailsButton");
            Screen.Tap("SKU-JEANS-32 DENIM JEANS 32");
            Assert.Contains("RegisteredCount: 4", Screen.Show());
        }

        [Fact]
        public void TheRangeChecksRefuseABadTagAndAnEndBeforeTheStart()
        {
            OpenOrder("Pairing", "GR-5001");
            Screen.Tap("DetailsButton");
            Screen.Tap("SKU-TSHIRT-M COTTON T-SHIRT M");
            Scan("StartQrButton", "F8010000005");
            Assert.Contains("[ErrorPopupPage]", Screen.Show());
            Screen.Tap("OK");

            Scan("StartQrButton", "F80100000050000000000009");
            Scan("EndQrButton", "F80100000050000000000003");
            Assert.Contains("[ErrorPopupPage]", Screen.Show());
            Screen.Tap("OK");
            Assert.Contains("TotalCount: 0", Screen.Show());
        }

        [Fact]
        public void UnpairChecksEachTagAgainstTheOrderAndReleasesTheRange()
        {
            OpenOrder("Pairing", "GR-5001");
            Screen.Tap("DetailsButton");
            Screen.Tap("SKU-TSHIRT-M COTTON T-SHIRT M");
            Scan("StartQrButton", "F80100000060000000000001");
            Scan("EndQrButton", "F80100000060000000000002");
            Screen.Tap("ConfirmButton");
            Screen.Tap("Yes");
            AppHost.WaitFor("[SuccessPopupPage]");
            Screen.Tap("OK");

            Screen.Back();
            Screen.Tap("Yes");
            Screen.Back();
            Screen.Tap("Register");
            Screen.Tap("Un-Pair");
            Screen.Tap("GR-5001");
            AppHost.WaitFor("[PairingPage]");
            // A tag paired to another order is refused.
            Scan("StartQrButton", "F80100000010000000000001");
            Assert.Contains("not found in GR-5001", Screen.Show());
            Screen.Tap("OK");

            Scan("StartQrButton", "F80100000060000000000001");
            var shown = Scan("EndQrButton", "F80100000060000000000002");
            Assert.Contains("TotalCount: 2", shown);
            Screen.Tap("ConfirmButton");
            Screen.Tap("Yes");
            Assert.Contains("2 tags released from GR-5001", AppHost.WaitFor("[SuccessPopupPage]"));
        }
    }
}
