/*
 * Xamarin.Forms page that loads its compiled XAML, then binds its controls to a view model taken
 * from the application-wide locator.
 */
using Backoffice_Mobile.Classes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SpeceficPeriodPage : ContentPage
    {
        public SpeceficPeriodPage()
        {
            InitializeComponent();
            // Set after InitializeComponent, so XAML bindings resolve against this view model
            // rather than none.
            BindingContext = ApplicationManager.viewModelLocator.SpeceficPeriodViewModel;
        }
    }
}
