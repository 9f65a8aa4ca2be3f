/*
 * Code-behind for a page whose binding context is a view model shared through the application's
 * locator, so page instances see the same state. When a user is already selected, the page copies
 * that user's node text into the user name. It forwards the auto-suggest box events to same-named
 * view model handlers.
 */
using Backoffice_Mobile.Classes;
using dotMorten.Xamarin.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MoneyTransactionsPage : ContentPage
    {
        public MoneyTransactionsPage()
        {
            InitializeComponent();

            BindingContext = ApplicationManager.viewModelLocator.MoneyTransactionsViewModel;
            // SelectedUser can be null when nothing has been chosen yet, and reading NodeText then
            // would throw.
            if(ApplicationManager.viewModelLocator.MoneyTransactionsViewModel.SelectedUser != null)
            {
                ApplicationManager.viewModelLocator.MoneyTransactionsViewModel.UserName = ApplicationManager.viewModelLocator.MoneyTransactionsViewModel.SelectedUser.NodeText;
            }
           
        }

        void AutoSuggestBox_TextChanged(object sender, AutoSuggestBoxTextChangedEventArgs e)
        {
          
            // The cast throws if this handler is wired to anything other than an AutoSuggestBox.
            ApplicationManager.viewModelLocator.MoneyTransactionsViewModel.AutoSuggestBox_TextChanged((AutoSuggestBox)sender, e);
        }

        void AutoSuggestBox_SuggestionChosen(object sender, AutoSuggestBoxSuggestionChosenEventArgs e)
        {
         
            ApplicationManager.viewModelLocator.MoneyTransactionsViewModel.AutoSuggestBox_SuggestionChosen((AutoSuggestBox)sender, e);
        }

        void AutoSuggestBox_QuerySubmitted(object sender, AutoSuggestBoxQuerySubmittedEventArgs e)
        {
            ApplicationManager.viewModelLocator.MoneyTransactionsViewModel.AutoSuggestBox_QuerySubmitted((AutoSuggestBox)sender, e);
        }
    }
}
