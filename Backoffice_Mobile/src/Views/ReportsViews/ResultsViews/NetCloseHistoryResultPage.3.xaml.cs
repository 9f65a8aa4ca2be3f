/*
 * Code-behind for the net close history results list: a cell tap copies the login of its
 * NetCloseHistoryReportDetails row to the clipboard and shows a short alert, while an item tap
 * clears the list's selection.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views.ReportsViews.ResultsViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NetCloseHistoryResultPage : ContentPage
    {
        public NetCloseHistoryResultPage()
        {
            InitializeComponent();
        }

        private void ViewCell_Tapped(object sender, EventArgs e)
        {
            if (sender is ViewCell viewCell)
            {
                // Only rows of exactly this report type are handled; any other binding context is
                // ignored.
                if (viewCell.BindingContext is WebAPI.Models.Report.NetCloseHistoryReportDetails dataObject)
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
