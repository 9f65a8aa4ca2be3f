/*
 * Shows the net financial-standings entries from the shared FSHistoryPageViewModel in a list, with
 * their count in the title, and flips an entry's expanded state when it is tapped;
 * InitializeComponent must run first because it creates the list.
 */
using Backoffice_Mobile.Classes;
using Backoffice_Mobile.Converters;
using Backoffice_Mobile.Items;
using System;
using Xamarin.Forms;

namespace Backoffice_Mobile.Views.ReportsViews.ResultsViews
{
    public partial class NetFSHistoryResultPage : ContentPage
    {
        private ListView FSReportListView;

        public NetFSHistoryResultPage()
        {

            InitializeComponent();

            // The list binds directly to NetData.Values, but the title count is read only once, so
            // it does not follow later changes.
            FSReportListView.ItemsSource = ApplicationManager.viewModelLocator.FSHistoryPageViewModel.NetData.Values;
            
            Title = $"Net FS Report ({ApplicationManager.viewModelLocator.FSHistoryPageViewModel.NetData.Values.Count})";

        }

        void ViewCell_Tapped(object sender, EventArgs e)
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

        void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                FinancialStandingsReportItem fs = e.Item as FinancialStandingsReportItem;
                // If the tapped item is not a FinancialStandingsReportItem, fs is null, and the
                // exception goes to HandleException.
                fs.IsExpanded = !fs.IsExpanded;
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
            }

        }

        /// <summary>
        /// Registers the converters as page resources for the cell template, then places the
        /// connection view above the list.
        /// </summary>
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

            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            SetDynamicResource(BackgroundColorProperty, "BackgroundColor");

            FSReportListView = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                StyleId = "FSReportListView",
                VerticalOptions = LayoutOptions.FillAndExpand,
                HasUnevenRows = true,
                SelectionMode = ListViewSelectionMode.None,
                ItemTemplate = new DataTemplate(CreateReportItemCell)
            };
            FSReportListView.ItemTapped += ListView_ItemTapped;

            StackLayout layout = new StackLayout();
            layout.Children.Add(new ConnectionViewPage());
            layout.Children.Add(FSReportListView);

            Content = layout;
        }


    }
}
