/*
 * Lists the net open positions held by the shared history view model, titles the page with their
 * count, and flips an item's expanded flag when it is tapped. On iOS a tapped cell is also asked
 * to remeasure so its height can change.
 */
using System;
using System.Linq;

using Backoffice_Mobile.Classes;
using Backoffice_Mobile.Items;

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

            NetOpenPositionsReportListView.ItemsSource = ApplicationManager.viewModelLocator.OpenPositionsHistoryViewModel.NetData.Values;

            // The count is read once here, so the title keeps this number even if the data changes
            // later.
            Title = string.Format("Net Open Positions Report ({0})",
                ApplicationManager.viewModelLocator.OpenPositionsHistoryViewModel.NetData.Values.Count);
		}

        private void ViewCell_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Remeasuring is limited to iOS.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    ((ViewCell)sender)?.ForceUpdateSize();
                }
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }
        }

        private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The cast requires every list item to be a NetOpenPositionsReportItem.
            NetOpenPositionsReportItem selectedItem = (NetOpenPositionsReportItem)e.Item;

            selectedItem.IsExpanded = !selectedItem.IsExpanded;
        }
    }
}
