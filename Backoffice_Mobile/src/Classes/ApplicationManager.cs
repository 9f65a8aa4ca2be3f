/*
 * Holds the mobile back-office app's shared state in static fields and provides helpers that read
 * or change it. A typical run loads the broker list and picks a broker, which rebuilds the service
 * factory for that broker's server URL. After login, the code fills Users and Scripts from the
 * admin service, derives RootNode, fetches the logged-in user's generic policy, and loads
 * summaries and live views into the shared view models. Policy flags decide both what those
 * loaders fetch and whether user names are masked. Most methods catch their own exceptions, report
 * them through HandleException and return a neutral value such as an empty string, null or false.
 */
using Backoffice_Mobile.BLL.Extensions;
using Backoffice_Mobile.BLL.Factory;
using Backoffice_Mobile.BLL.Generices;
using Backoffice_Mobile.BLL.Results;
using Backoffice_Mobile.BLL.Util;
using Backoffice_Mobile.Items;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Backoffice_Mobile.Classes
{
    static class ApplicationManager
    {
        #region Constants..

        /// <summary>
        /// Fallback label from GetUserNodeName when there is no logged-in user, the id is not in
        /// Users, the user type is not one of the four handled types, or building the label throws.
        /// </summary>
        internal const string NoPrivNode = "No Privilege Node";
        internal const string NoPrivPolicy = "No Privilege Policy";

        internal const string NotAssigned = "Not Assigned";
        internal const string AmountScaleKey = "amountscalevalue";

        #endregion

        #region Class Variables...

        internal static ArkFactory _ArkFactory;
        internal static Broker SelectedBroker;

        /// <summary>
        /// Broker list keyed by CompanyName. Only LoadBrokers replaces it, and it stays null until
        /// a download succeeds.
        /// </summary>
        internal static ObservableConcurrentDictionary<string, Broker> Brokers { get; private set; }
        /// <summary>
        /// The logged-in user. Null means logged out: IsUserLoggedIn checks it, UserDisconnected
        /// clears it, and many formatters fall back to defaults when it is null.
        /// </summary>
        internal static AppUser appUser;

        /// <summary>
        /// Cancellation source for the heartbeat loop. StartHearBeat replaces it and StopHearBeat
        /// cancels, disposes and clears it.
        /// </summary>
        static CancellationTokenSource tokenSource;
        /// <summary>
        /// Shared view models that the loaders and policy handlers push data into. Only
        /// InitializeSelectedBroker and UserDisconnected guard against it being null; the other
        /// methods rely on the catch blocks.
        /// </summary>
        public static ViewModelLocator viewModelLocator;
        /// <summary>
        /// Mask shown in place of client and office names when the user's generic policy forbids
        /// seeing client names.
        /// </summary>
        public static string Stars = "****";
        #endregion

        #region Set Application Theme..
        /// <summary>
        /// True selects the dark theme and false the light one. The platform-specific IAppTheme
        /// service registered with DependencyService applies it.
        /// </summary>
        internal static void SetTheme(bool status)
        {
            var theme = (status ? App.Theme.Dark : App.Theme.Light);
            DependencyService.Get<Common.Styles.IAppTheme>().SetAppTheme(theme);
        }
        #endregion

        #region Method to Get increased decimals points...

        /// <summary>
        /// Fixed-point format with exactly the given number of decimals. For example, 1.5 with 3
        /// decimals gives "1.500". Returns an empty string only if formatting throws.
        /// </summary>
        internal static string FormatPrice(decimal Price, int decimals)
        {
            try
            {
                return Price.ToString($"F{decimals}");
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            return "";
        }

        /// <summary>
        /// Prints four more decimals than the script's precision. For example, 1.5 with decimals 2
        /// uses "F6" and gives "1.500000".
        /// </summary>
        internal static string FormatAvgPriceDigits(decimal Price, int decimals)
        {
            try
            {
                return Price.ToString($"F{decimals + 4}");
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            return "";
        }

        /// <summary>
        /// Uses the user's AmountScaleValue as the number of decimals, with current-culture group
        /// separators. With a scale of 3, 1234.5 gives "1,234.500" in an English culture. Without a
        /// logged-in user, or if formatting throws, it uses two decimals.
        /// </summary>
        internal static string FormatAmount(decimal Amount)
        {
            try
            {
                if (appUser != null)
                {
                    return Amount.ToString($"N{appUser.AmountScaleValue}");
                }
                return Amount.ToString("N2");
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

            return Amount.ToString("N2");
        }

        #endregion

        #region Concurrent Dictionaries...

        /// <summary>
        /// Scripts keyed by Id. GetScripts replaces the whole dictionary, while
        /// AddScriptToDictionary and DeleteScriptFromDictionary change single entries. The
        /// parent/child lookups walk ParentId values through it.
        /// </summary>
        public static ObservableConcurrentDictionary<long, Script> Scripts { get; internal set; }
        public static ObservableConcurrentDictionary<long, User> Users { get; internal set; }

        #endregion

        #region  RootNode and Selected Broker...

        /// <summary>
        /// Top of the office/client tree for the logged-in user. GetUsers sets it, and the summary
        /// and live-transaction loaders send its Id to the server, so they do nothing until it is
        /// set.
        /// </summary>
        public static User RootNode { get; set; }

        /// <summary>
        /// Selects the broker and rebuilds the service factory for it. An empty or whitespace name
        /// picks a fixed demo broker if one is listed, otherwise the first enumerated broker. A
        /// listed name switches to that broker. An unknown or null name, or an empty broker list,
        /// leaves everything as it is.
        /// </summary>
        internal static void InitializeSelectedBroker(string BrokerName = "")
        {
            try
            {
                if (Brokers != null && Brokers.Count() > 0 && BrokerName != null)
                {
                    if (BrokerName.Trim() == "")
                    {
                        if (Brokers.ContainsKey("Ark Technologies Demo"))
                        {
                            SelectedBroker = Brokers["Ark Technologies Demo"];
                        }
                        else
                        {
                            SelectedBroker = Brokers.FirstOrDefault().Value;
                        }
                    }
                    else if (Brokers.ContainsKey(BrokerName))
                    {
                        // The lookup above needs an exact key, but this check ignores case and
                        // surrounding spaces. Reselecting the current broker therefore returns
                        // early without tearing down the existing factory and its connections.
                        if (SelectedBroker != null && SelectedBroker.CompanyName.Trim().ToLower() == BrokerName.Trim().ToLower())
                        {
                            return;
                        }
                        SelectedBroker = Brokers[BrokerName];
                    }
                    else
                    {
                        return;
                    }

                    // The old factory is disposed before a new one is built for the selected
                    // broker's ServerURL, so later service calls go to the new server. The About
                    // page then reloads its broker details.
                    _ArkFactory?.Dispose();
                    _ArkFactory = null;
                    _ArkFactory = new ArkFactory(SelectedBroker.ServerURL);
                    viewModelLocator?.AboutViewModel?.LoadBroker();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        #endregion

        /// <summary>
        /// Looks up the script, then its parent by ParentId. Returns an empty string if either is
        /// missing or Scripts is null, in which case the exception is reported.
        /// </summary>
        internal static string ScriptParentName(long id)
        {
            try
            {
                if (Scripts.ContainsKey(id) && Scripts.ContainsKey(Scripts[id].ParentId))
                {
                    return Scripts[Scripts[id].ParentId].Name;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            return "";
        }

        #region Load Brokers...
        /// <summary>
        /// Downloads the broker list as JSON and rebuilds Brokers keyed by CompanyName. The second
        /// address is tried only when the first answers with a non-success status. A thrown network
        /// error goes straight to HandleException without trying the second address. If both fail,
        /// Brokers keeps its previous value, which is null on first start.
        /// </summary>
        internal static async Task LoadBrokers()
        {
            Random random = new Random();
            HttpClient client = new HttpClient();
            try
            {
                // The random query value changes the URL each call, so caches are unlikely to
                // return a stale list.
                // BACKOFFICE_BROKERS_URL points a run at another broker list, such as a local one.
                var response = await client.GetAsync(new Uri((Environment.GetEnvironmentVariable("BACKOFFICE_BROKERS_URL") ?? "https://brokers.example/serials/mobilecompanies.json") + "?rnd=" + random.Next(100000000)));

                if (response.IsSuccessStatusCode)
                {
                    Brokers = JsonConvert.DeserializeObject<List<Broker>>(await response.Content.ReadAsStringAsync()).ToObservableConcurrentDictionary(broker => (broker.CompanyName));

                }
                else
                {
                    // Fallback source, used only when the primary request returned an unsuccessful
                    // HTTP status.
                    response = await client.GetAsync(new Uri("https://files.example/s/mobilecompanies.json?dl=0"));
                    if (response.IsSuccessStatusCode)
                    {
                        Brokers = JsonConvert.DeserializeObject<List<Broker>>(await response.Content.ReadAsStringAsync()).ToObservableConcurrentDictionary(broker => (broker.CompanyName));
                    }

                }
                response = null;
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            random = null;
        }
        #endregion

        #region Displaying Alert Messages..

        /// <summary>
        /// Shows an alert on the main page without awaiting it. With a non-empty accept text the
        /// alert has two buttons, accept and cancel. Otherwise it has a single button labelled with
        /// the cancel text, which defaults to "OK".
        /// </summary>
        internal static void ShowAlert(string title, string message, string cancel = "OK", string accept = "")
        {
            try
            {
                // Display alert in MainPage..

                if (accept != string.Empty)
                {
                    Application.Current.MainPage.DisplayAlert(title, message, accept, cancel);
                }
                else
                {
                    Application.Current.MainPage.DisplayAlert(title, message, cancel);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
        #endregion

        #region Convert User Label for Display based on Privileges...

        /// <summary>
        /// Builds the display label for a user. Clients show "AccountId: First Last", offices show
        /// "First Last", and withType wraps the label as "Client (...)" and similar. withDemoLocked
        /// appends the flags from DemoLockedString. A logged-in user with Id 1 also sees " ~ UID:
        /// (id)". For example, a demo client with account 1001 named First Last, with withType and
        /// withDemoLocked set, gives "Client (1001: First Last) (D)".
        /// </summary>
        internal static string GetUserNodeName(long userId, bool withType = false, bool withDemoLocked = false)
        {
            try
            {
                if (appUser == null)
                {
                    return NoPrivNode;
                }

                // Check (CanSeeClientNames) in DealerGeniricPolicy..

                bool hideNames = false;
                // Names are hidden only when a policy is loaded and denies CanSeeClientNames. With
                // no policy loaded yet, names are shown.
                if (appUser.DealerGenericPolicy != null && !appUser.DealerGenericPolicy.CanSeeClientNames)
                {
                    hideNames = true;
                }

                // Construct fields to be displayed to client user...

                if (Users.ContainsKey(userId))
                {
                    var result = Users[userId];
                    // This flag is always true here, so the last name is appended whenever it is
                    // non-empty.
                    var canClientSeeHisOwnFullName = true;
                    if (result.UserType == Enums.UsersTypes_Enum.Client)
                    {

                        // Masking applies to both first and last name. The account id stays
                        // visible, so a hidden client reads like "1001: **** ****".
                        return (withType ? "Client (" : "") + result.AccountId + ": " + (hideNames ? Stars : result.FirstName) + (canClientSeeHisOwnFullName ? (result.LastName != "" ? " " + (hideNames ? Stars : result.LastName) : "") : "") + (withType ? ")" : "") + (withDemoLocked ? DemoLockedString(result) : "") + (appUser.Id == 1 ? $" ~ UID: ({result.Id})" : "");
                    }
                    else if (result.UserType == Enums.UsersTypes_Enum.Office)
                    {
                        return (withType ? "Office (" : "") + (hideNames ? Stars : result.FirstName) + (canClientSeeHisOwnFullName ? (result.LastName != "" ? " " + (hideNames ? Stars : result.LastName) : "") : "") + (withType ? ")" : "") + (withDemoLocked ? DemoLockedString(result) : "") + (appUser.Id == 1 ? $" ~ UID: ({result.Id})" : "");
                    }
                    else if (result.UserType == Enums.UsersTypes_Enum.Dealer)
                    {
                        // Dealer and department labels never use the Stars mask, whatever the
                        // policy says.
                        return (withType ? "Dealer (" : "") + result.FirstName + (canClientSeeHisOwnFullName ? (result.LastName != "" ? " " + result.LastName : "") : "") + (withType ? ")" : "") + (withDemoLocked ? DemoLockedString(result) : "") + (appUser.Id == 1 ? $" ~ UID: ({result.Id})" : "");
                    }
                    else if (result.UserType == Enums.UsersTypes_Enum.Department)
                    {
                        return (withType ? "Department (" : "") + result.FirstName + (canClientSeeHisOwnFullName ? (result.LastName != "" ? " " + result.LastName : "") : "") + (withType ? ")" : "") + (withDemoLocked ? DemoLockedString(result) : "") + (appUser.Id == 1 ? $" ~ UID: ({result.Id})" : "");
                    }
                }

            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

            return NoPrivNode;
        }
        #endregion

        /// <summary>
        /// Sends a named App Center Analytics event with broker, user and device details. It reads
        /// appUser without a null check, so with no logged-in user the event is not sent and the
        /// error goes to HandleException.
        /// </summary>
        internal static void TrackEvent(string name)
        {
            try
            {
                Analytics.TrackEvent(name, new Dictionary<string, string>
                {
                    { "Broker", SelectedBroker?.CompanyName ?? "" },
                    { "FirstName", appUser.FirstName ?? "" },
                    { "LastName", appUser.LastName ?? "" },
                    { "UserName", appUser.UserName ?? "" },
                    { "Id", $"{appUser.Id}" },
                    { "BuildString", AppInfo.BuildString ?? "" },
                    { "VersionString", AppInfo.VersionString ?? "" },
                    { "Name", DeviceInfo.Name ?? "" },
                    { "DeviceType", $"{DeviceInfo.DeviceType}" },
                    { "Model", DeviceInfo.Model ?? "" },
                    { "Platform", $"{DeviceInfo.Platform}" },
                });

            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Builds the status suffix for clients and offices: D for demo, L for locked, W for white
        /// label, joined by slashes. Dealers and departments always get an empty string.
        /// </summary>
        internal static string DemoLockedString(User user)
        {
            try
            {
                string ret = "";

                if (user.UserType == Enums.UsersTypes_Enum.Dealer || user.UserType == Enums.UsersTypes_Enum.Department)
                {
                    return ret;
                }


                ret = " (";
                ret += user.Demo ? "D/" : "";
                ret += user.Locked ? "L/" : "";
                ret += user.WhiteLabel ? "W" : "";
                ret += ")";

                // No flags set gives " ()", which is returned as an empty string so labels do not
                // end in empty brackets.
                if (ret == " ()")
                {
                    return "";
                }


                // Removes one character at the position of the last "/)", which drops the trailing
                // slash. For example, demo plus locked builds " (D/L/)" and becomes " (D/L)".
                // White label ends in "W)" and needs no trimming.
                if (ret.EndsWith("/)"))
                {
                    ret = ret.Remove(ret.LastIndexOf("/)"), 1);
                }

                return ret;
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

            return "";
        }
        /// <summary>
        /// Fetches the generic policy assigned to the logged-in user's record in Users. Users must
        /// already be loaded by GetUsers, otherwise nothing is fetched. Until this succeeds,
        /// DealerGenericPolicy stays null, so the summary and live loaders return early and names
        /// are not masked.
        /// </summary>
        internal static async Task GetLoggedInUserGenericPolicyDetailsAsync()
        {
            try
            {
                if (appUser != null && Users.ContainsKey(appUser.Id))
                {
                    Row<DealerGenericPolicy> results = await _ArkFactory.AdminService.GetGenericPolicyDetailsAsync<DealerGenericPolicy>(Users[appUser.Id].GenericPolicyId);
                    if (results != null && results.Success)
                    {
                        appUser.DealerGenericPolicy = results.Data;
                        // The Id is taken from the user's GenericPolicyId, so the stored policy
                        // always carries the id it was requested by.
                        appUser.DealerGenericPolicy.Id = Users[appUser.Id].GenericPolicyId;
                    }
                }


            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Replaces the cached policy for affectedId with new settings but keeps the cached entry's
        /// Name and Id. Nothing happens if there is no user, no cache, no such key or no new
        /// policy.
        /// </summary>
        internal static void FillDealerGenericPolicy(long affectedId, DealerGenericPolicy _ref)
        {
            try
            {
                if (appUser == null || appUser.DealerGenericPoliciesDicc == null || !appUser.DealerGenericPoliciesDicc.ContainsKey(affectedId) || _ref == null)
                {
                    return;
                }
                string name = appUser.DealerGenericPoliciesDicc[affectedId].Name;
                long id = appUser.DealerGenericPoliciesDicc[affectedId].Id;
                // The dictionary now holds the caller's object itself, so the two lines below also
                // overwrite Name and Id on the object the caller passed in.
                appUser.DealerGenericPoliciesDicc[affectedId] = _ref;
                appUser.DealerGenericPoliciesDicc[affectedId].Name = name;
                appUser.DealerGenericPoliciesDicc[affectedId].Id = id;
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
        /// <summary>
        /// Compares the user's current policy with the previous one and refreshes only the screens
        /// whose flags changed. The caller must store the new policy in appUser.DealerGenericPolicy
        /// before calling and pass the old policy in.
        /// </summary>
        internal static void ShowHideAccordingToGenericPolicy(DealerGenericPolicy oldDealerGenericPolicy)
        {
            try
            {
                // Without both policies there is nothing to compare, so no screen is touched.
                if (appUser == null || appUser.DealerGenericPolicy == null || oldDealerGenericPolicy == null)
                {
                    return;
                }

                // Check for Hiding/Showing user names based on CanSeeClientNames option.
                if (appUser.DealerGenericPolicy.CanSeeClientNames != oldDealerGenericPolicy.CanSeeClientNames)
                {
                    // Reload Accounts List to Refresh Items...
                    foreach (var userItem in viewModelLocator.AccountsViewModel.ClientsDictionary.Values)
                    {
                        // Each account item rebuilds its text, which goes back through
                        // GetUserNodeName and so picks up the new masking rule.
                        userItem.SetDisplayText();
                    }

                    foreach (var userItem in viewModelLocator.AccountsViewModel.DealersDictionary.Values)
                    {
                        userItem.SetDisplayText();
                    }
                }

                // Permissions for Enabling/Disabling Transaction types...
                if (appUser.DealerGenericPolicy.CanCreditIn != oldDealerGenericPolicy.CanCreditIn || appUser.DealerGenericPolicy.CanCreditOut != oldDealerGenericPolicy.CanCreditOut ||
                    appUser.DealerGenericPolicy.CanDeposit != oldDealerGenericPolicy.CanDeposit || appUser.DealerGenericPolicy.CanWithdraw != oldDealerGenericPolicy.CanWithdraw ||
                    appUser.DealerGenericPolicy.CanAdjustment != oldDealerGenericPolicy.CanAdjustment)
                {

                    // Rebuilds the list of allowed money transaction types when any of the five
                    // money permissions changed.
                    viewModelLocator.MoneyTransactionsViewModel.FillMoneyTypesAccordingToGenericPolicy();
                }

                // Can Manually Open and Close Position...

                if (appUser.DealerGenericPolicy.CanOpenCloseMannualPosition != oldDealerGenericPolicy.CanOpenCloseMannualPosition)
                {
                    // Shows or hides the manual open/close entry to match the new flag.
                    viewModelLocator.AppShellViewModel.ManualOpenVisibility = appUser.DealerGenericPolicy.CanOpenCloseMannualPosition;
                }


                // Check whether to see Floating Summary or not...

                if (appUser.DealerGenericPolicy.CanSeeFloatingScreen != oldDealerGenericPolicy.CanSeeFloatingScreen)
                {
                    // The reload below is started without awaiting it. When the flag turned off,
                    // the loader returns at once, so the screen is hidden but its old data is not
                    // cleared.
                    viewModelLocator.AppShellViewModel.OpenSummaryVisibility = appUser.DealerGenericPolicy.CanSeeFloatingScreen;
                    // Reload Floating View Again...(Retrieve Again from Server if the Policy changed to true)
                    _ = GetLoggedInUserOpenSummaryAsync();
                }

                // Check whether to see Settled Summary or not...

                if (appUser.DealerGenericPolicy.CanSeeSettledScreen != oldDealerGenericPolicy.CanSeeSettledScreen)
                {
                    viewModelLocator.AppShellViewModel.CloseSummaryVisibility = appUser.DealerGenericPolicy.CanSeeSettledScreen;
                    // Reload Settle View Again...(Retrieve Again from Server if the Policy changed to true)
                    _ = GetLoggedInUserCloseSummaryAsync();
                }

                // Check whether to see Transaction Log or not...
                if (appUser.DealerGenericPolicy.CanSeeTransactionLogScreen != oldDealerGenericPolicy.CanSeeTransactionLogScreen)
                {
                    viewModelLocator.AppShellViewModel.LiveTransactionsVisibility = appUser.DealerGenericPolicy.CanSeeTransactionLogScreen;
                    // Reload Transactions View Again...(Retrieve Again from Server if the Policy changed to true)
                    _ = GetLoggedInUserLiveTransactionsAsync();
                }
                // Check whether to see Live Users or not...
                if (appUser.DealerGenericPolicy.CanSeeLiveUsersScreen != oldDealerGenericPolicy.CanSeeLiveUsersScreen)
                {
                    // As with the other screens, the reload fetches data only when the permission
                    // is now granted.
                    viewModelLocator.AppShellViewModel.LiveUsersVisibility = appUser.DealerGenericPolicy.CanSeeLiveUsersScreen;
                    // Reload Live User View Again...(Retrieve Again from Server if the Policy changed to true)
                    _ = GetLoggedInUserLiveUsersAsync();
                }

                // Check whether to view report or not...
                if (appUser.DealerGenericPolicy.canSeeReportTransactionsLog != oldDealerGenericPolicy.canSeeReportTransactionsLog ||
                     appUser.DealerGenericPolicy.canSeeReportUserDetails != oldDealerGenericPolicy.canSeeReportUserDetails ||
                     appUser.DealerGenericPolicy.canSeeReportMoneyTransactions != oldDealerGenericPolicy.canSeeReportMoneyTransactions ||
                     appUser.DealerGenericPolicy.canSeeReportOpenPositions != oldDealerGenericPolicy.canSeeReportOpenPositions ||
                     appUser.DealerGenericPolicy.canSeeReportOpenHistory != oldDealerGenericPolicy.canSeeReportOpenHistory ||
                     appUser.DealerGenericPolicy.canSeeReportCloseHistory != oldDealerGenericPolicy.canSeeReportCloseHistory ||
                     appUser.DealerGenericPolicy.canSeeReportOrders != oldDealerGenericPolicy.canSeeReportOrders ||
                     appUser.DealerGenericPolicy.canSeeReportFinancialStandings != oldDealerGenericPolicy.canSeeReportFinancialStandings ||
                     appUser.DealerGenericPolicy.canSeeReportLoginHistory != oldDealerGenericPolicy.canSeeReportLoginHistory ||
                     appUser.DealerGenericPolicy.canSeeReportOpenRoboOrders != oldDealerGenericPolicy.canSeeReportOpenRoboOrders ||
                     appUser.DealerGenericPolicy.canSeeReportCloseRoboOrders != oldDealerGenericPolicy.canSeeReportCloseRoboOrders)
                {

                    // Rebuilds the report list when any of the eleven report permissions changed.
                    viewModelLocator.ReportsViewModel.FillReportTypesAccordingToGenericPolicy();
                }

            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Adds a user only if its Id is new. A duplicate Id keeps the existing entry. A null user,
        /// or a Users dictionary that is not loaded, does nothing.
        /// </summary>
        internal static void AddUserToDictionary(User _ref)
        {
            try
            {
                if (_ref == null)
                {
                    return;
                }

                if (Users != null && !Users.ContainsKey(_ref.Id))
                {
                    Users.Add(_ref.Id, _ref);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Needs RootNode from GetUsers and a loaded policy that allows the floating screen.
        /// Fetches opened summaries for the root node and binds them to the opened summary view
        /// model.
        /// </summary>
        internal static async Task GetLoggedInUserOpenSummaryAsync()
        {
            try
            {
                if (RootNode == null || appUser == null || appUser.DealerGenericPolicy == null || !appUser.DealerGenericPolicy.CanSeeFloatingScreen)
                {
                    return;
                }
                MultiRows<OpenedSummary> resp = await _ArkFactory.TradingService.GetOpenedSummaryAsync(RootNode.Id);
                if (resp != null && resp.Success)
                {
                    viewModelLocator.OpenedSummaryViewModel.BindOpenedSummaries(resp.Data);
                }

            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Same guards as the open summary, using the settled-screen permission instead.
        /// </summary>
        internal static async Task GetLoggedInUserCloseSummaryAsync()
        {
            try
            {

                if (RootNode == null || appUser == null || appUser.DealerGenericPolicy == null || !appUser.DealerGenericPolicy.CanSeeSettledScreen)
                {
                    return;
                }
                // The window runs from one day before the current app time up to
                // DateTime.MaxValue, so it covers the last 24 hours and everything after.
                MultiRows<ClosedSummary> resp = await _ArkFactory.TradingService.GetClosedSummaryAsync(RootNode.Id, ApplicationManager.SpecificPeriodInLocalTime(Enums.Periods_Enum.LastDay), DateTime.MaxValue);
                if (resp != null && resp.Success)
                {
                    viewModelLocator.ClosedSummaryViewModel.BindClosedSummaries(resp.Data);
                }

            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Removes the script and then clears it from the opened, closed and quotes views. The
        /// views are updated only when the script was present in Scripts.
        /// </summary>
        internal static void DeleteScriptFromDictionary(long affectedId)
        {
            try
            {
                if (Scripts != null && Scripts.ContainsKey(affectedId))
                {
                    Scripts.Remove(affectedId);
                    viewModelLocator.OpenedSummaryViewModel.DeleteOpenedSummary(affectedId);
                    viewModelLocator.ClosedSummaryViewModel.DeleteClosedSummary(affectedId);
                    viewModelLocator.QuotesViewModel.DeleteScript(affectedId);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Removes the user only from Users. No view model is told, unlike script deletion.
        /// </summary>
        internal static void DeleteUserFromDictionary(long affectedId)
        {
            try
            {
                if (Users != null && Users.ContainsKey(affectedId))
                {
                    Users.Remove(affectedId);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Unlike the other loaders it does not need RootNode, only the live-users permission.
        /// </summary>
        internal static async Task GetLoggedInUserLiveUsersAsync()
        {
            try
            {
                if (appUser == null || appUser.DealerGenericPolicy == null || !appUser.DealerGenericPolicy.CanSeeLiveUsersScreen)
                {
                    return;
                }

                var results = await _ArkFactory.AdminService.GetLiveUsersAsync();
                if (results != null && results.Success)
                {
                    viewModelLocator.LiveUsersViewModel.BindLiveUsers(results.Data);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        internal static async Task GetLoggedInUserLiveTransactionsAsync()
        {
            try
            {
                // Needs both the transaction log screen permission and the transactions log report
                // permission. Either one being false skips the fetch.
                if (RootNode == null || appUser == null || appUser.DealerGenericPolicy == null || !appUser.DealerGenericPolicy.CanSeeTransactionLogScreen || !appUser.DealerGenericPolicy.canSeeReportTransactionsLog)
                {
                    return;
                }

                // Asks for at most 100 transactions created since one day before the current app
                // time.
                var results = await _ArkFactory.AdminService.GetLiveTransactionsAsync(RootNode.Id, ApplicationManager.SpecificPeriodInLocalTime(Enums.Periods_Enum.LastDay), DateTime.MaxValue, 100);
                if (results != null && results.Success)
                {
                    viewModelLocator.LiveTransactionsViewModel.BindLiveTransactions(results.Data);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
        /// <summary>
        /// Returns the script's name or an empty string when the id is unknown. If Scripts is null,
        /// the error is reported and the empty string is returned.
        /// </summary>
        internal static string GetScriptName(long currencyId)
        {
            try
            {
                Scripts.TryGetValue(currencyId, out var tempCurrency);
                if (tempCurrency != null)
                {
                    return tempCurrency.Name;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            return "";
        }

        /// <summary>
        /// Returns null both for an unknown id and when the lookup throws, so callers cannot tell
        /// the two apart.
        /// </summary>
        internal static Script GetScriptById(long currencyId)
        {
            try
            {
                Scripts.TryGetValue(currencyId, out var tempCurrency);
                if (tempCurrency != null)
                {
                    return tempCurrency;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            return null;
        }

        #region For Admin Management...

        /// <summary>
        /// Lists the users under a node. A client or dealer returns a list holding only itself. An
        /// office collects every client and office whose parent chain reaches it. A department
        /// collects every dealer and department whose parent chain reaches it. Because UserIsChild
        /// counts a node as its own child, the requested node is included too.
        /// </summary>
        internal static List<User> GetUserChilds(User requested_user)
        {
            try
            {
                var list = new List<User>();
                if (requested_user.UserType == Enums.UsersTypes_Enum.Client || requested_user.UserType == Enums.UsersTypes_Enum.Dealer)
                {
                    list.Add(requested_user);
                    return list;
                }

                foreach (var user in Users.Values)
                {
                    var isOfficeOrDepartment = false;

                    // Client and office users belong only to the office tree, and dealer and
                    // department users only to the department tree. The flag stays false for any
                    // other pairing.
                    if (user.UserType == Enums.UsersTypes_Enum.Client || user.UserType == Enums.UsersTypes_Enum.Office)
                    {
                        if (requested_user.UserType == Enums.UsersTypes_Enum.Office)
                        {
                            isOfficeOrDepartment = true;
                        }
                    }

                    if (user.UserType == Enums.UsersTypes_Enum.Dealer || user.UserType == Enums.UsersTypes_Enum.Department)
                    {
                        if (requested_user.UserType == Enums.UsersTypes_Enum.Department)
                        {
                            isOfficeOrDepartment = true;
                        }
                    }

                    if (isOfficeOrDepartment && UserIsChild(user.Id, requested_user.Id))
                    {
                        // The result keeps the order in which Users is enumerated. It holds the
                        // same User objects, not copies.
                        list.Add(Users[user.Id]);
                    }
                }

                return list;
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

            return new List<User>();
        }

        /// <summary>
        /// Lists the scripts under a node. A plain script returns only itself. Any other script
        /// type collects every script whose parent chain reaches it, including the node itself.
        /// </summary>
        internal static List<Script> GetScriptChilds(Script requested_script)
        {
            try
            {

                var list = new List<Script>();

                if (requested_script.CurrencyTypeId == Enums.ScriptType_Enum.Script)
                {
                    list.Add(requested_script);
                    return list;
                }



                foreach (var script in Scripts.Values)
                {
                    if (CurrencyIsChild(script.Id, requested_script.Id))
                    {
                        list.Add(Scripts[script.Id]);
                    }
                }

                return list;
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

            return new List<Script>();
        }

        #endregion

        #region Get Script By Name...

        /// <summary>
        /// Compares names case-insensitively and returns the first match in enumeration order. A
        /// null name, or a script with a null Name met before a match, throws and is reported, and
        /// null is returned.
        /// </summary>
        public static Script GetScriptByName(string scriptName)
        {
            try
            {
                // Check Whether the script doesnt exist...

                foreach (var script in Scripts.Values)
                {
                    if (script.Name.ToLower() == scriptName.ToLower())
                    {
                        return script;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            return null;
        }
        #endregion

        /// <summary>
        /// Returns true when the script is already present, in which case nothing changes, or when
        /// it was added. Returns false when copiedScript is non-zero and not in Scripts, or when
        /// anything throws, for example if Scripts is not loaded.
        /// </summary>
        internal static bool AddScriptToDictionary(Script script, long copiedScript = 0)
        {
            try
            {
                var checkCopied = true;

                if (!Scripts.ContainsKey(script.Id))
                {
                    if (copiedScript != 0)
                    {
                        // A copy is accepted only if the script it was copied from is known. A
                        // copiedScript of 0 means the script is not a copy.
                        checkCopied = Scripts.ContainsKey(copiedScript);
                    }

                    if (checkCopied)
                    {
                        Scripts.Add(script.Id, script);

                        // Config default values..(Client and Dealer for each Script)

                        if (script.CurrencyTypeId == Enums.ScriptType_Enum.Script)
                        {
                            // The default client and dealer details step does nothing in this app,
                            // so adding a plain script only inserts it into Scripts.
                            AddDefaultClientDealerCurrencyDetails(script.Id, copiedScript);
                        }
                    }
                }

                return checkCopied;
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            return false;
        }

        private static void AddDefaultClientDealerCurrencyDetails(long id, long copiedScript)
        {
            // Avoid it for Now in Mobile App....
            // No Needed....
        }

        /// <summary>
        /// Joins first and last name with a space. An empty last name leaves a trailing space, and
        /// an unknown id gives an empty string.
        /// </summary>
        internal static string GetUserFullName(long userId)
        {
            try
            {
                Users.TryGetValue(userId, out var user);
                if (user != null)
                {
                    return (user.FirstName + " " + user.LastName);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            return "";
        }
        internal static void UpdateScriptNameInSystem(Script script)
        {
            try
            {
                // Raises the script's name-changed notification so bound views redraw. A null
                // script does nothing.
                script?.RaiseNameChanged();

            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Function to Fetch all Users for the Current Logged In User..
        /// </summary>
        internal static async Task GetUsers()
        {
            // Order matters here: Users is replaced first, then the accounts view binds to the new
            // dictionary, then RootNode is found in it. An unsuccessful result leaves the old
            // Users and RootNode in place.
            try
            {
                MultiRows<User> results = await _ArkFactory.AdminService.GetUsersAsync();
                if (results != null && results.Success)
                {
                    Users = results.Data.ToObservableConcurrentDictionary(x => x.Id);
                    viewModelLocator.AccountsViewModel.BindUsers();

                    // Get Loggedin RootNode...
                    RootNode = GetRootNode(Enums.UsersTypes_Enum.Office);
                }

            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// True once appUser is set after login, false after UserDisconnected clears it.
        /// </summary>
        internal static bool IsUserLoggedIn()
        {
            try
            {
                return appUser != null;
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

            return false;
        }

        /// <summary>
        /// The local teardown in UserDisconnected runs only if the server logout call completes
        /// without throwing.
        /// </summary>
        internal static async Task LogoutAsync()
        {
            try
            {
                await _ArkFactory.LoginService.LogoutAsync();
                UserDisconnected();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Shuts down the session in this order: cancel pending requests, stop the heartbeat, stop
        /// Redis, forget the user, dispose the view models. It expects _ArkFactory to exist, and an
        /// exception at any step skips the steps after it.
        /// </summary>
        internal static void UserDisconnected()
        {
            try
            {
                _ArkFactory.CancelPendingRequests();
                StopHearBeat();
                _ArkFactory.StopRedis();
                // Clearing appUser makes IsUserLoggedIn false. It also makes the formatters fall
                // back to defaults and the loaders skip their fetches.
                appUser = null;
                viewModelLocator?.Dispose();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        #region Hearbeat Functions

        /// <summary>
        /// Starts a background loop that waits five minutes and then sends a heartbeat, repeating
        /// until cancelled. Only the latest token source is kept, so StopHearBeat should run before
        /// starting again to end an earlier loop.
        /// </summary>
        internal static void StartHearBeat()
        {
            try
            {
                tokenSource = new CancellationTokenSource();
                CancellationToken ct = tokenSource.Token;


                Task task = Task.Run(async () =>
                {
                    try
                    {
                        ct.ThrowIfCancellationRequested();

                        var moreToDo = true;
                        while (moreToDo)
                        {
                            // The delay is not given the token, so a stop request is noticed only
                            // after the current five-minute wait ends. The first heartbeat is sent
                            // five minutes after start.
                            await Task.Delay(TimeSpan.FromMinutes(5));

                            // Stop Now If Requested...
                            if (ct.IsCancellationRequested)
                            {
                                // Throwing here leaves the loop through the
                                // OperationCanceledException handler below, which ends the task
                                // quietly.
                                ct.ThrowIfCancellationRequested();
                            }

                            // Do Hearbeat Now...
                            await _ArkFactory.AdminService.HeartbeatAsync();
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        // Operation is Cancelled...
                    }
                }, tokenSource.Token);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
        #endregion

        #region Get Commission Character...
        /// <summary>
        /// Suffix shown after a commission value: "%" for percentage, "!" for points, empty for any
        /// other type.
        /// </summary>
        public static string GetCommissionCharacter(Enums.CommissionType_Enum commissionType)
        {
            try
            {
                // Check TYpe of Commission Type...
                if (commissionType == Enums.CommissionType_Enum.Percentage) return "%";
                else if (commissionType == Enums.CommissionType_Enum.Points) return "!";
                else return "";
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

            return "";
        }
        #endregion

        #region Convert From ID and Get UserType as String...

        /// <summary>
        /// Short prefix for who created a record, for example "CLT-" for a client. Unknown types
        /// give an empty string.
        /// </summary>
        internal static string CreatedByType(Enums.UsersTypes_Enum userType)
        {
            try
            {
                switch (userType)
                {
                    case Enums.UsersTypes_Enum.Client:
                        return "CLT-";
                    case Enums.UsersTypes_Enum.Dealer:
                        return "DLR-";
                    case Enums.UsersTypes_Enum.Department:
                        return "DEP-";
                    case Enums.UsersTypes_Enum.Office:
                        return "OFC-";
                    default:
                        break;
                }

            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

            return "";
        }
        #endregion

        /// <summary>
        /// Replaces Scripts on success. When the server sends no data, Scripts becomes an empty
        /// dictionary and the quotes view is not rebound. An unsuccessful result leaves the old
        /// scripts in place.
        /// </summary>
        internal static async Task GetScripts()
        {
            try
            {
                MultiRows<Script> results = await _ArkFactory.AdminService.GetScriptsAsync();
                if (results != null && results.Success)
                {
                    if (results.Data != null)
                    {
                        Scripts = results.Data.ToObservableConcurrentDictionary(scripts => scripts.Id);
                        viewModelLocator.QuotesViewModel.BindQuotes();

                    }
                    else
                    {
                        Scripts = new ObservableConcurrentDictionary<long, Script>();
                    }
                }

            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Cancels and disposes the heartbeat source, then clears it. Calling it again does nothing
        /// because tokenSource is null.
        /// </summary>
        private static void StopHearBeat()
        {
            try
            {
                tokenSource?.Cancel();
                tokenSource?.Dispose();
                tokenSource = null;
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        #region Format System Date Time...
        /// <summary>
        /// Shifts the time between server and user time zones and formats it with invariant
        /// culture. With GmtOffset 3 and ServerGmtOffset 0, a server time of 23:30 is shown as
        /// 02:30 on the next day. ToServer reverses the shift. Same leaves the time as it is.
        /// Returns an empty string when no user is logged in.
        /// </summary>
        public static string FormatSystemDateTime(DateTime vDate, Enums.DateTimeFormat_Enum DateFormat, Enums.Format_Enum formatType = Enums.Format_Enum.FromServer, bool withMs = false, bool forceWithMs = false)
        {
            try
            {
                if (appUser == null)
                {
                    return "";
                }

                var displayMS = withMs;
                // MinValue and MaxValue are used as open-ended markers and are not shifted, since
                // adding hours to them would throw.
                if (vDate != DateTime.MaxValue && vDate != DateTime.MinValue)
                {
                    switch (formatType)
                    {
                        case Enums.Format_Enum.FromServer:
                            // From Server Date (10) + GMT Offset (3) + Diff Server Offset (2 from Server Offset)
                            vDate = vDate.AddHours(appUser.GmtOffset).AddHours(appUser.ServerGmtOffset * -1);
                            // The broker's HideMilliseconds setting overrides withMs unless
                            // forceWithMs is set. The ToServer case ignores this setting.
                            displayMS = (SelectedBroker.HideMilliseconds && !forceWithMs) ? false : displayMS;
                            break;
                        case Enums.Format_Enum.ToServer:
                            // To Server Date like when Sending Time from GUI to Server...
                            vDate = vDate.AddHours(appUser.GmtOffset * -1).AddHours(appUser.ServerGmtOffset);
                            break;
                        case Enums.Format_Enum.Same:
                            // Display as it is...
                            if (SelectedBroker.HideMilliseconds && !forceWithMs)
                            {
                                displayMS = false;
                            }
                            break;
                        default:
                            break;
                    }
                }

                // Any format other than DateOnly and TimeOnly prints date and time together, for
                // example "yyyy-MM-dd HH:mm:ss", with ".fff" added when milliseconds are shown.
                switch (DateFormat)
                {
                    case Enums.DateTimeFormat_Enum.DateOnly:
                        return GetDateString(vDate, "yyyy-MM-dd");
                    case Enums.DateTimeFormat_Enum.TimeOnly:
                        return GetDateString(vDate, "HH:mm:ss" + (displayMS ? ".fff" : ""));
                    default:
                        return GetDateString(vDate, "yyyy-MM-dd HH:mm:ss" + (displayMS ? ".fff" : ""));

                }

            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

            return "";

        }
        #endregion

        #region Format Money

        /// <summary>
        /// Always two decimals with current-culture group separators, whatever the user's amount
        /// scale.
        /// </summary>
        internal static string FormatMoney(decimal Amount)
        {
            try
            {
                return Amount.ToString("N2");
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

            return "";
        }

        #endregion

        #region Proprietary Functions..


        /// <summary>
        /// Invariant culture keeps digits and separators the same on every device locale.
        /// </summary>
        public static string GetDateString(DateTime vDate, string format)
        {
            try
            {
                return vDate.ToString(format, CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            return "";
        }

        /// <summary>
        /// Current time in the user's zone: UTC plus the user's GmtOffset. Without a user it is
        /// plain UTC. The result keeps the Utc kind even after the shift.
        /// </summary>
        public static DateTime AppNow()
        {
            try
            {
                if (appUser != null)
                {
                    return DateTime.Now.ToUniversalTime().AddHours(appUser.GmtOffset);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

            return DateTime.Now.ToUniversalTime();
        }


        /// <summary>
        /// Start of a look-back window measured from AppNow, rebuilt from its fields so the
        /// fractional seconds are dropped. For example, 14:05:09.750 gives 14:05:09 one day earlier
        /// for LastDay. AllHistory gives DateTime.MinValue.
        /// </summary>
        public static DateTime SpecificPeriodInLocalTime(Enums.Periods_Enum period)
        {
            try
            {
                switch (period)
                {
                    case Enums.Periods_Enum.LastDay:
                        return new DateTime(AppNow().Year, AppNow().Month, AppNow().Day, AppNow().Hour, AppNow().Minute, AppNow().Second).AddDays(-1);
                    case Enums.Periods_Enum.Last2Days:
                        return new DateTime(AppNow().Year, AppNow().Month, AppNow().Day, AppNow().Hour, AppNow().Minute, AppNow().Second).AddDays(-2);
                    case Enums.Periods_Enum.Last4Days:
                        return new DateTime(AppNow().Year, AppNow().Month, AppNow().Day, AppNow().Hour, AppNow().Minute, AppNow().Second).AddDays(-4);
                    case Enums.Periods_Enum.LastWeek:
                        return new DateTime(AppNow().Year, AppNow().Month, AppNow().Day, AppNow().Hour, AppNow().Minute, AppNow().Second).AddDays(-7);
                    case Enums.Periods_Enum.Last2Weeks:
                        return new DateTime(AppNow().Year, AppNow().Month, AppNow().Day, AppNow().Hour, AppNow().Minute, AppNow().Second).AddDays(-14);
                    case Enums.Periods_Enum.LastMonth:
                        return new DateTime(AppNow().Year, AppNow().Month, AppNow().Day, AppNow().Hour, AppNow().Minute, AppNow().Second).AddMonths(-1);
                    case Enums.Periods_Enum.Last2Months:
                        return new DateTime(AppNow().Year, AppNow().Month, AppNow().Day, AppNow().Hour, AppNow().Minute, AppNow().Second).AddMonths(-2);
                    case Enums.Periods_Enum.AllHistory:
                        return DateTime.MinValue;
                    default:
                        break;
                }


            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

            // Used for periods not listed above: midnight at the start of the current app day.
            return new DateTime(AppNow().Year, AppNow().Month, AppNow().Day, 0, 0, 0);
        }


        /// <summary>
        /// Math.Round on decimal uses banker's rounding, so 2.345 becomes 2.34 and 2.355 becomes
        /// 2.36. With isAmount and a logged-in user, the user's AmountScaleValue replaces decimals.
        /// A decimals value outside 0 to 28 throws and the input is returned unrounded.
        /// </summary>
        public static decimal MathRound(decimal d, int decimals = 2, bool isAmount = false)
        {
            try
            {
                if (isAmount && appUser != null)
                {
                    return System.Math.Round(d, appUser.AmountScaleValue);
                }

                return System.Math.Round(d, decimals);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

            return d;
        }

        /// <summary>
        /// True when parentId is childId itself or any ancestor reached by following ParentId. For
        /// example, with scripts 1 (parent 1), 2 (parent 1) and 3 (parent 2), CurrencyIsChild(3, 1)
        /// checks 3's parent 2, then recurses to (2, 1) and finds parent 1. Both ids must be in
        /// Scripts.
        /// </summary>
        public static bool CurrencyIsChild(long childId, long parentId)
        {
            try
            {
                // An ancestor missing from Scripts ends the walk with false, as does reaching a
                // script that is its own parent.
                if (Scripts.ContainsKey(childId) && Scripts.ContainsKey(parentId))
                {
                    if (childId == parentId)
                    {
                        return true;
                    }


                    var tempResult = Scripts[childId];

                    if (tempResult.ParentId == parentId)
                    {
                        return true;
                    }
                    else if (tempResult.Id == tempResult.ParentId)
                    {
                        // Which Means the Single Parnet..
                        return false;
                    }
                    else
                    {
                        // Start The Recrusive to check for its Ancestors..
                        return CurrencyIsChild(tempResult.ParentId, parentId);
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

            return false;
        }

        /// <summary>
        /// Same walk as CurrencyIsChild, over Users and their ParentId. Both ids must be present,
        /// and a user whose ParentId is its own Id is a top-level node.
        /// </summary>
        public static bool UserIsChild(long childId, long parentId)
        {
            try
            {
                if (Users.ContainsKey(childId) && Users.ContainsKey(parentId))
                {
                    if (childId == parentId)
                    {
                        return true;
                    }

                    var tempResult = Users[childId];

                    if (tempResult.ParentId == parentId)
                    {
                        return true;
                    }
                    else if (tempResult.Id == tempResult.ParentId)
                    {
                        // Which Means the Single Parnet..
                        return false;
                    }
                    else
                    {
                        // Start The Recrusive to check for its Ancestors..
                        return UserIsChild(tempResult.ParentId, parentId);
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

            return false;
        }


        /// <summary>
        /// Get Root Node for Both (Dealer / Department) and Also for (Client And Office).
        /// If UserType is Dealer , that means you search for Root Dealer Name..etc.
        /// </summary>
        /// <param name="UserType"></param>
        /// <returns></returns>
        public static User GetRootNode(Enums.UsersTypes_Enum UserType)
        {
            try
            {
                User tempResult = null;
                if (Users != null)
                {
                    if (UserType == Enums.UsersTypes_Enum.Client || UserType == Enums.UsersTypes_Enum.Office)
                    {
                        // A root is a user of the chosen pair of types whose parent is not in
                        // Users or is itself. If several qualify, the first one in dictionary
                        // enumeration order wins. Null is returned when none qualify or Users is
                        // not loaded.
                        tempResult = Users.Values.Cast<User>().Where(xx => (xx.UserType == Enums.UsersTypes_Enum.Office || xx.UserType == Enums.UsersTypes_Enum.Client) && (!Users.ContainsKey(xx.ParentId) || xx.Id == xx.ParentId)).FirstOrDefault();
                    }
                    else
                    {
                        tempResult = Users.Values.Cast<User>().Where(xx => (xx.UserType == Enums.UsersTypes_Enum.Department || xx.UserType == Enums.UsersTypes_Enum.Dealer) && (!Users.ContainsKey(xx.ParentId) || xx.Id == xx.ParentId)).FirstOrDefault();
                    }

                }
                return tempResult;

            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            return null;
        }

        public static LiveTransactionItem GenerateLiveTransactionItem(LiveTransaction x)
        {
            try
            {
                // Copies the server record field by field into a display item. IpAddress is copied
                // to IP. A null input throws and is reported, and null is returned.
                return new LiveTransactionItem
                {
                    Id = x.Id,
                    TicketOrderId = x.TicketOrderId,
                    TrxLogTransTypeId = x.TrxLogTransTypeId,
                    TrxSubTypeId = x.TrxSubTypeId,
                    TrxLogActionTypeId = x.TrxLogActionTypeId,
                    CreatedDate = x.CreatedDate,
                    CurrencyName = x.CurrencyName,
                    Price = x.Price,
                    ClosePrice = x.ClosePrice,
                    CurrencyId = x.CurrencyId,
                    Amount = x.Amount,
                    UserId = x.UserId,
                    CloseRefCurrencyPrice = x.CloseRefCurrencyPrice,
                    OpenCommission = x.OpenCommission,
                    OpenPolicyCommissionValue = x.OpenPolicyCommissionValue,
                    OpenPolicyCommissionType = x.OpenPolicyCommissionType,
                    CloseCommission = x.CloseCommission,
                    ClosePolicyCommissionValue = x.ClosePolicyCommissionValue,
                    ClosePolicyCommissionType = x.ClosePolicyCommissionType,
                    CloseProfit = x.CloseProfit,
                    SlPrice = x.SlPrice,
                    TpPrice = x.TpPrice,
                    OpenPositionId = x.OpenPositionId,
                    OpenPositionCreatedDate = x.OpenPositionCreatedDate,
                    CreatedById = x.CreatedById,
                    Method = x.Method,
                    IP = x.IpAddress,
                    Comment = x.Comment
                };
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

            return null;

        }

        #endregion

        #region For Navigation PUSH and PUSH MODALS AND ASync Screens...

        // To Push Modal Page Async..
        public static async Task PushModalAsync(Page page, bool animated)
        {
            try
            {
                // Pushes onto the modal stack of the current main page. Navigation errors are
                // reported and swallowed, so callers cannot tell whether the page opened.
                await Application.Current.MainPage.Navigation.PushModalAsync(page, animated);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        // To Pop Async Modal Page...
        public static async Task PopModalAsync()
        {
            try
            {
                // Errors such as popping when no modal is shown are reported and swallowed.
                await Application.Current.MainPage.Navigation.PopModalAsync();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        #endregion

        #region Enum Extension Class To Get Enum Description...

        /// <summary>
        /// Extension method on any enum value. Returns the text of its DescriptionAttribute, or the
        /// member name when there is none.
        /// </summary>
        public static string GetEnumDescription(this Enum EnumConstant)
        {
            try
            {
                // A value that is not a single named member, such as a combined flags value or an
                // undefined number, finds no field. The resulting error is reported and an empty
                // string is returned.
                var fi = EnumConstant.GetType().GetField(EnumConstant.ToString());
                var attribute = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);

                return attribute.Length > 0 ? attribute[0].Description : EnumConstant.ToString();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

            return string.Empty;


        }

        #endregion

        public static bool IsNumeric(string value)
        {
            try
            {
                // Parses with the current culture and allows thousands separators, so "1,000"
                // counts as numeric in an English culture. Null or empty input gives false.
                return Double.TryParse(value, out _);

            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

            return false;
        }

        /// <summary>
        /// Broker setting. It is false until a broker is selected.
        /// </summary>
        public static bool PercentageFeatureEnabled()
        {
            try
            {
                if (SelectedBroker == null)
                {
                    return false;
                }

                return SelectedBroker.EnablePercentageFeature;
            }
            catch (Exception ex)
            {
                HandleException(ex);

            }

            return false;
        }

        /// <summary>
        /// When true, GetMoneyDescription swaps in the premium-style labels. It is false until a
        /// broker is selected.
        /// </summary>
        public static bool CommissionAsPremium()
        {
            try
            {
                if (SelectedBroker == null)
                {
                    return false;
                }

                return SelectedBroker.CommissionAsPremium;
            }
            catch (Exception ex)
            {
                HandleException(ex);

            }

            return false;
        }

        public static decimal FormatCustomDigits(decimal Amount, int numberOfDecimals = 2)
        {
            try
            {
                // Rounds by formatting with N digits and parsing the text back with the current
                // culture. For example, 1234.567 with 2 digits becomes "1,234.57" and then
                // 1234.57. If formatting or parsing throws, the input is returned unchanged.
                return Convert.ToDecimal(Amount.ToString("N" + numberOfDecimals));
            }
            catch (Exception ex)
            {
                HandleException(ex);

            }

            return Amount;
        }

        public static string FormatCustomDigitsString(decimal Amount, int numberOfDecimals)
        {
            try
            {
                // Like FormatCustomDigits but keeps the formatted text, group separators included.
                return Amount.ToString("N" + numberOfDecimals);
            }
            catch (Exception ex)
            {
                HandleException(ex);

            }

            return $"{Amount}";
        }

        /// <summary>
        /// Display text for a flag: "Yes" or "No".
        /// </summary>
        public static string GetBooleanString(bool value)
        {
            try
            {
                return (value ? "Yes" : "No");
            }
            catch (Exception ex)
            {
                HandleException(ex);

            }

            return "";
        }

        /// <summary>
        /// Smallest step for a number of decimal places, for example 3 gives "0.001". Only 0 to 7
        /// are mapped, and anything else gives an empty string.
        /// </summary>
        public static string GetDecimalDegitString(int DecimalDegitID)
        {
            switch (DecimalDegitID)
            {
                case 0:
                    return "1";
                case 1:
                    return "0.1";
                case 2:
                    return "0.01";
                case 3:
                    return "0.001";
                case 4:
                    return "0.0001";
                case 5:
                    return "0.00001";
                case 6:
                    return "0.000001";
                case 7:
                    return "0.0000001";
                default:
                    return "";
            }
        }

        #region Exception Handling Function..

        /// <summary>
        /// Reports a handled exception to App Center Crashes with broker, user, build and device
        /// details plus an optional message. A null exception is ignored. Any error while reporting
        /// is swallowed so the method never throws.
        /// </summary>
        public static void HandleException(Exception ex, string OptionalMessage = "Empty")
        {
            try
            {
                // Unlike TrackEvent, every user field is read through null-conditionals, so
                // reporting also works before login and after logout.
                if (ex != null)
                {
                    Crashes.TrackError(ex, new Dictionary<string, string>
                    {
                        { "Broker", SelectedBroker?.CompanyName ?? "" },
                        { "FirstName", appUser?.FirstName ?? "" },
                        { "LastName", appUser?.LastName ?? "" },
                        { "UserName", appUser?.UserName ?? "" },
                        { "Id", $"{appUser?.Id}" },
                        { "BuildString", GetAppBuild() ?? "" },
                        { "VersionString", GetAppVersion() ?? "" },
                        { "Name", DeviceInfo.Name ?? "" },
                        { "DeviceType", $"{DeviceInfo.DeviceType}" },
                        { "Model", DeviceInfo.Model ?? "" },
                        { "Platform", $"{DeviceInfo.Platform}" },
                        { "Optional Message", OptionalMessage ?? "" },
                    });
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region Preferences & HardwareInformations...

        /// <summary>
        /// Stores a string in the platform key-value preferences, where it persists between app
        /// runs.
        /// </summary>
        public static void SetPreference(string key, string value)
        {
            try
            {
                Preferences.Set(key, value);

            }
            catch (Exception ex)
            {
                HandleException(ex);

            }

        }

        public static string GetPreference(string key)
        {
            try
            {
                // A missing key gives an empty string, so use ContainsKey to tell a missing key
                // from a stored empty value.
                return Preferences.Get(key, "");

            }
            catch (Exception ex)
            {
                HandleException(ex);

            }

            return "";
        }

        /// <summary>
        /// Checks the platform preferences, not the Users or Scripts dictionaries.
        /// </summary>
        public static bool ContainsKey(string key)
        {
            try
            {
                return Preferences.ContainsKey(key);

            }
            catch (Exception ex)
            {
                HandleException(ex);

            }

            return false;
        }

        /// <summary>
        /// Label for a money transaction type. When the broker treats commission as premium,
        /// deposits read "Advance", withdrawals "Refund" and credits "Trust In" or "Trust Out".
        /// Adjustment never changes, and other types give an empty string.
        /// </summary>
        public static string GetMoneyDescription(Enums.MoneyTransaction_Enum type)
        {
            try
            {


                switch (type)
                {
                    case Enums.MoneyTransaction_Enum.Deposit:
                        return ApplicationManager.CommissionAsPremium() ? "Advance" : "Deposit";
                    case Enums.MoneyTransaction_Enum.Withdrawal:
                        return ApplicationManager.CommissionAsPremium() ? "Refund" : "Withdrawal";
                    case Enums.MoneyTransaction_Enum.Adjustment:
                        return "Adjustment";
                    case Enums.MoneyTransaction_Enum.Credit_In:
                        return ApplicationManager.CommissionAsPremium() ? "Trust In" : "Credit In";

                    case Enums.MoneyTransaction_Enum.Credit_Out:
                        return ApplicationManager.CommissionAsPremium() ? "Trust Out" : "Credit Out";
                    default:
                        break;


                }

            }
            catch (Exception ex)
            {
                HandleException(ex);

            }

            return "";
        }

        /// <summary>
        /// Returns the address of the first Ethernet or Wi-Fi interface that is up, in enumeration
        /// order. Returns an empty string when none match or the lookup throws.
        /// </summary>
        public static string GetMacAddress()
        {
            try
            {
                foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (nic.NetworkInterfaceType == NetworkInterfaceType.Ethernet ||
                    nic.NetworkInterfaceType == NetworkInterfaceType.Wireless80211)
                    {
                        if (nic.OperationalStatus == OperationalStatus.Up)
                        {
                            // The address is formatted through a ToString overload that takes ":"
                            // as the separator.
                            return nic.GetPhysicalAddress().ToString(":");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

            return "";
        }

        /// <summary>
        /// App version text from the platform. An empty string is returned if reading it throws.
        /// </summary>
        public static string GetAppVersion()
        {
            try
            {
                return AppInfo.VersionString;
            }
            catch (Exception ex)
            {
                HandleException(ex);

            }

            return "";
        }

        /// <summary>
        /// App build text from the platform, also sent with every crash report.
        /// </summary>
        public static string GetAppBuild()
        {
            try
            {
                return AppInfo.BuildString;

            }
            catch (Exception ex)
            {
                HandleException(ex);

            }

            return "";
        }

        #endregion
    }
}
