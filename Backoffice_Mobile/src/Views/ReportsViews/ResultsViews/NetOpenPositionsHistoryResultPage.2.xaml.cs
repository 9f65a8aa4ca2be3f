/*
 * Code-behind for a results list of NetOpenPositionsHistoryReportDetails rows; a cell tap copies
 * the row's login to the clipboard and announces it with a short alert, and an item tap clears the
 * list's selection.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views.ReportsViews.ResultsViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NetOpenPositionsHistoryResultPage : ContentPage
    {
        public NetOpenPositionsHistoryResultPage()
        {
            InitializeComponent();
        }

        private void ViewCell_Tapped(object sender, EventArgs e)
        {
            if (sender is ViewCell viewCell)
            {
                if (viewCell.BindingContext is WebAPI.Models.Report.NetOpenPositionsHistoryReportDetails dataObject)
                {
                    Clipboard.SetTextAsync(dataObject.login);
                    // The confirmation comes from the platform's IMessage service, which
                    // DependencyService looks up on each tap.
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
