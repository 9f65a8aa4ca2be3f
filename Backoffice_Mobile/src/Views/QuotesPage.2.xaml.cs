/*
 * Code-behind for the quotes list. It picks templates per platform, toggles close-price visibility
 * from a toolbar button, and forwards search text to the QuotesViewModel in BindingContext. On
 * UWP, tapping a quote copies the selected item's Quote DTO into SelectedItemOnTapped and starts
 * the new-quote flow through OpenNewQuotesViewModel. A nested SearchHandler matches quote symbols
 * for a shell search box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Backoffice_Mobile.MessagePack;
using Backoffice_Mobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuotesPage : ContentPage
    {
        #region Constructor
        public QuotesPage()
        {
            InitializeComponent();

            #region WorkaroundForStaticResourceCrash
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                case Device.iOS:
                    QoutesListView.ItemTemplate = (DataTemplate)Resources["QuotesListViewMobileTemplate"];
                    QoutesListView.SelectionGesture = (Syncfusion.ListView.XForms.TouchGesture)Resources["DoubleTapSelectionGesture"];
                    break;
                case Device.UWP:
                    QoutesListView.ItemTemplate = (DataTemplate)Resources["QuotesListViewDesktopTemplate"];
                    // UWP gets a tap command instead of the double-tap selection gesture used on
                    // mobile.
                    QoutesListView.TapCommand = new Command(async (e) =>
                    {
                        if (Device.RuntimePlatform == Device.UWP)
                        {
                            ToolbarItem toolbarItem = new ToolbarItem { };

                            QuotesViewModel vm = (QuotesViewModel)BindingContext;

                            // The DTO is read on a worker thread, then BeginInvokeOnMainThread
                            // runs the null check and OpenNewQuotesViewModel on the UI thread.
                            // SelectedItem must implement IObjectModel<Quote> or the cast throws.
                            // A new empty ToolbarItem is passed, not one taken from the page.
                            await Task.Run(() =>
                            {
                                vm.SelectedItemOnTapped = ((IObjectModel<Quote>)vm.SelectedItem).DTO;

                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    if (vm.SelectedItemOnTapped != null)
                                    {
                                        vm.OpenNewQuotesViewModel(vm.NewQuotesProcess, vm.SelectedItemOnTapped, toolbarItem);
                                    }
                                });
                            });
                        }
                    });
                    break;
                default:
                    break;
            }
            #endregion
        }
        #endregion

        #region Event Handlers
        private void QoutesListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }

        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            ((QuotesViewModel)BindingContext).Filter(e.NewTextValue);
        }

        /// <summary>
        /// Flips IsClosePriceHidden and sets the toolbar icon to match the new state: false becomes
        /// true and shows ic_quotes_close.png, while true becomes false and shows
        /// ic_quotes_all.png.
        /// </summary>
        private void CustomBarItem_Clicked(object sender, EventArgs e)
        {
            ((QuotesViewModel)BindingContext).IsClosePriceHidden = ((QuotesViewModel)BindingContext).IsClosePriceHidden == false;
            ToolbarItem toolbarItem = (ToolbarItem)sender;
            toolbarItem.IconImageSource = ((QuotesViewModel)BindingContext).IsClosePriceHidden == true ? "ic_quotes_close.png" : "ic_quotes_all.png";
        }
        #endregion

        #region Custome SearchHandler

        public class CustomeSearchHandler : SearchHandler
        {
            public CustomeSearchHandler(ListView list)
            {
                ShowsResults = true;
                Placeholder = "Search here...";
                DisplayMemberPath = "Symbol";
                // When no QuotesViewModel is bound to the handler, the null-conditional leaves
                // ItemsSource null.
                ItemsSource = (BindingContext as QuotesViewModel)?.Quotes;
                ItemTemplate = new DataTemplate(() => {
                    Grid grid = new Grid();
                    grid.Margin = new Thickness(10, 0, 10, 0);
                    // Two equal star columns put the symbol on the left and the bid price,
                    // formatted by StringPriceConverter, on the right.
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                    Label lbl1 = new Label();
                    lbl1.VerticalOptions = LayoutOptions.StartAndExpand;
                    lbl1.HorizontalOptions = LayoutOptions.Start;
                    lbl1.FontSize = 16;
                    lbl1.SetBinding(Label.TextProperty, new Binding("Symbol"));
                    Grid.SetColumn(lbl1, 0);
                    grid.Children.Add(lbl1);

                    Label lbl2 = new Label();
                    lbl2.VerticalOptions = LayoutOptions.StartAndExpand;
                    lbl2.FontSize = 12;
                    lbl2.HorizontalOptions = LayoutOptions.End;
                    lbl2.SetBinding(Label.TextProperty, new Binding("CurrentPrice.Bid", BindingMode.Default, new StringPriceConverter()));
                    Grid.SetColumn(lbl2, 1);
                    grid.Children.Add(lbl2);

                    return grid;
                });
            }

            protected override void OnQueryChanged(string oldValue, string newValue)
            {
                var quotes = (BindingContext as QuotesViewModel)?.Quotes;
                // A null or empty query, or no bound QuotesViewModel, leaves ItemsSource
                // unchanged, so the previous results stay. Matching uppercases both sides, so the
                // query "eur" keeps "EURUSD" and "USDEUR".
                if (quotes != null && !string.IsNullOrEmpty(newValue))
                {
                    ItemsSource = quotes.Where(q => q.Symbol.ToUpper().Contains(newValue.ToUpper())).ToList();
                }
            }
            #endregion
        }
    }
}
