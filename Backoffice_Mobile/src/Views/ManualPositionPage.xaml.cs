/*
 * Code-behind for a page that picks a user and a script through two auto-suggest boxes. The
 * constructor binds the page to the view model held by ApplicationManager.viewModelLocator and
 * refills the text of both boxes from any selection already made. Each box event is handed to the
 * view model method of the same name, so all search and selection logic lives there.
 */
using dotMorten.Xamarin.Forms;
using Backoffice_Mobile.Classes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ManualPositionPage : ContentPage
    {
        public ManualPositionPage()
        {
            InitializeComponent();
            // Set after InitializeComponent so the XAML bindings resolve against this view model.
            BindingContext = ApplicationManager.viewModelLocator.ManualPositionViewModel;
            // With a user already selected, UserName is reset to its NodeText so the box shows
            // that selection; with none, UserName keeps its current value.
            if (ApplicationManager.viewModelLocator.ManualPositionViewModel.SelectedUser != null)
            {
                ApplicationManager.viewModelLocator.ManualPositionViewModel.UserName = ApplicationManager.viewModelLocator.ManualPositionViewModel.SelectedUser.NodeText;
            }
            // Same refill for the script box, using the selected script's Name.
            if (ApplicationManager.viewModelLocator.ManualPositionViewModel.SelectedScript != null)
            {
                ApplicationManager.viewModelLocator.ManualPositionViewModel.ScriptName = ApplicationManager.viewModelLocator.ManualPositionViewModel.SelectedScript.Name;
            }
        }        private void AutoSuggestBox_TextChanged(object sender, AutoSuggestBoxTextChangedEventArgs e)
        {
            // Casting sender to AutoSuggestBox requires this handler to be wired only to that
            // control type; any other sender throws InvalidCastException.
            ApplicationManager.viewModelLocator.ManualPositionViewModel.AutoSuggestBox_TextChanged((AutoSuggestBox)sender, e);
        }
        private void AutoSuggestBox_SuggestionChosen(object sender, AutoSuggestBoxSuggestionChosenEventArgs e)
        {
            ApplicationManager.viewModelLocator.ManualPositionViewModel.AutoSuggestBox_SuggestionChosen((AutoSuggestBox)sender, e);
        }
        private void AutoSuggestBox_QuerySubmitted(object sender, AutoSuggestBoxQuerySubmittedEventArgs e)
        {
            ApplicationManager.viewModelLocator.ManualPositionViewModel.AutoSuggestBox_QuerySubmitted((AutoSuggestBox)sender, e);
        }
        /// <summary>
        /// The three Script handlers serve the second box, so its events reach separate view model
        /// methods from the user box.
        /// </summary>
        private void ScriptAutoSuggestBox_TextChanged(object sender, AutoSuggestBoxTextChangedEventArgs e)
        {
            ApplicationManager.viewModelLocator.ManualPositionViewModel.ScriptAutoSuggestBox_TextChanged((AutoSuggestBox)sender, e);
        }
        private void ScriptAutoSuggestBox_SuggestionChosen(object sender, AutoSuggestBoxSuggestionChosenEventArgs e)
        {
            ApplicationManager.viewModelLocator.ManualPositionViewModel.ScriptAutoSuggestBox_SuggestionChosen((AutoSuggestBox)sender, e);
        }
        private void ScriptAutoSuggestBox_QuerySubmitted(object sender, AutoSuggestBoxQuerySubmittedEventArgs e)
        {
            ApplicationManager.viewModelLocator.ManualPositionViewModel.ScriptAutoSuggestBox_QuerySubmitted((AutoSuggestBox)sender, e);
        }

        /// <summary>
        /// The script preselected, as the "MWScriptId" query of the route names it; kept by the view model.
        /// </summary>
        public long MWScriptId
        {
            // The page stores nothing itself; each read and write goes straight to the view model
            // property.
            get => ApplicationManager.viewModelLocator.ManualPositionViewModel.MWScriptId;
            set => ApplicationManager.viewModelLocator.ManualPositionViewModel.MWScriptId = value;
        }
    }
}
