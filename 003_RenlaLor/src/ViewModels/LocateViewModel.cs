/*
 * Drives a tag-locate screen on an RFID reader. The handheld trigger asks the reader model to
 * locate the Target tag. Each tag read that carries location info writes its relative distance
 * into ScanningProgress. That single value feeds the bound RelativeDistance and DistanceBox
 * properties. Inventory start and stop share the _IsStarted flag, so repeated start requests reach
 * the reader only once.
 */
using Com.Zebra.Rfid.Api3;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace RenlaLor.ViewModels
{
    public class LocateViewModel : TC20BaseViewModel
    {
        bool _IsStarted;
        string _target;
        double _scanningProgress;
        /// <summary>
        /// Serializes TagReadEvent calls so that only one batch of reads at a time writes
        /// ScanningProgress.
        /// </summary>
        object _tagreadlock = new object();

        public LocateViewModel(string target)
        {
            Target = target;
            // Starts the distance bar empty until the first located read arrives.
            ScanningProgress = 0;
        }

        /// <summary>
        /// Locates the tag the pattern names; the details describe its item.
        /// </summary>
        public LocateViewModel(string tagPattern, string itemDetails) : this(tagPattern)
        {
            ItemDetails = itemDetails;
        }

        public string ItemDetails { get; }

        /// <summary>The tag to locate, as the locate screen names it.</summary>
        public string TagPattern
        {
            get { return Target; }
            set { Target = value; }
        }

        public double RelativeDistance => ScanningProgress;

        /// <summary>The bar that shows the distance, in proportional layout bounds.</summary>
        public Rectangle DistanceBox => new Rectangle(0, 0, ScanningProgress / 100, 1);

        public override void TagReadEvent(TagData[] aryTags)
        {
            lock (_tagreadlock)
            {
                // Tags without LocationInfo are skipped, and an empty batch changes nothing. When
                // several tags in one batch have location info, the last one's distance is the one
                // kept.
                for (int i = 0; i < aryTags.Length; i++)
                {
                    if (aryTags[i].LocationInfo != null)
                    {
                        short len = aryTags[i].LocationInfo.RelativeDistance;
                        ScanningProgress = len;
                    }   
                } 
            }
        }


        /// <summary>
        /// Synchronized locks on the instance, so stop and start never run at the same time and
        /// _IsStarted stays consistent with the calls made.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void StopInventory()
        {
            rfidModel.StopInventory();
            _IsStarted = false;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void PerformInventory()
        {
            // A second start while already started returns without calling the reader model again.
            if (_IsStarted)
            {
                return;
            }

            rfidModel.PerformInventory();
            _IsStarted = true;
        }

        public override void HHTriggerEvent(bool pressed)
        {
            // With a null or empty Target the trigger is ignored. Otherwise both press and release
            // are passed to Locate.
            if (!string.IsNullOrEmpty(Target))
            {
                rfidModel.Locate(pressed, Target, null);
            }
        }

        public override void ReaderConnectionEvent(bool connection)
        {
            // The base handling runs first. Power and beep are configured only on connect, not on
            // disconnect.
            base.ReaderConnectionEvent(connection);
            if (connection)
            {
                rfidModel.ConfigureReaderPower();
                rfidModel.SetBeep();
            }
        }

        public string Target
        {
            get { return _target; }
            set
            {
                _target = value;
                OnPropertyChanged("Target");
            }
        }

        public double ScanningProgress
        {
            get { return _scanningProgress; }
            set
            {
                // There is no equality check, so every assignment raises all three notices.
                // RelativeDistance and DistanceBox are derived from this value, so bound views
                // need their names raised too in order to refresh.
                _scanningProgress = value;
                OnPropertyChanged("ScanningProgress");
                OnPropertyChanged("RelativeDistance");
                OnPropertyChanged("DistanceBox");
            }
        }
    }
}
