/*
 * Shows a pending orders history report, with its bindings taken from the view model that the
 * application-wide locator holds. The constructor fills the user and script text boxes from that
 * view model's current selections. When no user is selected, it stores the application's root node
 * as the selection. Each AutoSuggestBox event handler casts the sender and passes it, with the
 * unchanged event args, to the matching view model method, so all suggestion and query handling
 * lives in the view model.
 */
namespace Backoffice_Mobile.Views.ReportsViews {
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class PendingOrdersHistoryPage : global::Xamarin.Forms.ContentView {
        
        public PendingOrdersHistoryPage() {
            // InitializeComponent has to run first, because UserBox and ScriptBox do not exist
            // until it has, and they are written to below.
            this.InitializeComponent();
            this.BindingContext = Backoffice_Mobile.Classes.ApplicationManager.viewModelLocator.PendingOrdersHistoryViewModel;
            if (Backoffice_Mobile.Classes.ApplicationManager.viewModelLocator.PendingOrdersHistoryViewModel.SelectedUser != null)
            {
                UserBox.Text = Backoffice_Mobile.Classes.ApplicationManager.viewModelLocator.PendingOrdersHistoryViewModel.SelectedUser.NodeText;
            }
            else
            {
                // The root node is written back into the view model as well as shown, so the view
                // model and the text box agree on the default user.
                Backoffice_Mobile.Classes.ApplicationManager.viewModelLocator.PendingOrdersHistoryViewModel.SelectedUser = Backoffice_Mobile.Classes.ApplicationManager.RootNode;
                // This is checked again because RootNode itself may be null, and in that case
                // UserBox keeps its XAML text.
                if (Backoffice_Mobile.Classes.ApplicationManager.viewModelLocator.PendingOrdersHistoryViewModel.SelectedUser != null)
                {
                    UserBox.Text = Backoffice_Mobile.Classes.ApplicationManager.viewModelLocator.PendingOrdersHistoryViewModel.SelectedUser.NodeText;
                }
            }
            // The script has no default, so with no selection ScriptBox keeps its XAML text.
            if (Backoffice_Mobile.Classes.ApplicationManager.viewModelLocator.PendingOrdersHistoryViewModel.SelectedScript != null)
            {
                ScriptBox.Text = Backoffice_Mobile.Classes.ApplicationManager.viewModelLocator.PendingOrdersHistoryViewModel.SelectedScript.CustomName;
            }                                    
        }

        /// <summary>
        /// The cast throws InvalidCastException if this handler is wired to any control other than
        /// an AutoSuggestBox.
        /// </summary>
        private void AutoSuggestBox_TextChanged(object sender, dotMorten.Xamarin.Forms.AutoSuggestBoxTextChangedEventArgs e)
        {
            Backoffice_Mobile.Classes.ApplicationManager.viewModelLocator.PendingOrdersHistoryViewModel.AutoSuggestBox_TextChanged((dotMorten.Xamarin.Forms.AutoSuggestBox)sender, e);
        }

        private void AutoSuggestBox_SuggestionChosen(object sender, dotMorten.Xamarin.Forms.AutoSuggestBoxSuggestionChosenEventArgs e)
        {
            Backoffice_Mobile.Classes.ApplicationManager.viewModelLocator.PendingOrdersHistoryViewModel.AutoSuggestBox_SuggestionChosen((dotMorten.Xamarin.Forms.AutoSuggestBox)sender, e);
        }

        private void AutoSuggestBox_QuerySubmitted(object sender, dotMorten.Xamarin.Forms.AutoSuggestBoxQuerySubmittedEventArgs e)
        {
            Backoffice_Mobile.Classes.ApplicationManager.viewModelLocator.PendingOrdersHistoryViewModel.AutoSuggestBox_QuerySubmitted((dotMorten.Xamarin.Forms.AutoSuggestBox)sender, e);
        }

        /// <summary>
        /// The script handlers follow the same pattern as the user handlers but call separate view
        /// model methods, so the two boxes are never routed to each other's logic.
        /// </summary>
        private void ScriptAutoSuggestBox_TextChanged(object sender, dotMorten.Xamarin.Forms.AutoSuggestBoxTextChangedEventArgs e)
        {
            Backoffice_Mobile.Classes.ApplicationManager.viewModelLocator.PendingOrdersHistoryViewModel.ScriptAutoSuggestBox_TextChanged((dotMorten.Xamarin.Forms.AutoSuggestBox)sender, e);
        }

        private void ScriptAutoSuggestBox_SuggestionChosen(object sender, dotMorten.Xamarin.Forms.AutoSuggestBoxSuggestionChosenEventArgs e)
        {
            Backoffice_Mobile.Classes.ApplicationManager.viewModelLocator.PendingOrdersHistoryViewModel.ScriptAutoSuggestBox_SuggestionChosen((dotMorten.Xamarin.Forms.AutoSuggestBox)sender, e);
        }

        private void ScriptAutoSuggestBox_QuerySubmitted(object sender, dotMorten.Xamarin.Forms.AutoSuggestBoxQuerySubmittedEventArgs e)
        {
            Backoffice_Mobile.Classes.ApplicationManager.viewModelLocator.PendingOrdersHistoryViewModel.ScriptAutoSuggestBox_QuerySubmitted((dotMorten.Xamarin.Forms.AutoSuggestBox)sender, e);
        }
    }
}
