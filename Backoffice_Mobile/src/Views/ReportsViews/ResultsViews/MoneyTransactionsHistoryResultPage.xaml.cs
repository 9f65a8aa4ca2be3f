/*
 * Shows the money transactions report as a list bound to the shared view model's Data collection,
 * with a title that includes the row count. Tapping a row flips that item's IsExpanded flag, and
 * on iOS the tapped cell is also resized. Any exception from either tap handler is passed to
 * ApplicationManager.HandleException.
 */
using System;
using Backoffice_Mobile.Classes;
using Backoffice_Mobile.Items;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views.ReportsViews.ResultsViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MoneyTransactionsHistoryResultPage : ContentPage
    {
        public MoneyTransactionsHistoryResultPage()
        {
            InitializeComponent();

            MoneyTransactionsReportListView.ItemsSource = ApplicationManager.viewModelLocator.MoneyTransactionsHistoryViewModel.Data;

            // The count is read once, when the page is constructed.
            Title = $"Money Transactions Report ({ApplicationManager.viewModelLocator.MoneyTransactionsHistoryViewModel.Data.Count})";
        }

        private void ViewCell_Tapped(object sender, EventArgs e)
        {
            try
            {
                // On iOS the cell is asked to recompute its height so that expanded content fits.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    ((ViewCell) sender)?.ForceUpdateSize();
                }
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }
        }

        private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                // If the tapped item is not a MoneyTransactionReportItem, the cast throws and the
                // catch block below handles it.
                MoneyTransactionReportItem item = (MoneyTransactionReportItem) e.Item;

                item.IsExpanded = !item.IsExpanded;
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }
        }
    }
}
