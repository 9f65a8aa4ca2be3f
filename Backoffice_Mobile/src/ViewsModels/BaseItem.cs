/*
 * Base class for the item classes, giving them PropertyChanged notification through SetProperty
 * and OnPropertyChanged.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Backoffice_Mobile.ViewsModels
{
    public class BaseItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Assigns without comparing, runs onChanged, raises PropertyChanged and always returns
        /// true, so callers must check for equality themselves.
        /// </summary>
        protected bool SetProperty<T>(ref T property, T value, [CallerMemberName] string propertyName = "", System.Action onChanged = null)
        {
            property = value;
            if (null != onChanged) onChanged();

            OnPropertyChanged(propertyName);
            return true;
        }

        public string Dummy
        {
            get { return string.Empty; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // Copying the delegate first keeps the call valid even if a handler unsubscribes
            // between the null check and the invocation.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
