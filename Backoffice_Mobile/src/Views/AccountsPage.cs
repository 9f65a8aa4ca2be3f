/*
 * Filters the accounts page's client and dealer lists by a case-insensitive substring match on
 * each item's DisplayText, using one of two search paths chosen by platform. On Android the
 * constructor attaches a Shell search handler that holds both list views and filters them together
 * from one query. On other platforms it sets view model flags so two separate search bars are
 * shown, and each bar's TextChanged handler filters one list. Both paths read the dictionaries
 * from the shared AccountsViewModel. When there is text they replace ItemsSource with a filtered
 * list, and when the text is empty they restore the dictionary's Values.
 */
using Backoffice_Mobile.Classes;
using Backoffice_Mobile.Views;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountsPage : TabbedPage
    {
        /// <summary>
        /// Shell search handler attached only on Android; it keeps both list views so a single
        /// query filters clients and dealers at once.
        /// </summary>
        public class CustomeSearchHandler : SearchHandler
        {
            private readonly ListView Clientslist;
            private readonly ListView Dealerslist;

            public CustomeSearchHandler(ListView clientslist, ListView dealerslist)
            {
                Clientslist = clientslist;
                Dealerslist = dealerslist;
            }

            protected override void OnQueryChanged(string oldValue, string newValue)
            {
                try
                {
                    base.OnQueryChanged(oldValue, newValue);

                    // A first change from a null old value to no text is ignored and the full
                    // lists bound from XAML stay in place; the first letter typed filters, and
                    // later clears arrive as an empty string and reach the reset branch below.
                    if (oldValue == null && string.IsNullOrEmpty(newValue)) return;

                    if (!string.IsNullOrEmpty(newValue))
                    {
                        if (ApplicationManager.viewModelLocator.AccountsViewModel.ClientsDictionary != null && ApplicationManager.viewModelLocator.AccountsViewModel.ClientsDictionary.Count() > 0)
                        {
                            // Both sides are lowered before Contains, so the query "Ab" matches
                            // DisplayText "ABBOTT 12". ToList gives a new list for ItemsSource. A
                            // null or empty dictionary leaves that list's current ItemsSource
                            // untouched.
                            Clientslist.ItemsSource = ApplicationManager.viewModelLocator.AccountsViewModel.ClientsDictionary.Values.Where(x => x.DisplayText.ToLower().Contains(newValue.ToLower())).ToList();
                        }
                        if (ApplicationManager.viewModelLocator.AccountsViewModel.DealersDictionary != null && ApplicationManager.viewModelLocator.AccountsViewModel.DealersDictionary.Count() > 0)
                        {
                            Dealerslist.ItemsSource = ApplicationManager.viewModelLocator.AccountsViewModel.DealersDictionary.Values.Where(x => x.DisplayText.ToLower().Contains(newValue.ToLower())).ToList();
                        }
                    }
                    else
                    {
                        // An emptied query puts back the full sets by binding the dictionaries'
                        // Values directly.
                        Clientslist.ItemsSource = ApplicationManager.viewModelLocator.AccountsViewModel.ClientsDictionary.Values;
                        Dealerslist.ItemsSource = ApplicationManager.viewModelLocator.AccountsViewModel.DealersDictionary.Values;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from filtering is routed to HandleException instead of
                    // escaping the event.
                    ApplicationManager.HandleException(ex, "Empty");
                }
            }

        }

        public AccountsPage()
        {
            InitializeComponent();

            // XAML bindings, including the search bar visibility flags set below, read from this
            // shared view model.
            BindingContext = ApplicationManager.viewModelLocator.AccountsViewModel;

            // Android uses the Shell search box, while other platforms use the per-tab search bars
            // declared in XAML.
            if (Device.RuntimePlatform == Device.Android)
            {
                Shell.SetSearchHandler(this, new CustomeSearchHandler(ClientsListView, DealersListView)
                {
                    Placeholder = "Search by Name or ID",
                    SearchBoxVisibility = SearchBoxVisibility.Collapsible
                });

                // Per-tab bars are hidden because the Shell search box already covers both lists.
                ApplicationManager.viewModelLocator.AccountsViewModel.iOsClientsSearchBarIsVisible = false;
                ApplicationManager.viewModelLocator.AccountsViewModel.iOsDealersSearchBarIsVisible = false;
            }
            else
            {
                // No Shell handler is attached on this path, so each tab shows its own search bar.
                ApplicationManager.viewModelLocator.AccountsViewModel.iOsClientsSearchBarIsVisible = true;
                ApplicationManager.viewModelLocator.AccountsViewModel.iOsDealersSearchBarIsVisible = true;
            }
        }
        /// <summary>
        /// Clients tab search bar handler. It filters only ClientsListView and has no
        /// null-old-value check, so any empty text resets the list.
        /// </summary>
        private void ClientsSearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(iOsClientsSearchBar.Text))
                {
                    if (ApplicationManager.viewModelLocator.AccountsViewModel.ClientsDictionary != null && ApplicationManager.viewModelLocator.AccountsViewModel.ClientsDictionary.Count() > 0)
                    {
                        ClientsListView.ItemsSource = ApplicationManager.viewModelLocator.AccountsViewModel.ClientsDictionary.Values.Where(x => x.DisplayText.ToLower().Contains(iOsClientsSearchBar.Text.ToLower())).ToList();
                    }
                }
                else
                {
                    ClientsListView.ItemsSource = ApplicationManager.viewModelLocator.AccountsViewModel.ClientsDictionary.Values;
                }
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
            }
        }
        /// <summary>
        /// Dealers tab counterpart of the clients handler, reading iOsDealersSearchBar and
        /// filtering only DealersListView.
        /// </summary>
        private void DealersSearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(iOsDealersSearchBar.Text))
                {
                    if (ApplicationManager.viewModelLocator.AccountsViewModel.DealersDictionary != null && ApplicationManager.viewModelLocator.AccountsViewModel.DealersDictionary.Count() > 0)
                    {
                        DealersListView.ItemsSource = ApplicationManager.viewModelLocator.AccountsViewModel.DealersDictionary.Values.Where(x => x.DisplayText.ToLower().Contains(iOsDealersSearchBar.Text.ToLower())).ToList();
                    }
                }
                else
                {
                    DealersListView.ItemsSource = ApplicationManager.viewModelLocator.AccountsViewModel.DealersDictionary.Values;
                }
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
            }
        }
    }
}
