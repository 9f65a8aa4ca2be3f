/*
 * Filter screen for transaction history that binds to the transactions history view model from
 * ApplicationManager's locator and fills three autosuggest boxes (user, script, created-by) from
 * that view model's current selections. The view model also supplies the default user. Each
 * suggestion event from the boxes is passed on to the handler of the same name on that view model,
 * which does the work.
 */
using Backoffice_Mobile.Classes;
using dotMorten.Xamarin.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views.ReportsViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransactionsHistoryPage : ContentView
    {
        public TransactionsHistoryPage()
        {
            // Must run first: it creates UserBox, ScriptBox and CreatedByBox, which the steps
            // below write to.
            InitializeComponent();

            // XAML bindings resolve against this view model, the same object every handler below
            // passes its events to.
            BindingContext = ApplicationManager.viewModelLocator.TransactionsHistoryViewModel;

            // A user already chosen on the view model is shown by its NodeText.
            if (ApplicationManager.viewModelLocator.TransactionsHistoryViewModel.SelectedUser != null)
            {                
                UserBox.Text = ApplicationManager.viewModelLocator.TransactionsHistoryViewModel.SelectedUser.NodeText;              
            }
            else
            {
                // With no user chosen, the filter defaults to ApplicationManager.RootNode, and
                // that default is written back into the view model as well as shown.
                ApplicationManager.viewModelLocator.TransactionsHistoryViewModel.SelectedUser = ApplicationManager.RootNode;

                // Checked again because RootNode itself may be null; the user box then keeps its
                // XAML text.
                if (ApplicationManager.viewModelLocator.TransactionsHistoryViewModel.SelectedUser != null)
                {
                    UserBox.Text = ApplicationManager.viewModelLocator.TransactionsHistoryViewModel.SelectedUser.NodeText;
                }
            }

            // Script and created-by boxes are filled only when a selection exists, showing
            // CustomName and UserName respectively.
            if (ApplicationManager.viewModelLocator.TransactionsHistoryViewModel.SelectedScript != null)
            {
                ScriptBox.Text = ApplicationManager.viewModelLocator.TransactionsHistoryViewModel.SelectedScript.CustomName;
            }

            if (ApplicationManager.viewModelLocator.TransactionsHistoryViewModel.SelectedCreatedByUser != null)
            {
                CreatedByBox.Text = ApplicationManager.viewModelLocator.TransactionsHistoryViewModel.SelectedCreatedByUser.UserName;
            }
        }

        #region Events

        /// <summary>
        /// Each handler casts sender to AutoSuggestBox, so it must only be attached to
        /// AutoSuggestBox controls, or the cast throws InvalidCastException. These three serve the
        /// user box.
        /// </summary>
        private void AutoSuggestBox_TextChanged(object sender, AutoSuggestBoxTextChangedEventArgs e)
        {
            ApplicationManager.viewModelLocator.TransactionsHistoryViewModel.AutoSuggestBox_TextChanged((AutoSuggestBox)sender, e);
        }
        private void AutoSuggestBox_SuggestionChosen(object sender, AutoSuggestBoxSuggestionChosenEventArgs e)
        {
            ApplicationManager.viewModelLocator.TransactionsHistoryViewModel.AutoSuggestBox_SuggestionChosen((AutoSuggestBox)sender, e);
        }
        private void AutoSuggestBox_QuerySubmitted(object sender, AutoSuggestBoxQuerySubmittedEventArgs e)
        {
            ApplicationManager.viewModelLocator.TransactionsHistoryViewModel.AutoSuggestBox_QuerySubmitted((AutoSuggestBox)sender, e);
        }

        /// <summary>
        /// Script box events go to the view model's script handlers.
        /// </summary>
        private void ScriptAutoSuggestBox_TextChanged(object sender, AutoSuggestBoxTextChangedEventArgs e)
        {
            ApplicationManager.viewModelLocator.TransactionsHistoryViewModel.ScriptAutoSuggestBox_TextChanged((AutoSuggestBox)sender, e);
        }

        private void ScriptAutoSuggestBox_SuggestionChosen(object sender, AutoSuggestBoxSuggestionChosenEventArgs e)
        {
            ApplicationManager.viewModelLocator.TransactionsHistoryViewModel.ScriptAutoSuggestBox_SuggestionChosen((AutoSuggestBox)sender, e);
        }

        private void ScriptAutoSuggestBox_QuerySubmitted(object sender, AutoSuggestBoxQuerySubmittedEventArgs e)
        {
            ApplicationManager.viewModelLocator.TransactionsHistoryViewModel.ScriptAutoSuggestBox_QuerySubmitted((AutoSuggestBox)sender, e);
        }

        /// <summary>
        /// Created-by box events go to the view model's created-by handlers.
        /// </summary>
        private void CreatedByAutoSuggestBox_TextChanged(object sender, AutoSuggestBoxTextChangedEventArgs e)
        {
            ApplicationManager.viewModelLocator.TransactionsHistoryViewModel.CreatedByAutoSuggestBox_TextChanged((AutoSuggestBox)sender, e);
        }

        private void CreatedByAutoSuggestBox_SuggestionChosen(object sender, AutoSuggestBoxSuggestionChosenEventArgs e)
        {
            ApplicationManager.viewModelLocator.TransactionsHistoryViewModel.CreatedByAutoSuggestBox_SuggestionChosen((AutoSuggestBox)sender, e);
        }

        private void CreatedByAutoSuggestBox_QuerySubmitted(object sender, AutoSuggestBoxQuerySubmittedEventArgs e)
        {
            ApplicationManager.viewModelLocator.TransactionsHistoryViewModel.CreatedByAutoSuggestBox_QuerySubmitted((AutoSuggestBox)sender, e);
        }

        #endregion
    }
}
