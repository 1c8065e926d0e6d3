/*
 * Checks that the app opens on its login page and, once pointed at the fixture's server and signed
 * in, shows a location page listing that server's two locations.
 */
using StandIn.Host;
using Xunit;

namespace RenlaLor.Tests
{
    [Collection("app")]
    public class StartTests
    {
        private readonly ServerFixture _server;

        public StartTests(ServerFixture server)
        {
            _server = server;
        }

        [Fact]
        public void StartsOnLoginAndSignsInToTheLocationPage()
        {
            AppHost.Start();
            AppHost.WaitFor("[LoginAppPage]");

            AppHost.SetServer(_server.Url);
            AppHost.SignIn("alice", "alice123");

            // WaitFor returns the shown screen text, which must name both locations.
            var shown = AppHost.WaitFor("[LocationCodePage]");
            Assert.Contains("MAIN WAREHOUSE", shown);
            Assert.Contains("CITY SHOWROOM", shown);
        }
    }
}
