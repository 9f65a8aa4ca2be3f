/*
 * Code-behind for the transaction history results list: a cell tap copies the login of its
 * TransactionHistoryReportDetails row to the clipboard and confirms it, while an item tap clears
 * the selection.
 */
using System;
using Xamarin.Essentials;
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
        }

        private void ViewCell_Tapped(object sender, EventArgs e)
        {
            if (sender is ViewCell viewCell)
            {
                // Only cells bound to this row type react; anything else, null included, is
                // skipped without an alert.
                if (viewCell.BindingContext is WebAPI.Models.Report.TransactionHistoryReportDetails dataObject)
                {
                    Clipboard.SetTextAsync(dataObject.login);
                    DependencyService.Get<Views.Interfaces.IMessage>().ShortAlert("ID Number Copied");
                }
            }
        }
		
		private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			((ListView)sender).SelectedItem = null;
		}
	}
}
