/*
 * Code-behind for a pending orders history results list; tapping a cell bound to
 * PendingOrdersHistoryReportDetails copies that row's login to the clipboard and shows a short
 * alert, and an item tap clears the selection.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views.ReportsViews.ResultsViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PendingOrdersHistoryResultPage : ContentPage
    {
        public PendingOrdersHistoryResultPage()
        {
            InitializeComponent();
        }

        private void ViewCell_Tapped(object sender, EventArgs e)
        {
            if (sender is ViewCell viewCell)
            {
                if (viewCell.BindingContext is WebAPI.Models.Report.PendingOrdersHistoryReportDetails dataObject)
                {
                    Clipboard.SetTextAsync(dataObject.login);
                    DependencyService.Get<Views.Interfaces.IMessage>().ShortAlert("ID Number Copied");
                }
            }
        }
		
		/// <summary>
		/// Setting SelectedItem to null stops the tapped row from remaining highlighted in the
		/// list.
		/// </summary>
		private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			((ListView)sender).SelectedItem = null;
		}
	}
}
