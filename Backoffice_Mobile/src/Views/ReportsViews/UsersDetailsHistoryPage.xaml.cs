/*
 * Xamarin.Forms view that binds to the users-details view model held by ApplicationManager's view
 * model locator and shows the selected user's NodeText in UserBox. Its three AutoSuggestBox
 * handlers pass each event straight to that view model, so the search logic lives there.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using dotMorten.Xamarin.Forms;
using Backoffice_Mobile.Classes;

namespace Backoffice_Mobile.Views.ReportsViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UsersDetailsHistoryPage : ContentView
    {
        public UsersDetailsHistoryPage()
        {
            InitializeComponent();

            // The binding context is set after InitializeComponent, so bindings declared in the
            // markup resolve against this view model.
            BindingContext = ApplicationManager.viewModelLocator.UsersDetailsViewModel;

            if (ApplicationManager.viewModelLocator.UsersDetailsViewModel.SelectedUser != null)
            {
                UserBox.Text = ApplicationManager.viewModelLocator.UsersDetailsViewModel.SelectedUser.NodeText;
            }

            else
            {
                // With no selection, the root node is written into the view model itself, not only
                // into the box. The second null check covers RootNode also being null, in which
                // case UserBox keeps its markup text.
                ApplicationManager.viewModelLocator.UsersDetailsViewModel.SelectedUser = ApplicationManager.RootNode;
                if (ApplicationManager.viewModelLocator.UsersDetailsViewModel.SelectedUser != null)
                {
                    UserBox.Text = ApplicationManager.viewModelLocator.UsersDetailsViewModel.SelectedUser.NodeText;
                }
            }
        }

        private void AutoSuggestBox_TextChanged(object sender, AutoSuggestBoxTextChangedEventArgs e)
        {
            // The sender is cast to AutoSuggestBox; that cast throws if this handler is wired to
            // any other control type.
            ApplicationManager.viewModelLocator.UsersDetailsViewModel.AutoSuggestBox_TextChanged((AutoSuggestBox)sender, e);
        }

        private void AutoSuggestBox_SuggestionChosen(object sender, AutoSuggestBoxSuggestionChosenEventArgs e)
        {
            // A chosen suggestion is also handled entirely by the view model.
            ApplicationManager.viewModelLocator.UsersDetailsViewModel.AutoSuggestBox_SuggestionChosen((AutoSuggestBox)sender, e);
        }

        private void AutoSuggestBox_QuerySubmitted(object sender, AutoSuggestBoxQuerySubmittedEventArgs e)
        {
            ApplicationManager.viewModelLocator.UsersDetailsViewModel.AutoSuggestBox_QuerySubmitted((AutoSuggestBox)sender, e);
        }
    }
}
