/*
 * Shows the live transactions list bound to the shared view model and lets the user filter it by
 * order ID. On Android the filter is a Shell search handler attached to the page; on other
 * platforms the view model's iOsSearchBarIsVisible flag is set and SearchBar_TextChanged filters
 * from iOsSearchBar. Both paths use the same rule: a case-insensitive substring match on the text
 * of TicketOrderId, with empty text restoring the full collection, and nothing changes while the
 * collection is null or has no elements. Tapping an item flips its IsExpanded flag, and on iOS the
 * tapped cell is also re-measured. Exceptions in the handlers go to
 * ApplicationManager.HandleException.
 */
using System;
using System.Linq;
using Backoffice_Mobile.Classes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LiveTransactionsPage : ContentPage
    {
        public LiveTransactionsPage()
        {
            InitializeComponent();

            // The page binds to the same view model instance that the locator hands out, so the
            // flag set below and the collection read by both filters are shared state.
            BindingContext = ApplicationManager.viewModelLocator.LiveTransactionsViewModel;

            #region Search Bar Handler
            if (Device.RuntimePlatform == Device.Android)
            {
                // The handler gets the list view itself because it replaces ItemsSource directly
                // rather than going through binding.
                Shell.SetSearchHandler(this, new CustomeSearchHandler(LiveTransactionsListView)
                {
                    Placeholder = "Search by Order ID",
                    SearchBoxVisibility = SearchBoxVisibility.Collapsible
                });

                // The flag is cleared on Android, where the Shell handler filters, and set on
                // every other platform, so each platform uses one search path.
                ApplicationManager.viewModelLocator.LiveTransactionsViewModel.iOsSearchBarIsVisible = false;
            }
            else
                ApplicationManager.viewModelLocator.LiveTransactionsViewModel.iOsSearchBarIsVisible = true;
            #endregion
        }

        private void ViewCell_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (Device.RuntimePlatform == Device.iOS)
                {
                    var cell = sender as ViewCell;
                    // ForceUpdateSize asks the list to re-measure this cell, so a height change
                    // after expanding can take effect; it is only done on iOS.
                    cell?.ForceUpdateSize();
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
                var item = e.Item as Items.LiveTransactionItem;
                // Each tap flips the flag, so a second tap on the same item returns it to its
                // earlier state.
                item.IsExpanded = !item.IsExpanded;
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
            }
        }

        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                //List Livetransactions view if the dictionary and placed orders list contains elements.
                if (ApplicationManager.viewModelLocator.LiveTransactionsViewModel.LiveTransactionsDictionary != null &&
                    ApplicationManager.viewModelLocator.LiveTransactionsViewModel.LiveTransactionsDictionary.Count() > 0)
                {
                    // Example: typing "12" keeps orders 3125 and 912, because the number's
                    // ToString text is searched as a substring after both sides are lowercased.
                    if (!String.IsNullOrEmpty(iOsSearchBar.Text))
                    {
                        LiveTransactionsListView.ItemsSource = ApplicationManager.viewModelLocator.LiveTransactionsViewModel.LiveTransactionsDictionary
                            .Where(x => x.TicketOrderId.ToString().ToLower().Contains(iOsSearchBar.Text.ToLower())).ToList();
                    }
                    else
                    {
                        // Clearing the text restores the view model's own collection rather than a
                        // filtered copy.
                        LiveTransactionsListView.ItemsSource = ApplicationManager.viewModelLocator.LiveTransactionsViewModel.LiveTransactionsDictionary;
                    }
                }
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
            }
        }

        /// <summary>
        /// A Shell search handler that filters the list view passed to its constructor, using the
        /// same rule as SearchBar_TextChanged.
        /// </summary>
        public class CustomeSearchHandler : SearchHandler
        {
            // List view whose items are filtered
            private readonly ListView list;
            public CustomeSearchHandler(ListView list)
            {
                //Assigned current listview to new object in constructor parameter
                this.list = list;
            }

            //override method to handle listview search filtering functionality
            protected override void OnQueryChanged(string oldValue, string newValue)
            {
                try
                {
                    // The base handling runs before the early return below, so it still runs for
                    // the first notification.
                    base.OnQueryChanged(oldValue, newValue);

                    // A null old value with no new text means the handler's first query
                    // notification, before anything was typed, so no filtering happens.
                    if (oldValue == null && String.IsNullOrEmpty(newValue))
                        return;

                    //List Livetransactions view if the dictionary and placed orders list contains elements.
                    if (ApplicationManager.viewModelLocator.LiveTransactionsViewModel.LiveTransactionsDictionary != null &&
                        ApplicationManager.viewModelLocator.LiveTransactionsViewModel.LiveTransactionsDictionary.Count() > 0)
                    {
                        // Each new query filters the full collection again, so deleting characters
                        // widens the results.
                        if (!String.IsNullOrEmpty(newValue))
                        {
                            list.ItemsSource = ApplicationManager.viewModelLocator.LiveTransactionsViewModel.LiveTransactionsDictionary
                                .Where(x => x.TicketOrderId.ToString().ToLower().Contains(newValue.ToLower())).ToList();
                        }
                        else
                        {
                            // An empty query puts the unfiltered collection back on the list.
                            list.ItemsSource = ApplicationManager.viewModelLocator.LiveTransactionsViewModel.LiveTransactionsDictionary;
                        }
                    }
                }
                catch (Exception e)
                {
                    ApplicationManager.HandleException(e, "Empty");
                }
            }
        }
    }
}
