using Backoffice_Mobile.Classes;
using Xamarin.Forms;

namespace Backoffice_Mobile
{
    public partial class App : Application
    {
        /// <summary>
        /// The colour themes IAppTheme switches between.
        /// </summary>
        public enum Theme
        {
            Dark = 1,
            Light = 2
        }

        /// <summary>
        /// The login page's form, handed on by the page so it can be fitted to the screen.
        /// </summary>
        public static StackLayout SignInStackLayout { get; internal set; }

        /// <summary>
        /// The screen's size in device-independent units, set by the platform head.
        /// </summary>
        public static Size ScreenMetrics { get; set; }

        public App()
        {
            InitializeComponent();
            ApplicationManager.viewModelLocator = new ViewModelLocator();
        }

        /// <summary>
        /// The login view model reads the selected broker when it is made, so the brokers are
        /// loaded and the default one selected before the shell shows the login page.
        /// </summary>
        protected override async void OnStart()
        {
            await ApplicationManager.LoadBrokers();
            ApplicationManager.InitializeSelectedBroker("");
            var shell = new AppShell();
            await shell.GoToAsync("//LoginPage");
            MainPage = shell;
        }
    }
}
