/*
 * Code-behind for a money transaction history results list; a tap on a cell bound to
 * MoneyTransactionHistoryReportDetails copies that row's login and confirms it with a short alert,
 * and an item tap clears the selection.
 */
using System;
using Xamarin.Essentials;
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
        }

        private void ViewCell_Tapped(object sender, EventArgs e)
        {
            if (sender is ViewCell viewCell)
            {
                if (viewCell.BindingContext is Models.Report.MoneyTransactionHistoryReportDetails dataObject)
                {
                    Clipboard.SetTextAsync(dataObject.login);
                    // The alert goes through the IMessage implementation that DependencyService
                    // resolves for the current platform.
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
