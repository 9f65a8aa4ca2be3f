/*
 * Code-behind for a results page whose list cells bind FSHistoryReportDetails rows; a cell tap
 * puts the row's login on the clipboard and a short alert confirms it, while an item tap clears
 * the selection.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views.ReportsViews.ResultsViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FSHistoryResultPage : ContentPage
    {
        public FSHistoryResultPage()
        {
            InitializeComponent();
        }

        private void ViewCell_Tapped(object sender, EventArgs e)
        {
            if (sender is ViewCell viewCell)
            {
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
