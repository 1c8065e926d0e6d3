/*
 * Presents the five reader power settings as editable strings: the constructor copies each numeric
 * value from GlobalSettings once, and every setter only stores the text and raises
 * PropertyChanged. Nothing in this class parses the text or writes it back to GlobalSettings, and
 * FromPage is only stored for binding.
 */
using RenlaLor.Helpers;
using RenlaLor.Models;

namespace RenlaLor.ViewModels
{
    class ScanningPowerViewModel : TC20BaseViewModel
    {
        private string fromPage = string.Empty;
        private string receivingPwr = string.Empty;
        private string putawayPwr = string.Empty;
        private string pickingPwr = string.Empty;
        private string issuancePwr = string.Empty;
        private string stockCountPwr = string.Empty;

        /// <summary>
        /// The values are a snapshot, so later changes to GlobalSettings do not update an existing
        /// instance.
        /// </summary>
        public ScanningPowerViewModel()
        {
            ReceivingPwr = GlobalSettings.ReceivingPower.ToString();
            PutawayPwr = GlobalSettings.PutawayPower.ToString();
            PickingPwr = GlobalSettings.PickingPower.ToString();
            IssuancePwr = GlobalSettings.IssuancePower.ToString();
            StockCountPwr = GlobalSettings.StockCountPower.ToString();
        }

        public string FromPage
        {
            get { return fromPage; }
            set { fromPage = value; OnPropertyChanged("FromPage"); }
        }
        /// <summary>
        /// Any text is accepted here, including non-numeric input, since no conversion happens in
        /// this class.
        /// </summary>
        public string ReceivingPwr
        {
            get { return receivingPwr; }
            set { receivingPwr = value; OnPropertyChanged("ReceivingPwr"); }
        }
        public string PutawayPwr
        {
            get { return putawayPwr; }
            set { putawayPwr = value; OnPropertyChanged("PutawayPwr"); }
        }
        public string PickingPwr
        {
            get { return pickingPwr; }
            set { pickingPwr = value; OnPropertyChanged("PickingPwr"); }
        }
        public string IssuancePwr
        {
            get { return issuancePwr; }
            set { issuancePwr = value; OnPropertyChanged("IssuancePwr"); }
        }
        public string StockCountPwr
        {
            get { return stockCountPwr; }
            set { stockCountPwr = value; OnPropertyChanged("StockCountPwr"); }
        }
    }
}
