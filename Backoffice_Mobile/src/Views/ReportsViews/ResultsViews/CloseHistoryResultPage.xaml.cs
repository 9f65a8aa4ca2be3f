/*
 * Lists the close history report's data in rows that expand and collapse when tapped. The
 * constructor binds the list to the shared view model's collection and shows its count in the
 * title. Tapping an item flips its IsExpanded flag, and on iOS the tapped cell also recalculates
 * its size. Errors in either handler go to the app's exception handler.
 */
using Backoffice_Mobile.Items;
using Backoffice_Mobile.Classes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views.ReportsViews.ResultsViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CloseHistoryResultPage : ContentPage
    {
        public CloseHistoryResultPage()
        {
            InitializeComponent();
            CloseHistoryReportListView.ItemsSource = ApplicationManager.viewModelLocator.CloseHistoryViewModel.Data;
            // The count is read once here, so 12 items gives "Closed History Report (12)" and the
            // title does not change if the collection changes later.
            Title = $"Closed History Report ({ApplicationManager.viewModelLocator.CloseHistoryViewModel.Data.Count})";
        }
        private void ViewCell_Tapped(object sender, System.EventArgs e)
        {
            try
            {
                // The cell is resized only on iOS; on other platforms this handler does nothing.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    ((ViewCell)sender)?.ForceUpdateSize();
                }
            }
            catch (System.Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
            }
        }
        private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                // If the tapped item is not a CloseHistoryItem, the cast throws and the catch
                // below handles it.
                var item = (CloseHistoryItem)e.Item;
                item.IsExpanded = !item.IsExpanded;
            }
            catch (System.Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
            }
        }
    }
}
