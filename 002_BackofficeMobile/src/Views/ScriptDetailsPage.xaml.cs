using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScriptDetailsPage : ContentPage
{
        public ScriptDetailsPage()
        {
            // Must run first so the compiled XAML layout exists before the binding context
            // applies.
            InitializeComponent();
            // Binds to the shared view model instance, so every page instance shows the same
            // script state.
            BindingContext = Classes.ApplicationManager.viewModelLocator.ScriptDetailsViewModel;
        }
    }
}
