/*
 * Builds the closed-summary page in code: a connection view, a search bar, a recycled list bound
 * to ClosedSummaryDictionary.Values, and a framed totals panel. All bindings resolve against the
 * page's BindingContext. The three static helpers build the totals labels, pair them into
 * caption/value groups, and lay the groups out in rows.
 */
using Backoffice_Mobile.Converters;
using Xamarin.Forms;

namespace Backoffice_Mobile.Views
{
    public partial class ClosedSummaryPage : ContentPage
    {
        private SearchBar iOsSearchBar;
        private ListView ClosedSummaryListView;

        private void InitializeComponent()
        {
            var pnLConverter = new PnLConverter();
            var showrtPnLConverter = new ShowrtPnLConverter();
            Resources = new ResourceDictionary
            {
                { "PnLConverter", pnLConverter },
                { "ShowrtPnLConverter", showrtPnLConverter }
            };

            this.SetBinding(TitleProperty, "Title");
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            SetDynamicResource(BackgroundColorProperty, "BackgroundColor");

            var calendarItem = new ToolbarItem { Icon = "calendar.png" };
            calendarItem.Clicked += CustomBarItem_Clicked;
            ToolbarItems.Add(calendarItem);

            var mainLayout = new StackLayout();
            mainLayout.Children.Add(new ConnectionViewPage());

            iOsSearchBar = new SearchBar { Placeholder = "Search by Script Name" };
            iOsSearchBar.SetBinding(VisualElement.IsVisibleProperty, "iOsSearchBarIsVisible");
            iOsSearchBar.TextChanged += SearchBar_TextChanged;
            mainLayout.Children.Add(iOsSearchBar);

            ClosedSummaryListView = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HasUnevenRows = true,
                SelectionMode = ListViewSelectionMode.None
            };
            ClosedSummaryListView.SetBinding(ListView.ItemsSourceProperty, "ClosedSummaryDictionary.Values", BindingMode.TwoWay);
            ClosedSummaryListView.ItemTapped += ListView_ItemTapped;
            var itemTemplateLoader = new ItemTemplateLoader { root = this };
            var itemTemplate = new DataTemplate(itemTemplateLoader.LoadDataTemplate);
            itemTemplateLoader.parentValues = new object[] { itemTemplate, ClosedSummaryListView, mainLayout, this };
            ClosedSummaryListView.ItemTemplate = itemTemplate;
            mainLayout.Children.Add(ClosedSummaryListView);

            var expandIcon = new Image
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            expandIcon.SetBinding(Image.SourceProperty, "TotalExpandIconSource");
            var expandIconLayout = new StackLayout();
            expandIconLayout.Children.Add(expandIcon);

            var dealsLabel = CreateTotalsLabel("ClosedSummaryTotals.DealsString", "Deals: {0}");
            dealsLabel.VerticalOptions = LayoutOptions.Center;
            dealsLabel.HorizontalOptions = LayoutOptions.Start;

            var netGroup = CreateTotalsGroup(LayoutOptions.EndAndExpand,
                CreateTotalsLabel("ClosedSummaryTotals.Dummy", "Net {0}:", showrtPnLConverter),
                CreateTotalsLabel("ClosedSummaryTotals.PnLString"));

            var buyGroup = CreateTotalsGroup(LayoutOptions.Start,
                CreateTotalsLabel("ClosedSummaryTotals.Dummy", "Buy {0}:", showrtPnLConverter),
                CreateTotalsLabel("ClosedSummaryTotals.BuyPnLString"));

            var sellGroup = CreateTotalsGroup(LayoutOptions.EndAndExpand,
                CreateTotalsLabel("ClosedSummaryTotals.Dummy", "Sell {0}:", showrtPnLConverter),
                CreateTotalsLabel("ClosedSummaryTotals.SellPnLString"));

            var netBRGroup = CreateTotalsGroup(LayoutOptions.Start,
                CreateTotalsLabel("ClosedSummaryTotals.Dummy", "Net {0} (BR):", showrtPnLConverter),
                CreateTotalsLabel("ClosedSummaryTotals.NetPLBRString"));
            netBRGroup.SetBinding(VisualElement.IsVisibleProperty, "PercentageFeatureEnabled");

            var netSBGroup = CreateTotalsGroup(LayoutOptions.EndAndExpand,
                CreateTotalsLabel("ClosedSummaryTotals.Dummy", "Net {0} (SB):", showrtPnLConverter),
                CreateTotalsLabel("ClosedSummaryTotals.NetPLSBString"));
            netSBGroup.SetBinding(VisualElement.IsVisibleProperty, "PercentageFeatureEnabled");

            var totalsLayout = new StackLayout { Orientation = StackOrientation.Vertical };
            totalsLayout.SetBinding(VisualElement.IsVisibleProperty, "TotalIsVisible");
            totalsLayout.Children.Add(CreateTotalsRow(dealsLabel, netGroup));
            totalsLayout.Children.Add(CreateTotalsRow(buyGroup, sellGroup));
            totalsLayout.Children.Add(CreateTotalsRow(netBRGroup, netSBGroup));

            var totalsContainer = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };
            var totalsTapGesture = new TapGestureRecognizer();
            totalsTapGesture.SetBinding(TapGestureRecognizer.CommandProperty, "IsExpandedTapGestureRecognizerCommand");
            totalsContainer.GestureRecognizers.Add(totalsTapGesture);
            totalsContainer.Children.Add(expandIconLayout);
            totalsContainer.Children.Add(totalsLayout);

            var totalsFrame = new Frame
            {
                HasShadow = false,
                Padding = new Thickness(5, 0, 5, 0),
                Margin = new Thickness(5),
                BorderColor = Color.DarkGray,
                CornerRadius = 5,
                Content = totalsContainer
            };
            mainLayout.Children.Add(totalsFrame);

            Content = mainLayout;
        }

        private static Label CreateTotalsLabel(string path, string stringFormat = null, IValueConverter converter = null)
        {
            // The colour is read once when the label is created, so it won't follow later changes
            // to the resource, and a missing key throws.
            var label = new Label
            {
                TextColor = (Color)Application.Current.Resources["TextPrimaryColor"],
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label))
            };
            // The converter runs before the format, so "Net {0}:" wraps the converted value.
            label.SetBinding(Label.TextProperty, new Binding(path, converter: converter, stringFormat: stringFormat));
            return label;
        }

        private static StackLayout CreateTotalsGroup(LayoutOptions horizontalOptions, View caption, View value)
        {
            return new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = horizontalOptions,
                Children = { caption, value }
            };
        }

        /// <summary>
        /// A right group built with EndAndExpand is pushed to the far edge of the row.
        /// </summary>
        private static StackLayout CreateTotalsRow(View left, View right)
        {
            return new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children = { left, right }
            };
        }
    }
}
