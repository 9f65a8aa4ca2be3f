/*
 * Code-behind for the net open history results list: a tap on a cell bound to
 * NetOpenHistoryReportDetails copies that row's login and shows a short alert, while an item tap
 * resets the selection.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views.ReportsViews.ResultsViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NetOpenHistoryResultPage : ContentPage
    {
        public NetOpenHistoryResultPage()
        {
            InitializeComponent();
        }

        private void ViewCell_Tapped(object sender, EventArgs e)
        {
            if (sender is ViewCell viewCell)
            {
                // A cell whose binding context is null or of another type skips both the copy and
                // the alert.
                if (viewCell.BindingContext is WebAPI.Models.Report.NetOpenHistoryReportDetails dataObject)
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
