/*
 * Shows the filter inputs of an open-positions history report and hands their logic to a view
 * model taken from the application-wide locator. The constructor sets that view model as the
 * binding context and fills the user and script text boxes from its current selections. When no
 * user is selected, the root node becomes the default. Each AutoSuggestBox event handler passes
 * its sender, cast to AutoSuggestBox, and its event args to the view model method of the same
 * name, which holds the search and selection logic.
 */
using Backoffice_Mobile.Classes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using dotMorten.Xamarin.Forms;

namespace Backoffice_Mobile.Views.ReportsViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OpenPositionsHistoryPage : ContentView
    {
        public OpenPositionsHistoryPage()
        {
            // This must run before UserBox and ScriptBox are touched, because it creates those
            // named elements from the XAML.
            InitializeComponent();
            BindingContext = ApplicationManager.viewModelLocator.OpenPositionsHistoryViewModel;
            if (ApplicationManager.viewModelLocator.OpenPositionsHistoryViewModel.SelectedUser != null)
            {
                UserBox.Text = ApplicationManager.viewModelLocator.OpenPositionsHistoryViewModel.SelectedUser.NodeText;
            }
            else
            {
                // The root node is written back into the view model, so the selection changes too
                // and not just the box text. If the root node is also null, the user box stays
                // empty.
                ApplicationManager.viewModelLocator.OpenPositionsHistoryViewModel.SelectedUser = ApplicationManager.RootNode;
                if (ApplicationManager.viewModelLocator.OpenPositionsHistoryViewModel.SelectedUser != null)
                {
                    UserBox.Text = ApplicationManager.viewModelLocator.OpenPositionsHistoryViewModel.SelectedUser.NodeText;
                }
            }
            // Unlike the user filter, the script filter gets no default, so the script box stays
            // empty until a script is chosen.
            if(ApplicationManager.viewModelLocator.OpenPositionsHistoryViewModel.SelectedScript != null)
            {
                ScriptBox.Text = ApplicationManager.viewModelLocator.OpenPositionsHistoryViewModel.SelectedScript.CustomName;
            }
        }
        private void AutoSuggestBox_TextChanged(object sender, AutoSuggestBoxTextChangedEventArgs e)
        {
            ApplicationManager.viewModelLocator.OpenPositionsHistoryViewModel.AutoSuggestBox_TextChanged(sender as AutoSuggestBox,e);
        }

       private void AutoSuggestBox_SuggestionChosen(object sender, AutoSuggestBoxSuggestionChosenEventArgs e)
        {
            ApplicationManager.viewModelLocator.OpenPositionsHistoryViewModel.AutoSuggestBox_SuggestionChosen(sender as AutoSuggestBox, e);
        }
        private void AutoSuggestBox_QuerySubmitted(object sender, AutoSuggestBoxQuerySubmittedEventArgs e)
        {
            ApplicationManager.viewModelLocator.OpenPositionsHistoryViewModel.AutoSuggestBox_QuerySubmitted(sender as AutoSuggestBox, e);
        }
        private void ScriptAutoSuggestBox_TextChanged(object sender, AutoSuggestBoxTextChangedEventArgs e)
        {
            ApplicationManager.viewModelLocator.OpenPositionsHistoryViewModel.ScriptAutoSuggestBox_TextChanged(sender as AutoSuggestBox, e);
        }
        private void ScriptAutoSuggestBox_SuggestionChosen(object sender, AutoSuggestBoxSuggestionChosenEventArgs e)
        {
            ApplicationManager.viewModelLocator.OpenPositionsHistoryViewModel.ScriptAutoSuggestBox_SuggestionChosen(sender as AutoSuggestBox, e);
        }
        private void ScriptAutoSuggestBox_QuerySubmitted(object sender, AutoSuggestBoxQuerySubmittedEventArgs e)
        {
            ApplicationManager.viewModelLocator.OpenPositionsHistoryViewModel.ScriptAutoSuggestBox_QuerySubmitted(sender as AutoSuggestBox, e);

        }
    }
}
