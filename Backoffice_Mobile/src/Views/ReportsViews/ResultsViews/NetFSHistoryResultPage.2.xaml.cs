/*
 * Code-behind for a results list of NetFSHistoryReportDetails rows; tapping a cell copies that
 * row's login to the clipboard and pops a short confirmation, and tapping an item clears the
 * selection.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views.ReportsViews.ResultsViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NetFSHistoryResultPage : ContentPage
    {
        public NetFSHistoryResultPage()
        {
            InitializeComponent();
        }

        private void ViewCell_Tapped(object sender, EventArgs e)
        {
            if (sender is ViewCell viewCell)
            {
                if (viewCell.BindingContext is WebAPI.Models.Report.NetFSHistoryReportDetails dataObject)
                {
                    Clipboard.SetTextAsync(dataObject.login);
                    DependencyService.Get<Views.Interfaces.IMessage>().ShortAlert("ID Number Copied");
                }
            }
        }
		
		/// <summary>
		/// Clearing the selection lets a row be tapped again without staying marked as selected.
		/// </summary>
		private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			((ListView)sender).SelectedItem = null;
		}
	}
}
