/*
 * Code-behind for the closed-summary list. Tapping a cell shows a popup for that row. A search bar
 * filters the view model's Client_Data by text. A toolbar button asks for confirmation and then
 * runs the view model's liquidation. The nested search handler hides the Shell search box and
 * ignores its list argument.
 */
using System;
using System.Linq;
using Backoffice_Mobile.Items;
using Backoffice_Mobile.ViewModels;
using Xamarin.Forms;
using static Backoffice_Mobile.Classes.Enums;

namespace Backoffice_Mobile.Views
{
    public partial class ClosedSummaryPage : ContentPage
    {
        public ClosedSummaryPage()
        {
            InitializeComponent();
        }

        public class CustomeSearchHandler : SearchHandler
        {
            public CustomeSearchHandler(ListView list)
            {
                SearchBoxVisibility = SearchBoxVisibility.Hidden;
            }

            /// <summary>
            /// Only forwards to the base handler, so Shell queries filter nothing here.
            /// </summary>
            protected override void OnQueryChanged(string oldValue, string newValue)
            {
                base.OnQueryChanged(oldValue, newValue);
            }
        }



        #region Refreshing_of_Data_when_Message_Tap
        private void ViewCell_Tapped(object sender, EventArgs e)
        {
            // When the cell's BindingContext is not a ClosedSummary_Item, `as` gives null and the
            // popup is shown with null.
            ClosedSummary_Item clsuumry = ((ViewCell)sender).BindingContext as ClosedSummary_Item;
            popupLayout.ShowPopup(clsuumry);
        }
        private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;
            // Clearing the selection removes the highlight that the tap leaves on the row.
            lstView.SelectedItem = null;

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
            // With empty text and rows present, the full collection is restored. When the
            // collection is empty, neither branch runs and ItemsSource is left unchanged.
            var currencydata = _clsdevm.Client_Data;

            if (e.NewTextValue == "")
            {
                if (currencydata.Count > 0)
                {
                    lstView.ItemsSource = currencydata;
                    return;
                }

            }

            if (currencydata.Count > 0)
            {
                // Where is deferred, so the filter runs again each time the list enumerates
                // ItemsSource. Account, MoneyCurrency, ClosedPriceChange and PriceChange are
                // compared in lower case. The two dealer price fields are compared as typed, so
                // they are case-sensitive. For example, "eur" matches a MoneyCurrency of "EUR".
                lstView.ItemsSource = currencydata.Where(i => (i.Account.ToString()).ToLower().Contains(e.NewTextValue.ToLower())
                 || (i.MoneyCurrency.ToLower()).Contains(e.NewTextValue.ToLower())
                 || (i.DealerOpenPriceChange.ToString()).Contains(e.NewTextValue)
                 || i.DealerClosedPriceChange.Contains(e.NewTextValue)
                 || i.ClosedPriceChange.ToString().ToLower().Contains(e.NewTextValue.ToLower())
                 || i.PriceChange.ToString().ToLower().Contains(e.NewTextValue.ToLower()));

            }
        }

        #endregion SearchBar_Text_Filter
      
        #region Close_Summary_Liquidation
        /// <summary>
        /// ClosedSummary Liquidation button click event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void CustomBarItem_Clicked(object sender, EventArgs e)
        {
            // Liquidation runs only when the user picks Yes.
            bool answer = await AlertMessages.AlertYesNo("groupLookupBtnMessage_ClosingPrice".Localize(), "common_areyousureyouWanttoexit".Localize(), "Yes".Localize(), "No".Localize());
            if (answer)
                await _clsdevm.OnCloseSummaryLiquidationAsync();
        }
        #endregion Close_Summary_Liquidation

    }
}
