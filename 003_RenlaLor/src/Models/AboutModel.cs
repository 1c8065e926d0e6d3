using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;

namespace RenlaLor.Models
{
    /// <summary>
    /// Function tile with pending transaction information
    /// </summary>
    public class AboutModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Field to check if the transaction is pending
        /// </summary>
        bool _isPending;
        
        /// <summary>
        /// Field to check Pending count
        /// </summary>
        int _pendingCount;

        /// <summary>
        /// Field to check if the pending count exceeds 99
        /// </summary>
        bool _countExceed99;

        /// <summary>
        /// Gets or sets the function name
        /// </summary>
        public string FunctionName { get; set; }

        /// <summary>
        /// Gets or sets the function logo
        /// </summary>
        public string FunctionLogo { get; set; }

        /// <summary>
        /// Gets or sets the pending flag
        /// </summary>
        public bool IsPending 
        { 
            get => _isPending; 
            set 
            { 
                // Raises PropertyChanged on every set, even when the value is unchanged, so bound
                // views refresh each time.
                _isPending = value;

                //Notify Binding
                OnPropertyChanged("IsPending");
            }
        }

        /// <summary>
        /// Gets or sets the pending count
        /// </summary>
        public int PendingCount
        {
            get => _pendingCount;
            set
            {
                // The name is passed as a literal and overrides CallerMemberName, so renaming the
                // property without changing this string stops binding updates.
                _pendingCount = value;

                //Notify Binding
                OnPropertyChanged("PendingCount");
            }
        }  

        /// <summary>
        /// Gets or sets the pending exceeds 99
        /// </summary>
        public bool CountExceed99
        {
            get => _countExceed99;
            set
            {
                // Set independently of PendingCount. Nothing here derives it, so whoever updates
                // the count must also update this flag.
                _countExceed99 = value;

                //Notify Binding
                OnPropertyChanged("CountExceed99");
            }
        }

        /// <summary>
        /// Gets or sets the tapped command
        /// </summary>
        public ICommand TappedCommand { get; set; }

        /// <summary>
        /// Occurs when a property value changes
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Creates the property changed event
        /// </summary>
        /// <param name="propertyName">passes the property name (property that is changing)</param>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Does nothing when there are no subscribers. Handlers run synchronously on the thread
            // that called the setter.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
