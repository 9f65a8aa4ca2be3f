/*
 * Shows the history view bound to the locator's history view model, preselects a user (falling
 * back to the root node when none is set) and puts its text in the suggestion box, then passes the
 * box's three events on to that view model.
 */
using Backoffice_Mobile.Classes;
using dotMorten.Xamarin.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views.ReportsViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OpenRoboHistoryPage : ContentView
    {
        public OpenRoboHistoryPage()
        {
            InitializeComponent();

            BindingContext = ApplicationManager.viewModelLocator.OpenRoboHistoryViewModel;
            if (ApplicationManager.viewModelLocator.OpenRoboHistoryViewModel.SelectedUser != null)
            {
                UserBox.Text = ApplicationManager.viewModelLocator.OpenRoboHistoryViewModel.SelectedUser.NodeText;
            }
            else
            {
                // With no user chosen yet, the root node becomes the default selection; it is
                // checked again because RootNode may itself be null, in which case the box keeps
                // its initial text.
                ApplicationManager.viewModelLocator.OpenRoboHistoryViewModel.SelectedUser = ApplicationManager.RootNode;
                if (ApplicationManager.viewModelLocator.OpenRoboHistoryViewModel.SelectedUser != null)
                {
                    UserBox.Text = ApplicationManager.viewModelLocator.OpenRoboHistoryViewModel.SelectedUser.NodeText;
                }
            }
        }

        void AutoSuggestBox_TextChanged(object sender, AutoSuggestBoxTextChangedEventArgs e)
        {
            // The `as` cast yields null if the sender is not an AutoSuggestBox, and the view model
            // receives that null unchanged.
            ApplicationManager.viewModelLocator.OpenRoboHistoryViewModel.AutoSuggestBox_TextChanged(sender as AutoSuggestBox, e);
        }

        void AutoSuggestBox_SuggestionChosen(object sender, AutoSuggestBoxSuggestionChosenEventArgs e)
        {
            ApplicationManager.viewModelLocator.OpenRoboHistoryViewModel.AutoSuggestBox_SuggestionChosen(sender as AutoSuggestBox, e);
        }

        void AutoSuggestBox_QuerySubmitted(object sender, AutoSuggestBoxQuerySubmittedEventArgs e)
        {
            ApplicationManager.viewModelLocator.OpenRoboHistoryViewModel.AutoSuggestBox_QuerySubmitted(sender as AutoSuggestBox, e);
        }
    }
}
