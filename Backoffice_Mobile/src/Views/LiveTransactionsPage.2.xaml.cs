/*
 * Code-behind for the live transactions page. The listType picker's SelectedIndex chooses the
 * mode: 0 for open positions and 1 for orders. Taps open a popup or a detail page for the tapped
 * row, and the search bar filters the view model's Openpositiondata. When no picker index matches,
 * taps and searches do nothing except clear the tapped selection.
 */
using Backoffice_Mobile.Items;
using Backoffice_Mobile.Services;
using Backoffice_Mobile.ViewModels;
using Backoffice_Mobile.Views.DealsPage;
using Backoffice_Mobile.Views.OrdersPage;
using System;
using System.Linq;
using Xamarin.Forms;

namespace Backoffice_Mobile.Views
{
    public partial class LiveTransactionsPage : ContentPage
    {
        /// <summary>
        /// Hides the Shell search box. Its query override only calls the base, and the constructor
        /// ignores the list it is given.
        /// </summary>
        public class CustomeSearchHandler : SearchHandler
        {
            public CustomeSearchHandler(ListView list)
            {
                SearchBoxVisibility = SearchBoxVisibility.Hidden;
            }

            protected override void OnQueryChanged(string oldValue, string newValue)
            {
                base.OnQueryChanged(oldValue, newValue);
            }
        }

        public LiveTransactionsPage()
        {
            InitializeComponent();
        }

        #region Refreshing_of_Data_when_Message_Tap
        private void ViewCell_Tapped(object sender, EventArgs e)
        {
            // In mode 0 the tapped position goes to the popup. In mode 1 the order detail page is
            // pushed. A BindingContext of another type arrives there as null.
            switch (listType.SelectedIndex)
            {
                case 0:
                    LiveOpenPosition_Item livedeal;
                    livedeal = ((ViewCell)sender).BindingContext as LiveOpenPosition_Item;
                    popupLayout.ShowPopup(livedeal);
                    break;
                case 1:
                    LiveOrder_Item liveorder;
                    liveorder = ((ViewCell)sender).BindingContext as LiveOrder_Item;
                    // PushAsync is not awaited, so the handler returns before navigation
                    // completes.
                    Shell.Current.Navigation.PushAsync(new OrderDetailPage(liveorder));
                    break;
                default:
                    break;
            }

        }
        private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;
            // The item is cast to the type of the current mode, and a mismatch passes null to the
            // detail page. With any other index, nothing is pushed.
            switch (listType.SelectedIndex)
            {
                case 0:
                    LiveOpenPosition_Item position = e.Item as LiveOpenPosition_Item;
                    Shell.Current.Navigation.PushAsync(new DealDetailPage(position));
                    
                    break;
                case 1:
                    LiveOrder_Item order = e.Item as LiveOrder_Item;
                    Shell.Current.Navigation.PushAsync(new OrderDetailPage(order));
                    break;
            }
            ((ListView)sender).SelectedItem = null;

        }
        #endregion Refreshing_of_Data_when_Message_Tap

        #region SearchBar_Text_Filter
        /// <summary>
        /// SearchBar addded to filter the data based upon search text.
        /// Invoked after the changing text in search and filters the matched group contents in the list.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Each mode restores the full collection on empty text when it has rows. With no rows,
            // ItemsSource is left as it was.
            switch (listType.SelectedIndex)
            {
                case 0:
                    var positiondata = _livetvm.Openpositiondata;
                    if (e.NewTextValue == "")
                    {
                        if (positiondata.Count > 0)
                        {
                            lstView.ItemsSource = positiondata;
                            return;
                        }
                    }
                    if (positiondata.Count > 0)
                    {
                        // The filter is deferred and runs again whenever the list enumerates it.
                        // SymbolName, UserName and the numeric fields are lower-cased on both
                        // sides. Id and UserIdAccountId are compared as typed. Numbers are
                        // formatted with the current culture, so searching "1.25" finds an
                        // OpenedPrice of 1.25 only where the decimal separator is a dot.
                        lstView.ItemsSource = positiondata.Where(i => (i.SymbolName.ToLower()).Contains(e.NewTextValue.ToLower())
                        || (i.UserName.ToLower()).Contains(e.NewTextValue.ToLower())
                         || (i.Id.ToString()).Contains(e.NewTextValue)
                         || (i.UserIdAccountId.ToString()).Contains(e.NewTextValue)
                         || i.Volume.ToString().ToLower().Contains(e.NewTextValue.ToLower())
                         || i.Action.ToString().ToLower().Contains(e.NewTextValue.ToLower())
                         || i.OpenedPrice.ToString().ToLower().Contains(e.NewTextValue.ToLower())
                         || i.CurrentPrice.ToString().ToLower().Contains(e.NewTextValue.ToLower())
                         || i.Profit.ToString().ToLower().Contains(e.NewTextValue.ToLower())
                         || i.TotalMargin.ToString().ToLower().Contains(e.NewTextValue.ToLower())
                         || i.Commission.ToString().ToLower().Contains(e.NewTextValue.ToLower())
                         || i.Swap.ToString().ToLower().Contains(e.NewTextValue.ToLower())
                         || i.ConvertionRate.ToString().ToLower().Contains(e.NewTextValue.ToLower()));

                    }
                    break;

                case 1:
                    // This mode reads the same Openpositiondata collection as mode 0 and applies
                    // the same field comparisons.
                    var orderdata = _livetvm.Openpositiondata;
                    if (e.NewTextValue == "")
                    {
                        if (orderdata.Count > 0)
                        {
                            lstView.ItemsSource = orderdata;
                            return;
                        }
                    }
                    if (orderdata.Count > 0)
                    {
                        // The predicate is identical to mode 0's, so a given text yields the same
                        // rows in both modes.
                        lstView.ItemsSource = orderdata.Where(i => (i.SymbolName.ToLower()).Contains(e.NewTextValue.ToLower())
                        || (i.UserName.ToLower()).Contains(e.NewTextValue.ToLower())
                        || (i.Id.ToString()).Contains(e.NewTextValue)
                        || (i.UserIdAccountId.ToString()).Contains(e.NewTextValue)
                        || i.Volume.ToString().ToLower().Contains(e.NewTextValue.ToLower())
                        || i.Action.ToString().ToLower().Contains(e.NewTextValue.ToLower())
                        || i.OpenedPrice.ToString().ToLower().Contains(e.NewTextValue.ToLower())
                        || i.CurrentPrice.ToString().ToLower().Contains(e.NewTextValue.ToLower())
                        || i.Profit.ToString().ToLower().Contains(e.NewTextValue.ToLower())
                        || i.TotalMargin.ToString().ToLower().Contains(e.NewTextValue.ToLower())
                        || i.Commission.ToString().ToLower().Contains(e.NewTextValue.ToLower())
                        || i.Swap.ToString().ToLower().Contains(e.NewTextValue.ToLower())
                        || i.ConvertionRate.ToString().ToLower().Contains(e.NewTextValue.ToLower()));
                    }
                    break;
            }


        }

        #endregion SearchBar_Text_Filter
       
    }
}
