/*
 * Code-behind for the robo open history results list: a cell tap copies the login of its
 * OpenRoboHistoryReportDetails row and shows a short alert, while an item tap resets the
 * selection.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views.ReportsViews.ResultsViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OpenRoboHistoryResultPage : ContentPage
    {
        public OpenRoboHistoryResultPage()
        {
            InitializeComponent();
        }

        private void ViewCell_Tapped(object sender, EventArgs e)
        {
            if (sender is ViewCell viewCell)
            {
                if (viewCell.BindingContext is WebAPI.Models.Report.OpenRoboHistoryReportDetails dataObject)
                {
                    Clipboard.SetTextAsync(dataObject.login);
                    // The alert text is shown through the IMessage implementation that
                    // DependencyService resolves for the running platform.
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
