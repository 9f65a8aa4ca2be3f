/*
 * Builds the page's controls from its compiled XAML, then binds them to the AboutViewModel held by
 * ApplicationManager's view model locator.
 */
using Backoffice_Mobile.Classes;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutPage : ContentPage
    {
        public AboutPage()
        {
            InitializeComponent();

            BindingContext = ApplicationManager.viewModelLocator.AboutViewModel;
        }
    }
}
