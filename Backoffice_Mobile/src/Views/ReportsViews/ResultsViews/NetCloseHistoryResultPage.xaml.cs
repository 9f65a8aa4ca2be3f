/*
 * Lists the net close history report and lets each row expand or collapse when tapped. The
 * constructor binds the list to the values of the view model's NetData and puts their count in the
 * title. A tap flips the tapped item's IsExpanded flag, and on iOS the tapped cell is also asked
 * to re-measure itself.
 */
using System;
using Xamarin.Forms;
using Backoffice_Mobile.Items;
using Backoffice_Mobile.Classes;

namespace Backoffice_Mobile.Views.ReportsViews.ResultsViews
{
    public partial class NetCloseHistoryResultPage : ContentPage
    {
        public NetCloseHistoryResultPage()
        {
            InitializeComponent();
            // The rows are drawn by the template built in code.
            NetCloseHistoryReportListView.ItemTemplate = new DataTemplate(LoadDataTemplate);
            NetCloseHistoryReportListView.ItemsSource = ApplicationManager.viewModelLocator.CloseHistoryViewModel.NetData.Values;
            // The count is read once here, so the title does not change if NetData changes later.
            Title = $"Net Closed History Report ({ApplicationManager.viewModelLocator.CloseHistoryViewModel.NetData.Values.Count})";
        }

        private void ViewCell_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Only on iOS is the tapped cell re-measured, so a changed row height is drawn.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    ((ViewCell)sender)?.ForceUpdateSize();
                }
            }
            catch (Exception exception)
            {
                ApplicationManager.HandleException(exception, "Empty");
            }
        }

        private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {                
                // An item of any other type makes this cast throw, which is caught below and
                // passed to HandleException.
                var netCloseHistoryItem = (NetCloseHistoryItem)e.Item;
                netCloseHistoryItem.IsExpanded = !netCloseHistoryItem.IsExpanded;
            }
            catch (Exception exception)
            {
                ApplicationManager.HandleException(exception, "Empty");
            }
        }
    }
}
