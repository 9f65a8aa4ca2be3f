/*
 * Lists the open robo history data from the shared view model with its item count in the page
 * title, and flips an item's expanded state when tapped, re-measuring the tapped cell on iOS.
 */
using System;

using Xamarin.Forms;
using Backoffice_Mobile.Classes;
using Backoffice_Mobile.Items;

namespace Backoffice_Mobile.Views.ReportsViews.ResultsViews
{
    public partial class OpenRoboHistoryResultPage : ContentPage
    {
        public OpenRoboHistoryResultPage()
        {
            InitializeComponent();

            OpenRoboReportListView.ItemsSource = ApplicationManager.viewModelLocator.OpenRoboHistoryViewModel.Data;
            // The count is read once here, so the title does not follow later changes to Data.
            Title = $"Open Robo Report ({ApplicationManager.viewModelLocator.OpenRoboHistoryViewModel.Data.Count})";
        }

        private void ViewCell_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (Device.RuntimePlatform == Device.iOS && sender is ViewCell viewCell)
                {
                    // Makes iOS re-measure the row so an expanded or collapsed item shows at its
                    // new height.
                    viewCell?.ForceUpdateSize();
                }
            }
            catch(Exception exc)
            {
                ApplicationManager.HandleException(exc);
            }
        }

        private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                // A null or non-OpenRoboReportItem item throws here, and the exception goes to
                // HandleException.
                OpenRoboReportItem items = (OpenRoboReportItem)e.Item;
                items.IsExpanded = !items.IsExpanded;
            }
            catch (Exception exc)
            {
                ApplicationManager.HandleException(exc);
            }
        }
    }
}
