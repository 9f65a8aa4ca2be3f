/*
 * Sets up a view bound to the close-history view model from the application's locator, and fills
 * the user box from that model's selected user, falling back to the root node when none is
 * selected. The three suggestion-box handlers cast the sender and pass each event to the view
 * model's method of the same name, so search and selection logic lives there.
 */
using Backoffice_Mobile.Classes;
using dotMorten.Xamarin.Forms;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views.ReportsViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CloseRoboHistoryPage : ContentView
    {  
        public CloseRoboHistoryPage()
        {
            InitializeComponent();

            BindingContext = ApplicationManager.viewModelLocator.CloseRoboHistoryViewModel;
            if(ApplicationManager.viewModelLocator.CloseRoboHistoryViewModel.SelectedUser != null)
                UserBox.Text = ApplicationManager.viewModelLocator.CloseRoboHistoryViewModel.SelectedUser.NodeText;
            else
            {
                // The root node becomes the default selection, and the second null check leaves
                // the box text unchanged if the root node is also null.
                ApplicationManager.viewModelLocator.CloseRoboHistoryViewModel.SelectedUser = ApplicationManager.RootNode;
                if (ApplicationManager.viewModelLocator.CloseRoboHistoryViewModel.SelectedUser != null)
                    UserBox.Text = ApplicationManager.viewModelLocator.CloseRoboHistoryViewModel.SelectedUser.NodeText;
            }
        }
      
        private void AutoSuggestBox_TextChanged(object sender, AutoSuggestBoxTextChangedEventArgs e)
        {
            // The cast throws InvalidCastException if this handler is attached to anything other
            // than an AutoSuggestBox.
            ApplicationManager.viewModelLocator.CloseRoboHistoryViewModel.AutoSuggestBox_TextChanged((AutoSuggestBox)sender, e);
        }

        private void AutoSuggestBox_SuggestionChosen(object sender, AutoSuggestBoxSuggestionChosenEventArgs e)
        {
            ApplicationManager.viewModelLocator.CloseRoboHistoryViewModel.AutoSuggestBox_SuggestionChosen((AutoSuggestBox)sender, e);
        }

        private void AutoSuggestBox_QuerySubmitted(object sender, AutoSuggestBoxQuerySubmittedEventArgs e)
        {
            ApplicationManager.viewModelLocator.CloseRoboHistoryViewModel.AutoSuggestBox_QuerySubmitted((AutoSuggestBox)sender, e);
        }
    }
}
