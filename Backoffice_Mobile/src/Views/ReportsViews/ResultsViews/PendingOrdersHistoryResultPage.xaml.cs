/*
 * Lists the pending orders history results and lets a tap expand or collapse an order row. The
 * constructor binds the list to the shared view model's data, and the tap handlers toggle the row
 * and resize its cell.
 */
using System;
using Xamarin.Forms;
using static Backoffice_Mobile.Classes.ApplicationManager;

namespace Backoffice_Mobile.Views.ReportsViews.ResultsViews
{
    public partial class PendingOrdersHistoryResultPage : ContentPage
    {
        public PendingOrdersHistoryResultPage()
        {
            InitializeComponent();

            PendingOrdersReportListView.ItemsSource = viewModelLocator.PendingOrdersHistoryViewModel.Data;

            // The count is read once here, so the title shows the size of the data when the page
            // is built.
            Title = $"Orders Report ({viewModelLocator.PendingOrdersHistoryViewModel.Data.Count})";
        }

        private void ViewCell_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Only on iOS does the cell get forced to re-measure, so its height follows the
                // toggled content.
                if (Device.RuntimePlatform == "iOS")
                {
                    ((ViewCell)sender)?.ForceUpdateSize();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, "Empty");
            }
        }

        private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                // If an item is not this type, the cast throws and HandleException receives the
                // error.
                var item = (Items.PendingOrdersReportItem) e.Item;
                item.IsExpanded = !item.IsExpanded;
            }
            catch (Exception ex)
            {
                HandleException(ex, "Empty");
            }
        }
    }
}
