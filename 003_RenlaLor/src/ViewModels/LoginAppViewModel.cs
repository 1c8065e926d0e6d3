/*
 * Holds one bindable busy flag and raises PropertyChanged with the property name each time it is
 * set, even when the value is unchanged.
 */
using System.ComponentModel;

namespace RenlaLor.ViewModels
{
    public class LoginAppViewModel : INotifyPropertyChanged
    {
        private bool isBusy;
        public LoginAppViewModel()
        {
            IsBusy = false;
        }
        public bool IsBusy
        {
            set
            {
                isBusy = value;
                OnPropertyChanged("IsBusy");
            }
            get
            {
                return isBusy;
            }
        }
        public System.Windows.Input.ICommand OpenWebCommand { get; }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // No handler can be attached yet when the constructor sets IsBusy, so this check is
            // what keeps that first assignment from throwing.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
