/*
 * Binds the settings page to the shared settings view model and applies the app theme whenever the
 * theme switch changes.
 */
using Backoffice_Mobile.Classes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : ContentPage
    {
        public SettingsPage()
        {
            InitializeComponent();
            this.BindingContext = ApplicationManager.viewModelLocator.SettingsViewModel;
        }

        void Switch_Toggled(object sender, ToggledEventArgs e)
        {
            // Passes true while the switch is on.
            ApplicationManager.SetTheme(themeToggle.IsToggled);
        }
    }
}
