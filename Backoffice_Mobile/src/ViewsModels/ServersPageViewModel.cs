/*
 * Backs a broker-picker page: typing into the search text filters the brokers held by
 * ApplicationManager, and picking a result makes it the selected broker and returns to the
 * previous page. Each change of SearchText reruns PerformSearch, which rebuilds SearchResults from
 * ApplicationManager.Brokers. The refresh command reloads the brokers through ApplicationManager,
 * disables command execution while the load runs, then clears IsRefreshing. Selecting a name
 * initializes that broker, copies it to the login view model's SelectedServer and navigates back.
 */
using Backoffice_Mobile.BLL.Util;
using Backoffice_Mobile.Classes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Backoffice_Mobile.ViewsModels
{
    public class ServersPageViewModel : BasePageViewModel
    {
        #region Fields

        private bool _IsRefreshing;
        #endregion

        #region Public Properties

        public ICommand RefreshServersCommand { get; private set; }
        public bool IsRefreshing
        {
            get { return _IsRefreshing; }
            set { if (_IsRefreshing != value) SetProperty(ref _IsRefreshing, value); }
        }

        private string _searchText;
        public string SearchText
        {
            get
            {
                return _searchText;
            }
            set
            {
                // Only a changed value starts a new search, so setting the same text twice does
                // not rebuild the results.
                if (_searchText != value)
                {
                    SetProperty(ref _searchText, value);

                    PerformSearch(_searchText);
                }
            }
        }

        public void PerformSearch(string query)
        {
            try
            {
                // A query needs at least three characters. Shorter, null or empty queries and a
                // null broker dictionary all fall through to clearing SearchResults.
                if (query != null && query.Length > 2)
                {
                    if (ApplicationManager.Brokers is not null)
                    {
                        // Matching is a case-insensitive substring test against the company name
                        // or any keyword, and the results are company names sorted alphabetically;
                        // for example "abc" matches "ABC Trading" and also a broker with the
                        // keyword "xabcx".
                        SearchResults = ApplicationManager.Brokers.Values
                        .OrderBy(broker => broker.CompanyName)
                        .Where(broker => broker.CompanyName.ToLower().Contains(query.ToLower()) || broker.Keywords.Any(ur => ur.ToLower().Contains(query.ToLower())))
                        .Select(broker => broker.CompanyName).ToList();
                        // Returning here skips the reset below; an exception is instead reported
                        // and the results are cleared.
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }

            SearchResults = null;
        }

        private List<string> searchResults;
        public List<string> SearchResults
        {
            get
            {
                return searchResults;
            }

            set
            {
                searchResults = value;
                SetProperty(ref searchResults, value);
            }
        }

        #endregion

        #region Ctor

        public ServersPageViewModel()
        {
            RefreshServersCommand = new Command(HandleRefreshServersCommand, CanExecute);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Commands stay disabled while the load runs, since CanExecute reads CanExecuteCommands.
        /// </summary>
        private async void HandleRefreshServersCommand(object obj)
        {
            CanExecuteCommands = false;
            await RefreshServersAsync();
            CanExecuteCommands = true;
        }

        private async Task RefreshServersAsync()
        {
            try
            {
                await ApplicationManager.LoadBrokers();
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }

            // Reached whether or not the load threw, because the catch reports the exception
            // instead of rethrowing it.
            IsRefreshing = false;
        }

        private bool CanExecute(object arg)
        {
            return CanExecuteCommands;
        }

        #endregion

        #region Verbose Methods

        private string _selectedItem;

        public string SelectedItem
        {
            get => _selectedItem; set
            {
                // A null value, such as a cleared list selection, and a repeat of the current
                // broker are both ignored, so no second navigation is queued.
                if (_selectedItem != value && value != null)
                {
                    _selectedItem = value;

                    ApplicationManager.InitializeSelectedBroker(_selectedItem);

                    ApplicationManager.viewModelLocator.LoginViewModel.SelectedServer = _selectedItem;

                    // Navigation is queued on the main thread and is not awaited, so the setter returns
                    // at once; any navigation exception is passed to the exception handler.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        try
                        {
                            await Shell.Current.GoToAsync("..", true);
                        }
                        catch (Exception ex)
                        {
                            ApplicationManager.HandleException(ex);
                        }
                    });
                }
            }
        }

        #endregion

    }
}
