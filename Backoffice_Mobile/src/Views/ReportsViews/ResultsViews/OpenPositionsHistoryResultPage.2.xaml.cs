/*
 * Code-behind for a results list of OpenPositionsHistoryReportDetails rows; a cell tap copies the
 * row's login to the clipboard and confirms it with a short alert, while an item tap clears the
 * list's selection.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views.ReportsViews.ResultsViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OpenPositionsHistoryResultPage : ContentPage
    {
        public OpenPositionsHistoryResultPage()
        {
            InitializeComponent();
        }

        private void ViewCell_Tapped(object sender, EventArgs e)
        {
            if (sender is ViewCell viewCell)
            {
                // A mismatched or null binding context falls through silently, so such cells
                // produce no copy and no message.
                if (viewCell.BindingContext is WebAPI.Models.Report.OpenPositionsHistoryReportDetails dataObject)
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
