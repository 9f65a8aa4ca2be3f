/*
 * Shows the transactions history report as a list bound to the shared view-model data, with the
 * row count in the page title. Tapping a row flips that item's expanded state, and on iOS the
 * tapped cell is also re-measured so its new height is shown. Exceptions from either handler go to
 * the application's exception handler.
 */
using System;

using Backoffice_Mobile.Classes;
using Backoffice_Mobile.Items;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views.ReportsViews.ResultsViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransactionsHistoryResultPage : ContentPage
    {
        public TransactionsHistoryResultPage()
        {
            InitializeComponent();
            TransactionsReportListView.ItemsSource = ApplicationManager.viewModelLocator.TransactionsHistoryViewModel.Data;      

            // The count is read once here, so later changes to Data do not update the title.
            this.Title = $"Transactions Report ({ApplicationManager.viewModelLocator.TransactionsHistoryViewModel.Data.Count})";
        }

        private void ViewCell_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Only iOS gets the forced re-measure.
                if (Device.RuntimePlatform == "iOS")
                {
                    (sender as ViewCell)?.ForceUpdateSize();
                }
            }
            catch (Exception error)
            {
                ApplicationManager.HandleException(error, "Empty");
            }
        }

        private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                // A non-matching item type throws here and a null item throws on the next line;
                // both are caught below.
                LiveTransactionItem liveTransactionItem = (LiveTransactionItem)e.Item;
                liveTransactionItem.IsExpanded = !liveTransactionItem.IsExpanded;
            }
            catch (Exception error)
            {
                ApplicationManager.HandleException(error, "Empty");
            }
        }
    }
}
