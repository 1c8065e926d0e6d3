namespace RenlaLor.ViewModels
{
    /// <summary>
    /// Binding context of the printer list; the page fills the list itself from Bluetooth discovery.
    /// </summary>
    public class PrinterListViewModel
    {
    }
}
