/*
 * Code-behind for a results list of FSHistoryReportDetails rows: tapping a cell copies that row's
 * login to the clipboard and shows a brief confirmation, and tapping an item clears the list's
 * selection.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views.ReportsViews.ResultsViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FSHistoryHistoryResultPage : ContentPage
    {
        public FSHistoryHistoryResultPage()
        {
            InitializeComponent();
        }

        private void ViewCell_Tapped(object sender, EventArgs e)
        {
            if (sender is ViewCell viewCell)
            {
                // Cells bound to null or to any other type are ignored, so nothing is copied and
                // no alert appears.
                if (viewCell.BindingContext is Models.Report.FSHistoryReportDetails dataObject)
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
