/*
 * Drives the running app through its home screens against the shared fixture server: the location
 * list and its search, sign-out, the tiles a sign-in reply grants, a tag query with a photo
 * upload, and a change of server version. Each test starts the app or reaches home through
 * AppHost, acts through Screen and Camera, and checks the screen text that WaitFor and Show
 * return.
 */
using System.IO;
using StandIn.Devices;
using StandIn.Host;
using Xunit;

namespace RenlaLor.Tests
{
    /// <summary>
    /// Sharing the "app" collection means these tests run one after another with the other classes
    /// of that collection and receive the same ServerFixture, since the app state driven through
    /// AppHost is static.
    /// </summary>
    [Collection("app")]
    public class HomeTests
    {
        private readonly ServerFixture _server;

        public HomeTests(ServerFixture server)
        {
            _server = server;
        }

        [Fact]
        public void LocationsAreSearchedAndTheLastOneUsedShowsOnTop()
        {
            AppHost.Start();
            AppHost.SetServer(_server.Url);
            AppHost.SignIn("alice", "alice123");
            // Right after sign-in the list already shows a third numbered entry, so the unfiltered
            // list has at least three rows.
            Assert.Contains("3. CITY SHOWROOM", AppHost.WaitFor("[LocationCodePage]"));

            Screen.Type("Search...", "north");
            var shown = Screen.Show();
            // Searching "north" renumbers the match as row 1 and drops the other rows, which is
            // why tapping row 1 next opens the north warehouse.
            Assert.Contains("1. NORTH WAREHOUSE", shown);
            Assert.DoesNotContain("MAIN WAREHOUSE", shown);

            Screen.Item("GroupsListView", 1);
            AppHost.WaitFor("[AboutPage]");
            Screen.Back();
            // On return, the location just used sits on top as a recent item.
            Assert.Contains("tap RecentItemTapped: NORTH WAREHOUSE", AppHost.WaitFor("[LocationCodePage]"));
        }

        [Fact]
        public void SignOutAsksThenReturnsToLogin()
        {
            AppHost.Home(_server, "alice", "alice123");
            Screen.Tap("signoutButton");
            AppHost.WaitFor("[ConfirmPopupPage]");
            Screen.Tap("Yes");
            AppHost.WaitFor("[LoginAppPage]");
        }

        [Fact]
        public void TilesFollowTheSignInReply()
        {
            // Each Home call signs in afresh, so the tiles follow that user's reply: alice gets
            // Register first and Quantity Check third, bob gets only Quantity Check, as row 1.
            var alice = AppHost.Home(_server, "alice", "alice123");
            Assert.Contains("1. Register", alice);
            Assert.Contains("3. Quantity Check", alice);

            var bob = AppHost.Home(_server, "bob", "bob123");
            Assert.Contains("1. Quantity Check", bob);
            Assert.DoesNotContain("Register", bob);
        }

        [Fact]
        public void QueryShowsATagSeenByTheCameraAndTheItemPhotoUploadedForIt()
        {
            AppHost.Home(_server, "alice", "alice123");
            Screen.Tap("Query");
            Screen.Tap("qrcode_icon.png");
            AppHost.WaitFor("[ZXingScannerPage]");
            // Waits past the scanner's first second, as the Scan helper in PairingTests does.
            System.Threading.Thread.Sleep(1100);
            // The camera sees the code twice before the scanner page closes: one pop, one search.
            Screen.Do(() =>
            {
                Camera.See("F80100000010000000000002");
                System.Threading.Thread.Sleep(300);
                Camera.See("F80100000010000000000002");
                System.Threading.Thread.Sleep(300);
            });
            // A Paired status with the cap SKU shows that the second sighting ran the search.
            var shown = AppHost.WaitFor("Status_Label: : Paired");
            Assert.Contains("[AboutPage]", shown);
            Assert.Contains("SKU_Label: : SKU-CAP", shown);

            Screen.Tap("no_image_icon.png");
            Screen.Tap("Yes");
            // Three bytes stand in for the picture; Camera.Photo hands this file to the app as the
            // taken photo.
            var photo = Path.GetTempFileName();
            File.WriteAllBytes(photo, new byte[] { 1, 2, 3 });
            Camera.Photo(photo);
            AppHost.WaitFor("[ConfirmPopupPage]");
            Screen.Tap("Yes");
            Assert.Contains("Image of SKU-CAP updated", AppHost.WaitFor("[SuccessPopupPage]"));
            Screen.Tap("OK");

            Screen.Tap("Search.png");
            // Searching the same tag again shows a picture where the no-image icon was.
            Assert.Contains(": (picture)", AppHost.WaitFor("Status_Label: : Paired"));
        }

        [Fact]
        public void AChangedServerVersionSendsTheUserBackToLogin()
        {
            var data = Path.GetTempFileName();
            // The seed is copied to a file of this test's own, so the rewrite below changes only
            // this server's data.
            File.WriteAllText(data, File.ReadAllText(_server.Seed));
            using (var server = _server.On(data))
            {
                AppHost.Start();
                AppHost.SetServer(server.Url);
                AppHost.SignIn("alice", "alice123");
                AppHost.WaitFor("[LocationCodePage]");
                // While alice stays signed in, the served version changes from 1.0 to 1.1; the
                // next request, made by picking a location, ends in an error popup and a return to
                // login.
                File.WriteAllText(data, File.ReadAllText(_server.Seed).Replace("\"version\": \"1.0\"", "\"version\": \"1.1\""));

                Screen.Item("GroupsListView", 1);
                AppHost.WaitFor("[ErrorPopupPage]");
                Screen.Tap("OK");
                AppHost.WaitFor("[LoginAppPage]");
            }
        }
    }
}
