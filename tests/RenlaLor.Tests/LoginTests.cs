/*
 * Covers the login page: the server address surviving a restart, switching language, refused
 * sign-ins, the stay-logged-in option, and the update path taken when the server reports a newer
 * version. Each test starts the app, points it at a fixture server and signs in through AppHost.
 */
using System.IO;
using System.Linq;
using StandIn.Host;
using Xunit;

namespace RenlaLor.Tests
{
    [Collection("app")]
    public class LoginTests
    {
        private readonly ServerFixture _server;

        public LoginTests(ServerFixture server)
        {
            _server = server;
        }

        [Fact]
        public void ServerSettingIsKeptAfterRestart()
        {
            AppHost.Start();
            // The crash count is read before a malformed address is set, so the check after shows
            // that the non-numeric port "port" records no new crash.
            var crashes = AndroidHost.Crashes.Count;
            AppHost.SetServer("http://127.0.0.1:port");
            Assert.Equal(crashes, AndroidHost.Crashes.Count);
            AppHost.SetServer(_server.Url);
            // The restart checks that the valid address, set last, is the one the next sign-in
            // uses.
            AppHost.Restart();
            AppHost.SignIn("alice", "alice123");
            AppHost.WaitFor("[LocationCodePage]");
        }

        [Fact]
        public void LanguageChangesTheOpenPageAndLaterPages()
        {
            AppHost.Start();
            AppHost.SetServer(_server.Url);
            Screen.Tap("Translate.png");
            Screen.Tap("中文");
            // The open login page relabels its button at once; SignIn then gets that label as its
            // third argument to find the button.
            Assert.Contains("tap : 登录", AppHost.WaitFor("[LoginAppPage]"));
            AppHost.SignIn("alice", "alice123", "登录");
            // The missing English heading on the next page shows that the language also reaches
            // pages opened later.
            Assert.DoesNotContain("All Location", AppHost.WaitFor("[LocationCodePage]"));
        }

        [Fact]
        public void SignInRefusesAWrongPasswordWithTheServersMessageAndEmptyFieldsWithThePagesOwn()
        {
            AppHost.Start();
            AppHost.SetServer(_server.Url);
            AppHost.SignIn("alice", "wrong");
            Assert.Contains("Invalid username or password", AppHost.WaitFor("[ErrorPopupPage]"));
            Screen.Tap("OK");

            // An empty password is refused by the page itself with its own message, before any
            // server reply.
            AppHost.SignIn("alice", "");
            Assert.Contains("Password field is empty", AppHost.WaitFor("[ErrorPopupPage]"));
        }

        [Fact]
        public void StayLoggedInFillsThePasswordOnTheNextStart()
        {
            AppHost.Start();
            AppHost.SetServer(_server.Url);
            Screen.Tap("autoLogin");
            AppHost.SignIn("alice", "alice123");
            AppHost.WaitFor("[LocationCodePage]");

            AppHost.Restart();
            // After the restart the password field already holds the saved password.
            Assert.Contains("entry passwordEntry: alice123", AppHost.WaitFor("[LoginAppPage]"));
        }

        [Fact]
        public void ANewServerVersionIsDownloadedAndHandedToTheInstaller()
        {
            var data = Path.GetTempFileName();
            // The version in a copy of the seed is raised from 1.0 to 2.0, so only this test's
            // server reports the newer version.
            File.WriteAllText(data, File.ReadAllText(_server.Seed).Replace("\"version\": \"1.0\"", "\"version\": \"2.0\""));
            using (var server = _server.On(data))
            {
                AppHost.Start();
                AppHost.SetServer(server.Url);
                AppHost.SignIn("alice", "alice123");
                Assert.Contains("v2.0", AppHost.WaitFor("[ConfirmPopupPage]"));
                Screen.Tap("Yes");

                // Android.Content.Context.Started records the intents the app started; the test
                // polls for one whose data ends with the apk file name.
                AppHost.Until(() => Android.Content.Context.Started.Any(i => i.Data.ToString().EndsWith("ANTZMobile.apk")));
                var apk = new System.Uri(Android.Content.Context.Started.Last().Data.ToString()).LocalPath;
                // The handed-over file must hold "APK 2.0", showing it is the file fetched for
                // that version.
                Assert.Equal("APK 2.0", File.ReadAllText(apk));
            }
        }
    }
}
