/*
 * Shows the login history report as a tappable list. The constructor binds the list to the shared
 * view model's Data and puts its count in the title; tapping an item flips its IsExpanded flag,
 * and on iOS the tapped cell is told to re-measure. Both handlers pass exceptions to
 * ApplicationManager.HandleException.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Backoffice_Mobile.Classes;

using Backoffice_Mobile.Items;

namespace Backoffice_Mobile.Views.ReportsViews.ResultsViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginHistoryResultPage : ContentPage
    {
        public LoginHistoryResultPage()
        {
            InitializeComponent();

            LoginHistoryReportListView.ItemsSource = ApplicationManager.viewModelLocator.LoginHistoryViewModel.Data;
            // The count is read once here, so the title does not follow later changes to Data.
            Title = string.Format("Login History Report ({0})", ApplicationManager.viewModelLocator.LoginHistoryViewModel.Data.Count);
        }

        /// <summary>
        /// To Compensate Grid issue in iOS.
        /// </summary>
        private void ViewCell_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (Device.RuntimePlatform == Device.iOS)
                {
                    ((ViewCell)sender)?.ForceUpdateSize();
                }
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
            }
        }

        /// <summary>
        /// Toggle Expansion
        /// </summary>
        private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                // A tapped item of another type makes this cast throw, which the catch reports.
                var _item = (LoginHistoryReportItem)e.Item;
                _item.IsExpanded = !_item.IsExpanded;
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
            }
        }
    }
}
