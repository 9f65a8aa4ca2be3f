/*
 * Shows the shared live-users view model in a list and lets the user filter it by text. On Android
 * a Shell search handler holding the list view does the filtering; on other platforms an in-page
 * search bar does it, and a view model flag records which one is in use. Both paths keep users
 * whose DisplayText contains the query, ignoring case, and give back the full collection when the
 * query is empty. Tapping a row toggles its IsExpanded state, and on iOS the tapped cell is also
 * resized.
 */
using Backoffice_Mobile.Classes;
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LiveUsersPage : ContentPage
    {
        public LiveUsersPage()
        {
            InitializeComponent();
            // The binding context is the locator's shared instance, so the bindings and the
            // handlers below use the same LiveUsersDictionary and LockObj.
            BindingContext = ApplicationManager.viewModelLocator.LiveUsersViewModel;

            if (Device.RuntimePlatform == Device.Android)
            {
                // The handler is given LiveUsersListView so it can replace the list's ItemsSource
                // itself when the query changes.
                this.SetValue(Shell.SearchHandlerProperty, new CustomeSearchHandler(LiveUsersListView)
                {
                    Placeholder = "Search by Name or ID",
                    SearchBoxVisibility = Xamarin.Forms.SearchBoxVisibility.Collapsible
                });
                // The flag is false here, where the Shell handler searches, and true on every
                // other platform.
                ApplicationManager.viewModelLocator.LiveUsersViewModel.iOsSearchBarIsVisible = false;
            }
            else
            {
                ApplicationManager.viewModelLocator.LiveUsersViewModel.iOsSearchBarIsVisible = true;
            }
        }

        /// <summary>
        /// iOS fix (Large height cell + Expanded state shows on top of next taped cell)
        /// </summary>
        private void ViewCell_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (Device.RuntimePlatform == Device.iOS)
                {
                    if (sender is ViewCell cell)
                    {
                        // ForceUpdateSize makes the cell measure itself again, so its height
                        // follows the content after it expands or collapses.
                        cell?.ForceUpdateSize();
                    }
                }
            }
            catch (Exception exc)
            {
                ApplicationManager.HandleException(exc, "Empty");
            }
        }

        private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                // The cast assumes each tapped item is a LiveUserItem; any other type throws, and
                // the catch below handles it.
                var liveUser = (Items.LiveUserItem)e.Item;

                // For example, a collapsed row becomes expanded when tapped, and a second tap
                // collapses it again.
                liveUser.IsExpanded = !liveUser.IsExpanded;
            }
            catch (Exception exc)
            {
                ApplicationManager.HandleException(exc, "Empty");
            }
        }

        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // If the collection is null or empty, ItemsSource is left as it was.
                if (ApplicationManager.viewModelLocator.LiveUsersViewModel.LiveUsersDictionary != null && ApplicationManager.viewModelLocator.LiveUsersViewModel.LiveUsersDictionary.Count() > 0)
                {
                    if (!string.IsNullOrEmpty(iOsSearchBar.Text))
                    {
                        lock (ApplicationManager.viewModelLocator.LiveUsersViewModel.LockObj)
                        {
                            // Both strings are lowercased, so the query "ann" matches a
                            // DisplayText of "Joanna 42". Null entries are skipped, and ToList
                            // builds a fixed copy while the view model's lock is held.
                            LiveUsersListView.ItemsSource = ApplicationManager.viewModelLocator.LiveUsersViewModel.LiveUsersDictionary.Where(x => x != null && x.DisplayText.ToLower().Contains(iOsSearchBar.Text.ToLower())).ToList();
                        }
                    }
                    else
                    {
                        // An empty query gives the list the collection itself rather than a copy,
                        // and this branch takes no lock.
                        LiveUsersListView.ItemsSource = ApplicationManager.viewModelLocator.LiveUsersViewModel.LiveUsersDictionary;
                    }
                }
            }
            catch (Exception exc)
            {
                ApplicationManager.HandleException(exc, "Empty");
            }
        }

        /// <summary>
        /// Does the same filtering as SearchBar_TextChanged, but reads the query from newValue
        /// instead of a search bar.
        /// </summary>
        public class CustomeSearchHandler : SearchHandler
        {
            private readonly ListView list;

            public CustomeSearchHandler(ListView list)
            {
                this.list = list;
            }

            protected override void OnQueryChanged(string oldValue, string newValue)
            {
                try
                {
                    base.OnQueryChanged(oldValue, newValue);

                    // The first change, from a null query to no text, is ignored; the first letter
                    // typed and later edits filter or restore the list.
                    if (oldValue == null && string.IsNullOrEmpty(newValue)) return;

                    if (ApplicationManager.viewModelLocator.LiveUsersViewModel.LiveUsersDictionary != null && ApplicationManager.viewModelLocator.LiveUsersViewModel.LiveUsersDictionary.Count() > 0)
                    {
                        if (!string.IsNullOrEmpty(newValue))
                        {
                            lock (ApplicationManager.viewModelLocator.LiveUsersViewModel.LockObj)
                            {
                                // This is the same case-insensitive substring filter, taken under
                                // the same lock, as the one on the in-page search bar.
                                list.ItemsSource = ApplicationManager.viewModelLocator.LiveUsersViewModel.LiveUsersDictionary.Where(x => x != null && x.DisplayText.ToLower().Contains(newValue.ToLower())).ToList();
                            }
                        }
                        else
                        {
                            list.ItemsSource = ApplicationManager.viewModelLocator.LiveUsersViewModel.LiveUsersDictionary;
                        }
                    }
                }
                catch (Exception exc)
                {
                    ApplicationManager.HandleException(exc, "Empty");
                }
            }
        }
    }
}
