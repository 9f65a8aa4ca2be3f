/*
 * Sets up a page that shows close history, driven by a view model taken from
 * ApplicationManager.viewModelLocator. The constructor binds the page and fills the user and
 * script search boxes from the view model's current selections. Each AutoSuggestBox event is then
 * passed straight to a matching method on that view model.
 */
namespace Backoffice_Mobile.Views.ReportsViews {


 /// <summary>
 /// Interaction logic for CloseHistoryPage.xaml
 /// </summary>
 [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
 public partial class CloseHistoryPage : Xamarin.Forms.ContentView
 {
  public CloseHistoryPage() {
   InitializeComponent();

   // Bindings resolve against the CloseHistoryViewModel, which is the same locator property the
   // handlers below call.
   BindingContext = Backoffice_Mobile.Classes.ApplicationManager.viewModelLocator.CloseHistoryViewModel;

   // An existing user selection is shown as it is. Otherwise RootNode becomes the default, and the
   // box is filled only if that root is also non-null, so UserBox keeps its XAML text when both
   // are null.
   if (Backoffice_Mobile.Classes.ApplicationManager.viewModelLocator.CloseHistoryViewModel.SelectedUser != null) {
    UserBox.Text = Backoffice_Mobile.Classes.ApplicationManager.viewModelLocator.CloseHistoryViewModel.SelectedUser.NodeText;
   } else {
    // Writing the default back to the view model means later code finds a selected user even
    // though none was picked.
    Backoffice_Mobile.Classes.ApplicationManager.viewModelLocator.CloseHistoryViewModel.SelectedUser = Backoffice_Mobile.Classes.ApplicationManager.RootNode;
    if (Backoffice_Mobile.Classes.ApplicationManager.viewModelLocator.CloseHistoryViewModel.SelectedUser != null) {
     UserBox.Text = Backoffice_Mobile.Classes.ApplicationManager.viewModelLocator.CloseHistoryViewModel.SelectedUser.NodeText;
    }
   }

   // The script has no fallback, so with no SelectedScript, ScriptBox keeps its XAML text.
   if (Backoffice_Mobile.Classes.ApplicationManager.viewModelLocator.CloseHistoryViewModel.SelectedScript != null) {
    ScriptBox.Text = Backoffice_Mobile.Classes.ApplicationManager.viewModelLocator.CloseHistoryViewModel.SelectedScript.CustomName;
   }

  }

  /// <summary>
  /// The sender is cast with as, so a sender that is not an AutoSuggestBox reaches the view model
  /// as null.
  /// </summary>
  private void AutoSuggestBox_TextChanged(object sender, dotMorten.Xamarin.Forms.AutoSuggestBoxTextChangedEventArgs e) {
   Backoffice_Mobile.Classes.ApplicationManager.viewModelLocator.CloseHistoryViewModel
    .AutoSuggestBox_TextChanged(sender as dotMorten.Xamarin.Forms.AutoSuggestBox, e);
  }

  private void AutoSuggestBox_SuggestionChosen(object sender, dotMorten.Xamarin.Forms.AutoSuggestBoxSuggestionChosenEventArgs e) {
   Backoffice_Mobile.Classes.ApplicationManager.viewModelLocator.CloseHistoryViewModel
    .AutoSuggestBox_SuggestionChosen(sender as dotMorten.Xamarin.Forms.AutoSuggestBox, e);
  }
  private void AutoSuggestBox_QuerySubmitted(object sender, dotMorten.Xamarin.Forms.AutoSuggestBoxQuerySubmittedEventArgs e) {
   Backoffice_Mobile.Classes.ApplicationManager.viewModelLocator.CloseHistoryViewModel
      .AutoSuggestBox_QuerySubmitted(sender as dotMorten.Xamarin.Forms.AutoSuggestBox, e);
  }






  /// <summary>
  /// The script box mirrors the user box but forwards to the Script-prefixed methods, so each box's
  /// events are handled separately.
  /// </summary>
  private void ScriptAutoSuggestBox_TextChanged(object sender, dotMorten.Xamarin.Forms.AutoSuggestBoxTextChangedEventArgs e) {
   Backoffice_Mobile.Classes.ApplicationManager.viewModelLocator.CloseHistoryViewModel
    .ScriptAutoSuggestBox_TextChanged(sender as dotMorten.Xamarin.Forms.AutoSuggestBox, e);
  }

  private void ScriptAutoSuggestBox_SuggestionChosen(object sender, dotMorten.Xamarin.Forms.AutoSuggestBoxSuggestionChosenEventArgs e) {
   Backoffice_Mobile.Classes.ApplicationManager.viewModelLocator.CloseHistoryViewModel
    .ScriptAutoSuggestBox_SuggestionChosen(sender as dotMorten.Xamarin.Forms.AutoSuggestBox, e);
  }
  private void ScriptAutoSuggestBox_QuerySubmitted(object sender, dotMorten.Xamarin.Forms.AutoSuggestBoxQuerySubmittedEventArgs e) {
   Backoffice_Mobile.Classes.ApplicationManager.viewModelLocator.CloseHistoryViewModel
      .ScriptAutoSuggestBox_QuerySubmitted(sender as dotMorten.Xamarin.Forms.AutoSuggestBox, e);
  }
 }
}
