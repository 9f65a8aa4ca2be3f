/*
 * Code-behind for an open history results list: tapping a cell bound to OpenHistoryReportDetails
 * copies that row's login to the clipboard and shows a short alert, while an item tap clears the
 * selection.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views.ReportsViews.ResultsViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OpenHistoryResultPage : ContentPage
    {
        public OpenHistoryResultPage()
        {
            InitializeComponent();
        }

        private void ViewCell_Tapped(object sender, EventArgs e)
        {
            if (sender is ViewCell viewCell)
            {
                if (viewCell.BindingContext is WebAPI.Models.Report.OpenHistoryReportDetails dataObject)
                {
                    Clipboard.SetTextAsync(dataObject.login);
                    DependencyService.Get<Views.Interfaces.IMessage>().ShortAlert("ID Number Copied");
                }
            }
        }
		
		/// <summary>
		/// Runs for every item tap and only drops the selection, so no row stays highlighted.
		/// </summary>
		private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			((ListView)sender).SelectedItem = null;
		}
	}
}
