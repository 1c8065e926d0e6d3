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

        [Fact]
        public void ReadSerialsArePutAwayToTheBin()
        {
            AppHost.QuantityCheck(_server, reader: true);
            Screen.Back();
            Screen.Tap("Yes");
            GlobalVariables.OpMode = OperationMode.Putaway;
            Screen.Do(() => Application.Current.MainPage.Navigation.PushAsync(new PutawayPage("R01-2"), false));
            AppHost.WaitFor("[PutawayPage]");

            AppHost.Read("F80100000010000000000001", "F801000000100000000000FF");
            AppHost.WaitFor("F801000000100000000000FF");
            Screen.Tap("Query_Btn");
            AppHost.WaitFor("[PutawayPage]");
            Screen.Tap("Confirm_Btn");
            AppHost.Until(() => Dialogs.Open.Any(d => d.Message == "1 serials put away to R01-2"));
        }
    }
}
