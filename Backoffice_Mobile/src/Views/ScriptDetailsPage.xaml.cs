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

        /// <summary>
        /// The script shown, as the "MWScriptId" query of the route names it; kept by the view model.
        /// </summary>
        public long MWScriptId
        {
            get => Classes.ApplicationManager.viewModelLocator.ScriptDetailsViewModel.MWScriptId;
            set => Classes.ApplicationManager.viewModelLocator.ScriptDetailsViewModel.MWScriptId = value;
        }
    }
}
