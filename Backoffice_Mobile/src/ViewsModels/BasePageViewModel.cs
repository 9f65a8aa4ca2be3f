/*
 * Shared base for the page view models. It implements INotifyPropertyChanged through SetProperty,
 * tracks internet access in IsNotConnected using the static Xamarin.Essentials ConnectivityChanged
 * event, and carries the page Title.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Essentials;

namespace Backoffice_Mobile.ViewsModels
{
    public class BasePageViewModel : INotifyPropertyChanged
    {
        private bool _IsNotConnected;
        private bool isBusy;


        public bool IsNotConnected
        {
            get
            {
                return _IsNotConnected;
            }

            set
            {
                // IsNotConnected and IsBusy have no inequality guard, so every assignment raises
                // PropertyChanged even when the value is unchanged.
                SetProperty(ref _IsNotConnected, value);
            }
        }
        public bool IsBusy
        {
            get
            {
                return isBusy;
            }

            set
            {
                SetProperty(ref isBusy, value);
            }
        }


        /// <summary>
        /// Always returns an empty string and never raises PropertyChanged.
        /// </summary>
        public string Dummy
        {
            get
            {
                return string.Empty;
            }
        }
        public readonly object LockObj = new object();
        protected bool CanExecuteCommands { get; set; } = true;
        private string title = string.Empty;


        public BasePageViewModel()
        {
            // The lambda captures only this weak reference and its own delegate, never this, so
            // the static event by itself cannot keep the view model alive. After the target is
            // collected, the next connectivity change removes the handler.
            var weakSelf = new System.WeakReference<BasePageViewModel>(this);
            // Declared null first so that the lambda can refer to its own delegate when it removes
            // itself.
            System.EventHandler<ConnectivityChangedEventArgs> handler = null;
            handler = (sender, e) =>
            {
                if (weakSelf.TryGetTarget(out var self))
                    self.Connectivity_ConnectivityChanged(sender, e);
                else
                    Connectivity.ConnectivityChanged -= handler;
            };
            connectivityHandler = handler;
            Connectivity.ConnectivityChanged += connectivityHandler;
            // Only full Internet access counts as connected. For example,
            // NetworkAccess.ConstrainedInternet or NetworkAccess.Local sets IsNotConnected to
            // true.
            IsNotConnected = !(Connectivity.NetworkAccess == NetworkAccess.Internet);
        }
        /// <summary>
        /// The static ConnectivityChanged event holds only a weak reference to this instance,
        /// so the finalizer can run and remove the handler.
        /// </summary>
        ~BasePageViewModel()
        {
            Connectivity.ConnectivityChanged -= connectivityHandler;
        }

        private readonly System.EventHandler<ConnectivityChangedEventArgs> connectivityHandler;

        private void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            IsNotConnected = !(e.NetworkAccess == NetworkAccess.Internet);
        }


        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }


        /// <summary>
        /// Always assigns, runs onChanged, raises PropertyChanged and returns true, with no
        /// equality check. Subclasses add their own guards when they want to skip unchanged values.
        /// CallerMemberName fills propertyName with the name of the calling property.
        /// </summary>
        protected bool SetProperty<T>(ref T property, T value, [CallerMemberName] string propertyName = "", System.Action onChanged = null)
        {
            property = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }


        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
