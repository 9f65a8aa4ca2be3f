/*
 * Lists financial standings report items from a shared view model and lets the user expand or
 * collapse each one by tapping it. InitializeComponent builds the page in code: converter
 * resources, a recycling list view with uneven rows and a cell template, under a connection view.
 * The constructor must call it first, since it creates the list that then gets its items and the
 * title count.
 */
using Backoffice_Mobile.Classes;
using Backoffice_Mobile.Converters;
using Backoffice_Mobile.Items;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using iOSSpecific = Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace Backoffice_Mobile.Views.ReportsViews.ResultsViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FSHistoryResultPage : ContentPage
    {
        private ListView FSReportListView;

        public FSHistoryResultPage()
        {
            InitializeComponent();
            FSReportListView.ItemsSource = ApplicationManager.viewModelLocator.FSHistoryPageViewModel.Data;
            // The count is read once here, so twelve items give the title "FS Report (12)".
            this.Title = string.Format("FS Report ({0})", ApplicationManager.viewModelLocator.FSHistoryPageViewModel.Data.Count);
        }

        private void ViewCell_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (Device.RuntimePlatform == "iOS")
                {
                    var viewCell = (ViewCell)sender;
                    if (viewCell != null)
                    {
                        // On iOS the cell is re-measured so its uneven-row height follows its
                        // changed content.
                        viewCell.ForceUpdateSize();
                    }
                }
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }
        }

        private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                FinancialStandingsReportItem fsrItem = (FinancialStandingsReportItem)e.Item;
                // A tap flips the item between expanded and collapsed; an item of another type
                // fails the cast and goes to the handler below.
                fsrItem.IsExpanded = !fsrItem.IsExpanded;
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
            }
        }

        private void InitializeComponent()
        {
            Resources = new ResourceDictionary
            {
                { "PnLConverter", new PnLConverter() },
                { "CreditConverter", new CreditConverter() },
                { "EquityConverter", new EquityConverter() },
                { "FreeMarginConverter", new FreeMarginConverter() },
                { "UsedMarginConverter", new UsedMarginConverter() },
                { "CommissionConverter", new CommissionConverter() }
            };

            SetValue(iOSSpecific.Page.UseSafeAreaProperty, true);
            SetDynamicResource(BackgroundColorProperty, "BackgroundColor");

            FSReportListView = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HasUnevenRows = true,
                SelectionMode = ListViewSelectionMode.None,
                ItemTemplate = new DataTemplate(new ReportItemTemplate { root = this }.LoadDataTemplate)
            };
            FSReportListView.ItemTapped += ListView_ItemTapped;

            var layout = new StackLayout();
            layout.Children.Add(new ConnectionViewPage());
            layout.Children.Add(FSReportListView);

            Content = layout;
        }

        private sealed partial class ReportItemTemplate
        {
            /// <summary>
            /// Gives the item template a reference back to the page that owns it.
            /// </summary>
            internal FSHistoryResultPage root;
        }
    }
}
