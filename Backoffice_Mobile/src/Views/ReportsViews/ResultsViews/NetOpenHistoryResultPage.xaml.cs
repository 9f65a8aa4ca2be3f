/*
 * Lists net open history entries as rows that expand and collapse when tapped. The rows come from
 * a view model shared through the application manager. Tapping a row flips its expanded flag, and
 * on iOS the tapped cell is told to recompute its size.
 */
using System;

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
            // The rows are drawn by the template built in code.
            NetOpenHistoryReportListView.ItemTemplate = LoadDataTemplate();

            // Binds straight to the values of the shared NetData collection rather than to a copy
            // taken here.
            NetOpenHistoryReportListView.ItemsSource = Classes.ApplicationManager.viewModelLocator.OpenHistoryViewModel.NetData.Values;
            // The count is read once, so the title does not follow later changes to NetData.
            Title = $"Net Open History Report ({Classes.ApplicationManager.viewModelLocator.OpenHistoryViewModel.NetData.Values.Count})";
        }

        void ViewCell_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Only iOS cells are resized after a tap, so the cell height can change when the
                // row expands or collapses.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    ((ViewCell)sender)?.ForceUpdateSize();
                }
            }
            catch (Exception ex)
            {
                Classes.ApplicationManager.HandleException(ex, "Empty");
            }
        }

        void ListView_ItemTapped(System.Object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            try
            {
                // A tapped item of any other type makes this cast throw, and the exception goes to
                // the shared handler.
                var _item = (Backoffice_Mobile.Items.NetOpenHistoryItem)e.Item;
                _item.IsExpanded = !_item.IsExpanded;
            }
            catch (Exception ex)
            {
                Classes.ApplicationManager.HandleException(ex, "Empty");
            }
        }
    }
}
