/*
 * Base class for bindable objects. SetProperty stores a new value and raises PropertyChanged only
 * when the value actually differs from the current one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace RenlaLor.Helpers
{
    public class ObservableObject : INotifyPropertyChanged
    {
        protected bool SetProperty<T>(
           ref T backingStore, T value,
           [CallerMemberName] string propertyName = "",
           Action onChanged = null)
        {
            // When the value is unchanged, nothing is stored, no callback runs and no event is
            // raised, and the method returns false.
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            // The callback runs after the value is stored and before listeners are notified.
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }
        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // Copies the handler to a local first, so that a subscriber removed between the null
            // check and the call cannot cause a null invocation.
            var changed = PropertyChanged;
            if (changed == null)
                return;

            changed.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
