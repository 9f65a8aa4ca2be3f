/*
 * Shows a login-history report view bound to the login-history view model held by the
 * application's locator, and passes its autocomplete box events straight to that view model. On
 * construction it fills the box with the selected user's text, choosing the application's root
 * node first when no user is selected.
 */
using Backoffice_Mobile.Classes;
using dotMorten.Xamarin.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views.ReportsViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginHistoryPage : ContentView
    {
        public LoginHistoryPage()
        {
            InitializeComponent();



            // The view model comes from the shared locator, so a selection made earlier is still
            // there when this view is created again.
            BindingContext = ApplicationManager.viewModelLocator.LoginHistoryViewModel;

            if (ApplicationManager.viewModelLocator.LoginHistoryViewModel.SelectedUser != null)
            {
                UserBox.Text = ApplicationManager.viewModelLocator.LoginHistoryViewModel.SelectedUser.NodeText;
            }
            else
            {
                // The root node may itself be null, so it is checked again before it is used.
                ApplicationManager.viewModelLocator.LoginHistoryViewModel.SelectedUser = ApplicationManager.RootNode;
                if (ApplicationManager.viewModelLocator.LoginHistoryViewModel.SelectedUser != null)
                {
                    UserBox.Text = ApplicationManager.viewModelLocator.LoginHistoryViewModel.SelectedUser.NodeText;
                }
            }
        }

       

        private void AutoSuggestBox_TextChanged(object sender, AutoSuggestBoxTextChangedEventArgs e)
        {
            // The event arguments are passed through unchanged.
            ApplicationManager.viewModelLocator.LoginHistoryViewModel.AutoSuggestBox_TextChanged(sender as AutoSuggestBox, e);
        }

        private void AutoSuggestBox_SuggestionChosen(object sender, AutoSuggestBoxSuggestionChosenEventArgs e)
        {
            ApplicationManager.viewModelLocator.LoginHistoryViewModel.AutoSuggestBox_SuggestionChosen(sender as AutoSuggestBox, e);
            
        }

        private void AutoSuggestBox_QuerySubmitted(object sender, AutoSuggestBoxQuerySubmittedEventArgs e)
        {
            ApplicationManager.viewModelLocator.LoginHistoryViewModel.AutoSuggestBox_QuerySubmitted(sender as AutoSuggestBox, e);
        }
    }
}
