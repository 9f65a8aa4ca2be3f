/*
 * Loads the page's XAML, hides its navigation bar, and blanks the back-button title shown on pages
 * pushed above it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ManualPositionPage : ContentPage
    {
        #region Constructor
        public ManualPositionPage()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, string.Empty);
            NavigationPage.SetHasNavigationBar(this, false);
        }
        #endregion
    }
}
