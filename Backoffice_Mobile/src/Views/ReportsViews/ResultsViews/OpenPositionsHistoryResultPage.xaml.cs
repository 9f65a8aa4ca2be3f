/*
 * Shows the open positions history report as a list bound to the shared view model's data, titled
 * with its row count. Tapping a row flips that item's expanded flag, and on iOS the tapped cell is
 * re-measured. Errors in either handler go to ApplicationManager.HandleException instead of
 * propagating.
 */
using Backoffice_Mobile.Classes;
using Backoffice_Mobile.Items;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static System.String;

namespace Backoffice_Mobile.Views.ReportsViews.ResultsViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OpenPositionsHistoryResultPage : ContentPage
    {
        public OpenPositionsHistoryResultPage()
        {
            InitializeComponent();

            OpenPositionsReportListView.ItemsSource = ApplicationManager.viewModelLocator.OpenPositionsHistoryViewModel.Data;
            // The count is read once here, so the title keeps the count from when the page was
            // built.
            Title = Format("Open Positions Report ({0})", ApplicationManager.viewModelLocator.OpenPositionsHistoryViewModel.Data.Count);
        }

        #region Events
        private void ViewCell_Tapped(object sender, EventArgs e)
        {
            try
            {
                // ForceUpdateSize makes the cell recompute its height after the expanded state
                // changes.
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

        private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                // A tapped item of another type makes this cast throw, which the catch below
                // handles.
                var item = (OpenPositionsReportItem)e.Item;
                item.IsExpanded = !item.IsExpanded;
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
            }
        }
        #endregion
    }
}
