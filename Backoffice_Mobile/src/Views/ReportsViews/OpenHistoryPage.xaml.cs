/*
 * A report view for open history that binds to a view model taken from the application's locator
 * and fills a user box and a script box from that model's current selections. When no user is
 * selected yet, the root node becomes the selection. Each suggestion-box event is passed unchanged
 * to the matching view model method, so the filtering and selection logic lives there.
 */
using Backoffice_Mobile.Classes;
using dotMorten.Xamarin.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views.ReportsViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OpenHistoryPage : ContentView
    {
        public OpenHistoryPage()
        {
            InitializeComponent();

            // The boxes below are filled from selections already stored on this view model.
            BindingContext = ApplicationManager.viewModelLocator.OpenHistoryViewModel;

            if (ApplicationManager.viewModelLocator.OpenHistoryViewModel.SelectedUser != null)
            {
                UserBox.Text = ApplicationManager.viewModelLocator.OpenHistoryViewModel.SelectedUser.NodeText;
            }
            else
            {
                // With no user chosen, the root node is stored as the default, so the model and
                // the box agree from the start.
                ApplicationManager.viewModelLocator.OpenHistoryViewModel.SelectedUser = ApplicationManager.RootNode;
                // The root node can itself be null, so the selection is checked again before its
                // text is read.
                if (ApplicationManager.viewModelLocator.OpenHistoryViewModel.SelectedUser != null)
                {
                    UserBox.Text = ApplicationManager.viewModelLocator.OpenHistoryViewModel.SelectedUser.NodeText;
                }
            }

            // When no script is selected, the script box keeps its default text.
            if (ApplicationManager.viewModelLocator.OpenHistoryViewModel.SelectedScript != null)
            {
                ScriptBox.Text = ApplicationManager.viewModelLocator.OpenHistoryViewModel.SelectedScript.CustomName;
            }
        }

        /// <summary>
        /// The cast throws InvalidCastException if this handler is attached to anything other than
        /// an AutoSuggestBox.
        /// </summary>
        private void AutoSuggestBox_TextChanged(object sender, AutoSuggestBoxTextChangedEventArgs e)
        {
            ApplicationManager.viewModelLocator.OpenHistoryViewModel.AutoSuggestBox_TextChanged((AutoSuggestBox)sender, e);
        }

        private void AutoSuggestBox_SuggestionChosen(object sender, AutoSuggestBoxSuggestionChosenEventArgs e)
        {
            ApplicationManager.viewModelLocator.OpenHistoryViewModel.AutoSuggestBox_SuggestionChosen((AutoSuggestBox)sender, e);
        }

        private void AutoSuggestBox_QuerySubmitted(object sender, AutoSuggestBoxQuerySubmittedEventArgs e)
        {
            ApplicationManager.viewModelLocator.OpenHistoryViewModel.AutoSuggestBox_QuerySubmitted((AutoSuggestBox)sender, e);
        }

        /// <summary>
        /// The script handlers follow the user handlers but call the model's script-specific
        /// methods.
        /// </summary>
        private void ScriptAutoSuggestBox_TextChanged(object sender, AutoSuggestBoxTextChangedEventArgs e)
        {
            ApplicationManager.viewModelLocator.OpenHistoryViewModel.ScriptAutoSuggestBox_TextChanged((AutoSuggestBox)sender, e);
        }

        private void ScriptAutoSuggestBox_SuggestionChosen(object sender, AutoSuggestBoxSuggestionChosenEventArgs e)
        {
            ApplicationManager.viewModelLocator.OpenHistoryViewModel.ScriptAutoSuggestBox_SuggestionChosen((AutoSuggestBox)sender, e);
        }

        private void ScriptAutoSuggestBox_QuerySubmitted(object sender, AutoSuggestBoxQuerySubmittedEventArgs e)
        {
            ApplicationManager.viewModelLocator.OpenHistoryViewModel.ScriptAutoSuggestBox_QuerySubmitted((AutoSuggestBox)sender, e);
        }
    }
}
