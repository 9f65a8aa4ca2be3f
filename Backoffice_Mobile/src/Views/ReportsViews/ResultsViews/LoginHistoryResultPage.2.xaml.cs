/*
 * Code-behind for the login history results list: tapping a cell bound to
 * LoginHistoryReportDetails copies its login to the clipboard and shows a short alert, while an
 * item tap only resets the selection.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views.ReportsViews.ResultsViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginHistoryResultPage : ContentPage
    {
        public LoginHistoryResultPage()
        {
            InitializeComponent();
        }

        private void ViewCell_Tapped(object sender, EventArgs e)
        {
            if (sender is ViewCell viewCell)
            {
                // The type test also rules out a null binding context; a cell that does not match
                // does nothing.
                if (viewCell.BindingContext is WebAPI.Models.Report.LoginHistoryReportDetails dataObject)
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
