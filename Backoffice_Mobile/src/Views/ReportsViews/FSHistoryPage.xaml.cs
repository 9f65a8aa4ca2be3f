/*
 * Hosts a report view whose binding context is a view model taken from the application's locator,
 * and fills the user box from that view model's selected user. If no user is selected, the root
 * node is set as the selected user first. The auto-suggest event handlers forward each event to
 * the same view model, passing the sender cast to AutoSuggestBox.
 */
using Backoffice_Mobile.Classes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views.ReportsViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FSHistoryPage : ContentView
    {
        public FSHistoryPage()
        {
            // Must run before UserBox is read or written, because that control is created from the
            // XAML here.
            InitializeComponent();

            BindingContext = ApplicationManager.viewModelLocator.FSHistoryPageViewModel;
            if (ApplicationManager.viewModelLocator.FSHistoryPageViewModel.SelectedUser != null)
            {
                UserBox.Text = ApplicationManager.viewModelLocator.FSHistoryPageViewModel.SelectedUser.NodeText;
            }
            else
            {
                // The second null check covers RootNode itself being null; the box then keeps its
                // XAML text.
                ApplicationManager.viewModelLocator.FSHistoryPageViewModel.SelectedUser = ApplicationManager.RootNode;
                if (ApplicationManager.viewModelLocator.FSHistoryPageViewModel.SelectedUser != null)
                {
                    UserBox.Text = ApplicationManager.viewModelLocator.FSHistoryPageViewModel.SelectedUser.NodeText;
                }

            }
        }
        /// <summary>
        /// Each handler casts sender directly, so wiring one to a non-AutoSuggestBox control throws
        /// InvalidCastException.
        /// </summary>
        private void AutoSuggestBox_TextChanged(object sender, dotMorten.Xamarin.Forms.AutoSuggestBoxTextChangedEventArgs e)
        {
            ApplicationManager.viewModelLocator.FSHistoryPageViewModel.AutoSuggestBox_TextChanged((dotMorten.Xamarin.Forms.AutoSuggestBox)sender, e);
        }
        private void AutoSuggestBox_SuggestionChosen(object sender, dotMorten.Xamarin.Forms.AutoSuggestBoxSuggestionChosenEventArgs e)
        {
            ApplicationManager.viewModelLocator.FSHistoryPageViewModel.AutoSuggestBox_SuggestionChosen((dotMorten.Xamarin.Forms.AutoSuggestBox)sender, e);
        }

        private void AutoSuggestBox_QuerySubmitted(object sender, dotMorten.Xamarin.Forms.AutoSuggestBoxQuerySubmittedEventArgs e)
        {
            ApplicationManager.viewModelLocator.FSHistoryPageViewModel.AutoSuggestBox_QuerySubmitted((dotMorten.Xamarin.Forms.AutoSuggestBox)sender, e);
        }
    }
}
