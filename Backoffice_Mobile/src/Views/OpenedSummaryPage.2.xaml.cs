/*
 * Builds the opened-summary page in code: a connection view, a search bar, a summary list and a
 * collapsible totals frame, all bound by property name to the binding context. The typed view
 * model kept from the binding context receives the search text for filtering.
 */
using Backoffice_Mobile.Converters;
using Backoffice_Mobile.Helpers;
using Backoffice_Mobile.ViewModels;
using Backoffice_Mobile.Views.Resources;
using StackExchange.Redis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OpenedSummaryPage : ContentPage
    {
        /// <summary>
        /// Null until a matching binding context arrives, so search filtering depends on that
        /// happening first.
        /// </summary>
        OpenedSummaryViewModel OpenedSummaryViewModel;

        SearchBar iOsSearchBar;
        ListView OpenedSummaryListView;

        /// <summary>
        /// TotalIsVisible hides the whole totals block, while PercentageFeatureEnabled hides only
        /// the BR and SB rows within it.
        /// </summary>
        private void InitializeComponent()
        {
            var pnlConverter = new PnLConverter();
            var shortPnLConverter = new ShowrtPnLConverter();
            Resources = new ResourceDictionary
            {
                { "PnLConverter", pnlConverter },
                { "ShowrtPnLConverter", shortPnLConverter }
            };

            SetBinding(TitleProperty, "Title");
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            SetDynamicResource(BackgroundColorProperty, "BackgroundColor");

            var textPrimaryColor = (Color)Application.Current.Resources["TextPrimaryColor"];
            var microFontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label));

            Label CreateLabel(string path, string stringFormat = null, IValueConverter converter = null)
            {
                var label = new Label
                {
                    TextColor = textPrimaryColor,
                    FontSize = microFontSize
                };
                label.SetBinding(Label.TextProperty, new Binding(path, converter: converter, stringFormat: stringFormat));
                return label;
            }

            iOsSearchBar = new SearchBar
            {
                StyleId = "iOsSearchBar",
                Placeholder = "Search by Script Name"
            };
            iOsSearchBar.SetBinding(IsVisibleProperty, "iOsSearchBarIsVisible");
            iOsSearchBar.TextChanged += SearchBar_TextChanged;

            OpenedSummaryListView = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                StyleId = "OpenedSummaryListView",
                VerticalOptions = LayoutOptions.FillAndExpand,
                HasUnevenRows = true,
                SelectionMode = ListViewSelectionMode.None,
                ItemTemplate = new DataTemplate(CreateOpenedSummaryItem)
            };
            OpenedSummaryListView.SetBinding(ListView.ItemsSourceProperty, "OpenedSummaryDictionary.Values", BindingMode.TwoWay);
            OpenedSummaryListView.ItemTapped += ListView_ItemTapped;

            // Deals and net P&L
            var dealsLabel = CreateLabel("OpenedSummaryTotals.DealsString", "Deals: {0}");
            dealsLabel.VerticalOptions = LayoutOptions.Center;
            dealsLabel.HorizontalOptions = LayoutOptions.Start;

            var netPnLLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Children =
                {
                    CreateLabel("OpenedSummaryTotals.Dummy", "Net {0}:", shortPnLConverter),
                    CreateLabel("OpenedSummaryTotals.PnLString")
                }
            };

            var dealsRow = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children = { dealsLabel, netPnLLayout }
            };

            // Buy and sell P&L
            var buyPnLLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                Children =
                {
                    CreateLabel("OpenedSummaryTotals.Dummy", "Buy {0}:", shortPnLConverter),
                    CreateLabel("OpenedSummaryTotals.BuyPnLString")
                }
            };

            var sellPnLLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Children =
                {
                    CreateLabel("OpenedSummaryTotals.Dummy", "Sell {0}:", shortPnLConverter),
                    CreateLabel("OpenedSummaryTotals.SellPnLString")
                }
            };

            var buySellPnLRow = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children = { buyPnLLayout, sellPnLLayout }
            };

            // Buy and sell amounts
            var buyAmountLabel = CreateLabel("OpenedSummaryTotals.BuyAmountsString", "Buy Amount : {0}");
            buyAmountLabel.VerticalOptions = LayoutOptions.Center;
            buyAmountLabel.HorizontalOptions = LayoutOptions.Start;

            var sellAmountLabel = CreateLabel("OpenedSummaryTotals.SellAmountsString", "Sell Amount : {0}");
            sellAmountLabel.VerticalOptions = LayoutOptions.Center;
            sellAmountLabel.HorizontalOptions = LayoutOptions.EndAndExpand;

            var amountsRow = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children = { buyAmountLabel, sellAmountLabel }
            };

            // Net amounts
            var netAmountLabel = CreateLabel("OpenedSummaryTotals.NetAmountsString", "Net Amount : {0}");
            netAmountLabel.VerticalOptions = LayoutOptions.Center;
            netAmountLabel.HorizontalOptions = LayoutOptions.Start;

            var netAmountBRLabel = CreateLabel("OpenedSummaryTotals.NetAmountBRString", "Net Amount (BR) : {0}");
            netAmountBRLabel.VerticalOptions = LayoutOptions.Center;
            netAmountBRLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
            netAmountBRLabel.SetBinding(IsVisibleProperty, "PercentageFeatureEnabled");

            var netAmountsRow = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children = { netAmountLabel, netAmountBRLabel }
            };

            var netAmountSBLabel = CreateLabel("OpenedSummaryTotals.NetAmountSBString", "Net Amount (SB) : {0}");
            netAmountSBLabel.VerticalOptions = LayoutOptions.Center;
            netAmountSBLabel.HorizontalOptions = LayoutOptions.Start;
            netAmountSBLabel.SetBinding(IsVisibleProperty, "PercentageFeatureEnabled");

            var netPLBRLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Children =
                {
                    CreateLabel("OpenedSummaryTotals.Dummy", "Net {0} (BR):", shortPnLConverter),
                    CreateLabel("OpenedSummaryTotals.NetPLBRString")
                }
            };
            netPLBRLayout.SetBinding(IsVisibleProperty, "PercentageFeatureEnabled");

            var netAmountSBRow = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children = { netAmountSBLabel, netPLBRLayout }
            };

            // Net P&L (SB) and net value (BR)
            var netPLSBLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                Children =
                {
                    CreateLabel("OpenedSummaryTotals.Dummy", "Net {0} (SB):", shortPnLConverter),
                    CreateLabel("OpenedSummaryTotals.NetPLSBString")
                }
            };
            netPLSBLayout.SetBinding(IsVisibleProperty, "PercentageFeatureEnabled");

            var netValueBRLabel = CreateLabel("OpenedSummaryTotals.NetValueBRString", "Net Value (BR) : {0}");
            netValueBRLabel.VerticalOptions = LayoutOptions.Center;
            netValueBRLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
            netValueBRLabel.SetBinding(IsVisibleProperty, "PercentageFeatureEnabled");

            var netValueRow = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children = { netPLSBLayout, netValueBRLabel }
            };

            var totalsLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Children = { dealsRow, buySellPnLRow, amountsRow, netAmountsRow, netAmountSBRow, netValueRow }
            };
            totalsLayout.SetBinding(IsVisibleProperty, "TotalIsVisible");

            var expandIcon = new Image
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            expandIcon.SetBinding(Image.SourceProperty, "TotalExpandIconSource");

            var expandTapGestureRecognizer = new TapGestureRecognizer();
            expandTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, "IsExpandedTapGestureRecognizerCommand");

            var totalsContainer = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    new StackLayout { Children = { expandIcon } },
                    totalsLayout
                }
            };
            totalsContainer.GestureRecognizers.Add(expandTapGestureRecognizer);

            var totalsFrame = new Frame
            {
                HasShadow = false,
                Padding = new Thickness(5, 0, 5, 0),
                Margin = new Thickness(5),
                BorderColor = Color.DarkGray,
                CornerRadius = 5,
                Content = totalsContainer
            };

            Content = new StackLayout
            {
                Children =
                {
                    new ConnectionViewPage(),
                    iOsSearchBar,
                    OpenedSummaryListView,
                    totalsFrame
                }
            };
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (BindingContext == null)
                return;
            // Other context types are ignored, leaving any earlier view model in place.
            if (!(BindingContext is OpenedSummaryViewModel vm))
                return;
            OpenedSummaryViewModel = vm;
        }

        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            OpenedSummaryViewModel.OpenedSummaryDictionary.FilterScripts(e.NewTextValue);
        }

        private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
        }
    }
}
