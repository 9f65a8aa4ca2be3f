/*
 * Displays money transaction history by binding to the shared view model from ApplicationManager's
 * locator and passing the auto-suggest box's events to it. Construction fills UserBox with the
 * selected user's node text, selecting ApplicationManager.RootNode first when nothing is selected.
 */
using System;
using Backoffice_Mobile.Classes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views.ReportsViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MoneyTransactionsHistoryPage : ContentView
    {
        public MoneyTransactionsHistoryPage()
        {
            InitializeComponent();

            // Bindings come from the locator's instance, not a new view model, so a selection made
            // earlier carries into a newly built page.
            BindingContext = ApplicationManager.viewModelLocator.MoneyTransactionsHistoryViewModel;
			if (ApplicationManager.viewModelLocator.MoneyTransactionsHistoryViewModel.SelectedUser != null)
			{
				UserBox.Text = ApplicationManager.viewModelLocator.MoneyTransactionsHistoryViewModel.SelectedUser.NodeText;
			}
            else
			{
				// When RootNode is also null the second check fails and UserBox keeps its initial
				// text.
				ApplicationManager.viewModelLocator.MoneyTransactionsHistoryViewModel.SelectedUser = ApplicationManager.RootNode;
				if (ApplicationManager.viewModelLocator.MoneyTransactionsHistoryViewModel.SelectedUser != null)
				{
					UserBox.Text = ApplicationManager.viewModelLocator.MoneyTransactionsHistoryViewModel.SelectedUser.NodeText;
				}
			}
        }

        void AutoSuggestBox_TextChanged(System.Object sender, dotMorten.Xamarin.Forms.AutoSuggestBoxTextChangedEventArgs e)
        {
			// Each handler casts the sender to AutoSuggestBox and passes it and the event args to
			// the view model's method of the same name; a sender of any other type throws
			// InvalidCastException.
			ApplicationManager.viewModelLocator.MoneyTransactionsHistoryViewModel.AutoSuggestBox_TextChanged(((dotMorten.Xamarin.Forms.AutoSuggestBox)sender), e);
        }

        void AutoSuggestBox_SuggestionChosen(System.Object sender, dotMorten.Xamarin.Forms.AutoSuggestBoxSuggestionChosenEventArgs e)
        {
			ApplicationManager.viewModelLocator.MoneyTransactionsHistoryViewModel.AutoSuggestBox_SuggestionChosen(((dotMorten.Xamarin.Forms.AutoSuggestBox)sender), e);
        }

        void AutoSuggestBox_QuerySubmitted(System.Object sender, dotMorten.Xamarin.Forms.AutoSuggestBoxQuerySubmittedEventArgs e)
        {
			ApplicationManager.viewModelLocator.MoneyTransactionsHistoryViewModel.AutoSuggestBox_QuerySubmitted(((dotMorten.Xamarin.Forms.AutoSuggestBox)sender), e);
        }
    }
}
