/*
 * Drives the closed-position history report screen. Users pick an account, and optionally a script
 * or script group, through two auto-suggest boxes, then set a date range and commission filters
 * with tap toggles and submit. Submitting builds a day-aligned date range and a list of script
 * ids, fetches closed positions from the admin service, and maps and sorts them into Data after
 * applying the chosen commission filters. When the reports view model has the net report type
 * selected, the rows are also folded into NetData, one entry per user, currency and position type.
 * On success the screen navigates to one of two Shell routes; otherwise it shows a toast alert.
 * All seven commands share one CanExecute predicate, which the submit handler switches off while a
 * request runs.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Backoffice_Mobile.BLL.Generices;
using Backoffice_Mobile.BLL.Results;
using Backoffice_Mobile.Classes;
using static Backoffice_Mobile.Classes.Enums;
using Backoffice_Mobile.Items;
using Backoffice_Mobile.ToastMessage;
using dotMorten.Xamarin.Forms;
using Xamarin.Forms;

namespace Backoffice_Mobile.ViewsModels
{
    public class CloseHistoryPageViewModel : BasePageViewModel
    {
        #region Public Properties
        private bool _WithDemoAccounts;
        /// <summary>
        /// Each boolean setter compares against the backing field before calling SetProperty, so
        /// assigning the same value changes nothing.
        /// </summary>
        public bool WithDemoAccounts { get => _WithDemoAccounts; set { if (_WithDemoAccounts != value) { SetProperty(ref _WithDemoAccounts, value); } } }

        private bool _IgnoreFullZeroCommission;
        /// <summary>
        /// When set, only rows where the open or the close commission is greater than zero are
        /// kept.
        /// </summary>
        public bool IgnoreFullZeroCommission { get => _IgnoreFullZeroCommission; set { if (_IgnoreFullZeroCommission != value) { SetProperty(ref _IgnoreFullZeroCommission, value); } } }

        private bool _IgnoreZeroOpenCommission;
        /// <summary>
        /// When set, only rows with an open commission greater than zero are kept.
        /// </summary>
        public bool IgnoreZeroOpenCommission { get => _IgnoreZeroOpenCommission; set { if (_IgnoreZeroOpenCommission != value) { SetProperty(ref _IgnoreZeroOpenCommission, value); } } }

        private bool _IgnoreZeroCloseCommission;
        /// <summary>
        /// When set, only rows with a close commission greater than zero are kept.
        /// </summary>
        public bool IgnoreZeroCloseCommission { get => _IgnoreZeroCloseCommission; set { if (_IgnoreZeroCloseCommission != value) { SetProperty(ref _IgnoreZeroCloseCommission, value); } } }

        public ICommand SubmitCommand { get; private set; }
        public ICommand WithDemoAccountsTapGestureRecognizerCommand { get; private set; }
        public ICommand IgnoreFullZeroCommissionTapGestureRecognizerCommand { get; private set; }
        public ICommand IgnoreZeroOpenCommissionTapGestureRecognizerCommand { get; private set; }
        public ICommand IgnoreZeroCloseCommissionTapGestureRecognizerCommand { get; private set; }
        public ICommand FromBeginningTapGestureRecognizerCommand { get; private set; }
        public ICommand TillNowCheckedTapGestureRecognizerCommand { get; private set; }

        /// <summary>
        /// Every command built in the constructor uses this predicate, so they all report the same
        /// executable state, taken from CanExecuteCommands on the base view model.
        /// </summary>
        bool CanExecute(object arg) { return CanExecuteCommands; }

        private bool _FromBeginningChecked;
        private bool _TillNowChecked;
        /// <summary>
        /// Both range ends start at the application's current time, and submission drops the time
        /// part of each.
        /// </summary>
        private DateTime _FromDate = ApplicationManager.AppNow();
        private DateTime _ToDate = ApplicationManager.AppNow();
        /// <summary>
        /// Per-ticket rows of the last successful request, newest close first, after the commission
        /// filters.
        /// </summary>
        private List<CloseHistoryItem> _Data;
        /// <summary>
        /// Aggregated rows of the last net report, keyed by a text key built from user id, position
        /// currency id and position type.
        /// </summary>
        private ObservableConcurrentDictionary<string, NetCloseHistoryItem> _NetData;
        #endregion

        #region Public Constructors
        /// <summary>
        /// Wires each command to its handler with the shared CanExecute predicate.
        /// </summary>
        public CloseHistoryPageViewModel()
        {
            SubmitCommand = new Command(HandleSubmitCommand, CanExecute);
            WithDemoAccountsTapGestureRecognizerCommand = new Command(HandleWithDemoAccountsTapGestureRecognizerCommand, CanExecute);
            IgnoreFullZeroCommissionTapGestureRecognizerCommand = new Command(HandleIgnoreFullZeroCommissionTapGestureRecognizerCommand, CanExecute);
            IgnoreZeroOpenCommissionTapGestureRecognizerCommand = new Command(HandleIgnoreZeroOpenCommissionTapGestureRecognizerCommand, CanExecute);
            IgnoreZeroCloseCommissionTapGestureRecognizerCommand = new Command(HandleIgnoreZeroCloseCommissionTapGestureRecognizerCommand, CanExecute);
            FromBeginningTapGestureRecognizerCommand = new Command(HandleFromBeginningTapGestureRecognizerCommand, CanExecute);
            TillNowCheckedTapGestureRecognizerCommand = new Command(HandleTillNowCheckedTapGestureRecognizerCommand, CanExecute);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// This is async void because Command calls it as a plain delegate. It clears
        /// CanExecuteCommands before awaiting the request and sets it back afterwards, so the
        /// shared predicate reports false for every command while the request is in flight.
        /// SubmitActionAsync catches its own exceptions, so a failed request normally still reaches
        /// the reset.
        /// </summary>
        private async void HandleSubmitCommand(object obj)
        {
            CanExecuteCommands = false;
            await SubmitActionAsync();
            CanExecuteCommands = true;
        }

        /// <summary>
        /// With no user selected it only shows an alert, and the loading indicator is never shown.
        /// Otherwise the indicator is shown and then hidden on each path that follows, including
        /// the catch block.
        /// </summary>
        async Task SubmitActionAsync()
        {
            try
            {
                if (IsSubmitEnable)
                {
                    DependencyService.Get<IMessage>().ShowLoading();

                    // The report type is read from the reports view model through the locator, not
                    // from this class. The same test picks the tracking label here, decides
                    // whether NetData is built, and picks the navigation route.
                    if (ApplicationManager.viewModelLocator.ReportsViewModel.SelectedReportType.Type == Reports_Enum.Net_Close_History)
                    {
                        ApplicationManager.TrackEvent("Net Closed History Report");
                    }
                    else
                    {
                        ApplicationManager.TrackEvent("Closed History Report");
                    }

                    DateTime dtDateFrom;
                    if (FromBeginningChecked)
                    {
                        // Taking only the date parts of DateTime.MinValue gives the earliest
                        // representable midnight, so the range has no lower bound in practice.
                        dtDateFrom = new DateTime(DateTime.MinValue.Year, DateTime.MinValue.Month, DateTime.MinValue.Day, 0, 0, 0, 0);
                    }
                    else
                    {
                        // Only the calendar day is kept. A FromDate carrying 14:20 becomes
                        // 00:00:00.000 of that same day, so the whole start day is included.
                        dtDateFrom = new DateTime(FromDate.Year, FromDate.Month, FromDate.Day, 0, 0, 0, 0);
                    }

                    DateTime dtDateTo;
                    if (TillNowChecked)
                    {
                        // DateTime.MaxValue's date at 23:59:59.999 stays below MaxValue itself, so
                        // this constructor call is valid and the range has no upper bound in
                        // practice.
                        dtDateTo = new DateTime(DateTime.MaxValue.Year, DateTime.MaxValue.Month, DateTime.MaxValue.Day, 23, 59, 59, 999);
                    }
                    else
                    {
                        // The end is pushed to the last millisecond of the chosen day, so
                        // positions closed at any time that day fall inside the range.
                        dtDateTo = new DateTime(ToDate.Year, ToDate.Month, ToDate.Day, 23, 59, 59, 999);
                    }

                    // Stays empty when no script is selected, and the service is called with that
                    // empty list.
                    List<long> qCurrencies = new List<long>();

                    Data = null;
                    // A fresh empty list is assigned before the request. This way Data is never
                    // null at the count check further down, even when the response has no rows.
                    Data = new List<CloseHistoryItem>();

                    if (SelectedScript != null)
                    {
                        // A plain script sends just its own id. Any other type is expanded into
                        // the ids of every Script-type entry that CurrencyIsChild places under it.
                        if (SelectedScript.CurrencyTypeId == ScriptType_Enum.Script)
                        {
                            qCurrencies.Add(SelectedScript.Id);
                        }
                        else
                        {
                            // A group that has no Script-type children yields an empty list here.
                            // The script auto-suggest box does not offer such groups.
                            qCurrencies = ApplicationManager.Scripts.Values.Where(cur => cur.CurrencyTypeId == ScriptType_Enum.Script && ApplicationManager.CurrencyIsChild(cur.Id, SelectedScript.Id)).Select(cur => cur.Id).ToList();
                        }
                    }

                    // The user id, script ids, inclusive range and demo flag all go in one call. A
                    // null response falls through to the generic failure alert.
                    MultiRows<ClosePositionHistoryResult> response = await ApplicationManager._ArkFactory.AdminService.GetClosedPositionsReportAsync(SelectedUser.Id, qCurrencies, dtDateFrom, dtDateTo, WithDemoAccounts);
                    if (response != null)
                    {
                        if (response.Success)
                        {
                            if (response.Data != null)
                            {
                                // Each service row is copied field by field into a
                                // CloseHistoryItem, CurrencyName becoming ScriptName. The list is
                                // then ordered by CloseDate, newest first.
                                Data = response.Data.Select(x => new CloseHistoryItem()
                                {
                                    UserID = x.UserID,
                                    ScriptName = x.CurrencyName,
                                    PosCurrencyID = x.PosCurrencyID,
                                    TicketId = x.TicketID,
                                    PosType = x.PosType,
                                    CloseDate = x.CloseDate,
                                    OpenDate = x.OpenDate,
                                    CloseAmount = x.CloseAmount,
                                    OpenPosAmount = x.OpenPosAmount,
                                    OpenTicketID = x.OpenTicketID,
                                    OpenPrice = x.OpenPrice,
                                    ClosePrice = x.ClosePrice,
                                    CloseRefCurrencyPrice = x.CloseRefCurrencyPrice,
                                    CloseProfit = x.CloseProfit,
                                    OpenCommission = x.OpenCommission,
                                    CloseCommission = x.CloseCommission,
                                    CloseComment = x.CloseComment,
                                    ClientTelePass = x.ClientTelePass
                                }).OrderByDescending(x => x.CloseDate).ToList();

                                // The three filters run in sequence, each on the output of the one
                                // before, so their effects add up. With both the open and close
                                // flags on, only rows where both commissions are above zero
                                // survive. The full-zero filter then removes nothing extra.
                                if (IgnoreFullZeroCommission)
                                {
                                    Data = Data.Where(x => x.CloseCommission > 0 | x.OpenCommission > 0).ToList();
                                }
                                if (IgnoreZeroOpenCommission)
                                {
                                    Data = Data.Where(x => x.OpenCommission > 0).ToList();
                                }
                                if (IgnoreZeroCloseCommission)
                                {
                                    Data = Data.Where(x => x.CloseCommission > 0).ToList();
                                }

                                // Net aggregation runs over the filtered Data, so rows removed by
                                // the commission filters never reach NetData.
                                if (ApplicationManager.viewModelLocator.ReportsViewModel.SelectedReportType.Type == Reports_Enum.Net_Close_History)
                                {
                                    NetData = null;
                                    // A new dictionary is created on every submit, so groups from
                                    // an earlier request do not carry over.
                                    NetData = new ObservableConcurrentDictionary<string, NetCloseHistoryItem>();

                                    // Used only as a set of open ticket ids already counted. Its
                                    // scope is the whole loop, not one group, so each open
                                    // ticket's OpenPosAmount is added at most once across all
                                    // groups.
                                    Dictionary<long, long> dicOpenTickets = new Dictionary<long, long>();
                                    foreach (CloseHistoryItem item in Data)
                                    {
                                        // The key concatenates the tags and values, for example
                                        // user 12, currency 7 and position type X give "U12C7TX".
                                        // Rows of the same user, position currency and position
                                        // type fold into one entry.
                                        if (NetData.ContainsKey("U" + item.UserID.ToString() + "C" + item.PosCurrencyID.ToString() + "T" + item.PosType.ToString()))
                                        {
                                            NetCloseHistoryItem NetDataItem = NetData["U" + item.UserID.ToString() + "C" + item.PosCurrencyID.ToString() + "T" + item.PosType.ToString()];

                                            // The three prices are averages weighted by
                                            // CloseAmount and must run before CloseAmount is
                                            // increased below. For example, an existing 2 at 100
                                            // merged with 3 at 110 gives (2*100 + 3*110) / 5 =
                                            // 106. When the two amounts sum to zero, the earlier
                                            // price is kept.
                                            if ((NetDataItem.CloseAmount + item.CloseAmount) != 0)
                                                NetDataItem.OpenPrice = ((NetDataItem.CloseAmount * NetDataItem.OpenPrice) + (item.CloseAmount * item.OpenPrice)) / (NetDataItem.CloseAmount + item.CloseAmount);

                                            // Same weighting as the open price, applied to the
                                            // close price.
                                            if ((NetDataItem.CloseAmount + item.CloseAmount) != 0)
                                                NetDataItem.ClosePrice = ((NetDataItem.CloseAmount * NetDataItem.ClosePrice) + (item.CloseAmount * item.ClosePrice)) / (NetDataItem.CloseAmount + item.CloseAmount);

                                            // Same weighting again, applied to the reference
                                            // currency price at close.
                                            if ((NetDataItem.CloseAmount + item.CloseAmount) != 0)
                                                NetDataItem.CloseRefCurrencyPrice = ((NetDataItem.CloseAmount * NetDataItem.CloseRefCurrencyPrice) + (item.CloseAmount * item.CloseRefCurrencyPrice)) / (NetDataItem.CloseAmount + item.CloseAmount);

                                            // CloseAmount grows only after all three averages have
                                            // used the old value.
                                            NetDataItem.CloseAmount += item.CloseAmount;
                                            // A partial close of an open ticket already counted,
                                            // in any group, adds nothing more to OpenPosAmount.
                                            if (!dicOpenTickets.ContainsKey(item.OpenTicketID))
                                            {
                                                NetDataItem.OpenPosAmount += item.OpenPosAmount;
                                                dicOpenTickets.Add(item.OpenTicketID, item.OpenTicketID);
                                            }
                                            // Open commission is charged in proportion to the part
                                            // of the open position this row closed. For example,
                                            // closing 5 of 10 with an open commission of 4 adds (5
                                            // / 10) * 4 = 2.
                                            NetDataItem.OpenCommission += ((item.CloseAmount / item.OpenPosAmount) * item.OpenCommission);
                                            // Close commission, profit and percentage value are
                                            // summed as they are, and Count tracks how many ticket
                                            // rows were merged.
                                            NetDataItem.CloseCommission += item.CloseCommission;
                                            NetDataItem.CloseProfit += item.CloseProfit;
                                            NetDataItem.PercentageValue += item.PercentageValue;
                                            NetDataItem.Count += 1;
                                        }
                                        else
                                        {
                                            // The first row of a key seeds the entry. Its prices
                                            // become the starting weighted averages, and Count
                                            // starts at 1.
                                            NetCloseHistoryItem NetDataItem = new NetCloseHistoryItem();

                                            NetDataItem.UserID = item.UserID;
                                            NetDataItem.PosCurrencyID = item.PosCurrencyID;
                                            NetDataItem.CloseAmount = item.CloseAmount;
                                            // If this open ticket was already counted under
                                            // another key, OpenPosAmount is left unset on this new
                                            // entry.
                                            if (!dicOpenTickets.ContainsKey(item.OpenTicketID))
                                            {
                                                NetDataItem.OpenPosAmount = item.OpenPosAmount;
                                                dicOpenTickets.Add(item.OpenTicketID, item.OpenTicketID);
                                            }
                                            // The same proration as for merged rows, closed share
                                            // times open commission.
                                            NetDataItem.OpenCommission = ((item.CloseAmount / item.OpenPosAmount) * item.OpenCommission);
                                            NetDataItem.CloseCommission = item.CloseCommission;
                                            NetDataItem.OpenPrice = item.OpenPrice;
                                            NetDataItem.ClosePrice = item.ClosePrice;
                                            NetDataItem.CloseRefCurrencyPrice = item.CloseRefCurrencyPrice;
                                            NetDataItem.PosType = item.PosType;
                                            NetDataItem.CloseProfit = item.CloseProfit;
                                            NetDataItem.PercentageValue = item.PercentageValue;
                                            NetDataItem.Count = 1;

                                            NetData.Add("U" + item.UserID.ToString() + "C" + item.PosCurrencyID.ToString() + "T" + item.PosType.ToString(), NetDataItem);
                                        }
                                    }
                                }
                            }

                            // In net mode navigation also depends on Data, not NetData. An empty
                            // result after filtering, or a null Data in the response, leads to the
                            // no-data alert.
                            if (Data.Count() > 0)
                            {
                                if (ApplicationManager.viewModelLocator.ReportsViewModel.SelectedReportType.Type == Reports_Enum.Net_Close_History)
                                {
                                    // Routes are resolved by Shell, and the route chosen matches
                                    // the report type tested above.
                                    await Shell.Current.GoToAsync("NetCloseHistoryResultPage");
                                }
                                else
                                {
                                    await Shell.Current.GoToAsync("CloseHistoryResultPage");
                                }
                            }
                            else
                            {
                                DependencyService.Get<IMessage>().LongAlert("No data to display");
                            }
                        }
                        else
                        {
                            // A response that is present but unsuccessful shows the service's own
                            // message.
                            DependencyService.Get<IMessage>().LongAlert(response.Message);
                        }
                        // The response is disposed on both the success and the message path once
                        // its rows have been copied into CloseHistoryItem objects.
                        response.Dispose();
                        response = null;
                    }
                    else
                    {
                        DependencyService.Get<IMessage>().LongAlert("Unable To Get Close History Report, Please Try Again Later.");
                    }
                    DependencyService.Get<IMessage>().HideLoading();
                    return;
                }
                DependencyService.Get<IMessage>().LongAlert("Select user please");
            }
            catch (Exception ex)
            {
                // Any exception during the request, mapping or aggregation shows the generic
                // alert, hides the loading indicator and goes to the application's exception
                // handler.
                DependencyService.Get<IMessage>().LongAlert("Unable To Get Close History Report, Please Try Again Later.");
                DependencyService.Get<IMessage>().HideLoading();
                ApplicationManager.HandleException(ex, "Empty");
            }
        }

        #endregion

        #region Prop
        /// <summary>
        /// Each tap handler flips one boolean property. The new value always differs from the old,
        /// so the setter always raises its change.
        /// </summary>
        private void HandleWithDemoAccountsTapGestureRecognizerCommand(object obj)
        {
            try
            {
                WithDemoAccounts = !WithDemoAccounts;
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
            }
        }

        /// <summary>
        /// Flips the filter that keeps rows with any commission above zero.
        /// </summary>
        private void HandleIgnoreFullZeroCommissionTapGestureRecognizerCommand(object obj)
        {
            try
            {
                IgnoreFullZeroCommission = !IgnoreFullZeroCommission;
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
            }
        }

        /// <summary>
        /// Flips the filter that keeps only rows with an open commission.
        /// </summary>
        private void HandleIgnoreZeroOpenCommissionTapGestureRecognizerCommand(object obj)
        {
            try
            {
                IgnoreZeroOpenCommission = !IgnoreZeroOpenCommission;
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
            }
        }

        /// <summary>
        /// Flips the filter that keeps only rows with a close commission.
        /// </summary>
        private void HandleIgnoreZeroCloseCommissionTapGestureRecognizerCommand(object obj)
        {
            try
            {
                IgnoreZeroCloseCommission = !IgnoreZeroCloseCommission;
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
            }
        }

        /// <summary>
        /// Flipping this also raises a change for FromDateEnabled through the property setter.
        /// </summary>
        private void HandleFromBeginningTapGestureRecognizerCommand(object obj)
        {
            try
            {
                FromBeginningChecked = !FromBeginningChecked;
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
            }
        }

        /// <summary>
        /// Flipping this also raises a change for ToDateEnabled through the property setter.
        /// </summary>
        private void HandleTillNowCheckedTapGestureRecognizerCommand(object obj)
        {
            try
            {
                TillNowChecked = !TillNowChecked;
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
            }
        }

        /// <summary>
        /// FromDateEnabled is derived from this flag and has no setter of its own, so this setter
        /// raises its change by name.
        /// </summary>
        public bool FromBeginningChecked
        {
            get => _FromBeginningChecked;
            set
            {
                if (_FromBeginningChecked != value)
                {
                    SetProperty(ref _FromBeginningChecked, value);
                    OnPropertyChanged(nameof(FromDateEnabled));
                }
            }
        }

        /// <summary>
        /// ToDateEnabled is derived from this flag and has no setter of its own, so this setter
        /// raises its change by name.
        /// </summary>
        public bool TillNowChecked
        {
            get => _TillNowChecked;
            set
            {
                if (_TillNowChecked != value)
                {
                    SetProperty(ref _TillNowChecked, value);
                    OnPropertyChanged(nameof(ToDateEnabled));
                }
            }
        }

        /// <summary>
        /// True while the from-beginning option is off. A bound date control can read it to know
        /// whether FromDate is used.
        /// </summary>
        public bool FromDateEnabled
        {
            get => !FromBeginningChecked;
        }

        /// <summary>
        /// True while the till-now option is off.
        /// </summary>
        public bool ToDateEnabled
        {
            get => !TillNowChecked;
        }

        public DateTime FromDate
        {
            get => _FromDate;
            set
            {
                if (_FromDate != value)
                {
                    SetProperty(ref _FromDate, value);
                }
            }
        }

        public DateTime ToDate
        {
            get => _ToDate;
            set
            {
                if (_ToDate != value)
                {
                    SetProperty(ref _ToDate, value);
                }
            }
        }

        /// <summary>
        /// The guard compares list references, so a new list raises a change even when its contents
        /// match the old one.
        /// </summary>
        public List<CloseHistoryItem> Data
        {
            get => _Data;
            set
            {
                if (_Data != value)
                {
                    SetProperty(ref _Data, value);
                }
            }
        }

        public ObservableConcurrentDictionary<string, NetCloseHistoryItem> NetData
        {
            get => _NetData;
            set
            {
                if (_NetData != value)
                {
                    SetProperty(ref _NetData, value);
                }
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Set only by a chosen suggestion and cleared on every user keystroke. A typed name that
        /// is never chosen leaves it null.
        /// </summary>
        public User SelectedUser { get; set; }

        /// <summary>
        /// Like SelectedUser, cleared on typing. A null value means no script filter, so the
        /// request goes out with an empty id list.
        /// </summary>
        public Script SelectedScript { get; set; }

        /// <summary>
        /// Only a selected user is required. Script and dates always have usable values.
        /// </summary>
        bool IsSubmitEnable
        {
            get => SelectedUser != null;
        }

        #endregion

        #region Event Handlers
        /// <summary>
        /// Only user typing is acted on. Text written by SuggestionChosen does not report
        /// UserInput, so it does not clear the user it just set.
        /// </summary>
        internal void AutoSuggestBox_TextChanged(AutoSuggestBox sender, AutoSuggestBoxTextChangedEventArgs args)
        {
            try
            {
                if (args.Reason == AutoSuggestionBoxTextChangeReason.UserInput)
                {
                    sender.ItemsSource = null;
                    // Clearing the selection on every keystroke means editing the box after a
                    // choice disables submit until a suggestion is chosen again.
                    SelectedUser = null;

                    // This reads sender.Text directly, so a box containing only whitespace shows
                    // no suggestions.
                    if (string.IsNullOrEmpty(sender.Text.Trim()))
                    {
                        return;
                    }

                    // Only Client and Office users are offered. AccountId matches as a substring
                    // of its text, and user, first and last names match ignoring case, with null
                    // names skipped.
                    var currenciesSource = ApplicationManager.Users.Values.Where(user => (user.UserType == UsersTypes_Enum.Client || user.UserType == UsersTypes_Enum.Office)
                    && (
                         user.AccountId.ToString().Contains(sender.Text.Trim())
                    || (user.UserName != null && user.UserName.ToLower().Contains(sender.Text.Trim().ToLower()))
                    || (user.FirstName != null && user.FirstName.ToLower().Contains(sender.Text.Trim().ToLower()))
                    || (user.LastName != null && user.LastName.ToLower().Contains(sender.Text.Trim().ToLower())))
                    ).ToList();

                    if (currenciesSource != null && currenciesSource.Count() > 0)
                    {
                        // Suggestions are sorted by NodeText, the same text written into the box
                        // when one is chosen.
                        sender.ItemsSource = currenciesSource.OrderBy(x => x.NodeText).ToList();
                    }
                }
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
            }
        }

        internal void AutoSuggestBox_SuggestionChosen(AutoSuggestBox sender, AutoSuggestBoxSuggestionChosenEventArgs args)
        {
            try
            {
                if (args != null && args.SelectedItem != null)
                {
                    // The chosen item is taken to be a User, which holds because TextChanged fills
                    // ItemsSource only with users.
                    SelectedUser = (User)args.SelectedItem;
                    sender.Text = SelectedUser.NodeText;
                }
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
            }
        }

        internal void AutoSuggestBox_QuerySubmitted(AutoSuggestBox sender, AutoSuggestBoxQuerySubmittedEventArgs args)
        {
            try
            {
                if (args.ChosenSuggestion != null)
                {
                }
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
            }
        }

        /// <summary>
        /// Mirrors the user box for scripts. Typing clears SelectedScript, and only user input
        /// rebuilds the suggestions.
        /// </summary>
        internal void ScriptAutoSuggestBox_TextChanged(AutoSuggestBox sender, AutoSuggestBoxTextChangedEventArgs args)
        {
            try
            {
                if (args.Reason == AutoSuggestionBoxTextChangeReason.UserInput)
                {
                    sender.ItemsSource = null;
                    SelectedScript = null;

                    if (string.IsNullOrEmpty(sender.Text.Trim()))
                    {
                        return;
                    }

                    BindingList<Script> allCurrencies = new BindingList<Script>();
                    foreach (Script script in ApplicationManager.Scripts.Values)
                    {
                        // Names match as a case-insensitive substring. Groups are offered only
                        // when at least one Script-type entry is their child, so choosing one
                        // never expands to an empty id list at submit.
                        if (script.Name.ToLower().Contains(sender.Text.Trim().ToLower()))
                            if (script.CurrencyTypeId != ScriptType_Enum.Group || ApplicationManager.Scripts.Values.Where(child => child.CurrencyTypeId == ScriptType_Enum.Script && ApplicationManager.CurrencyIsChild(child.Id, script.Id)).Count() != 0)
                            {
                                allCurrencies.Add(script);
                            }
                    }

                    if (allCurrencies != null && allCurrencies.Count() > 0)
                    {
                        // Suggestions are sorted by CustomName, which is also the text shown once
                        // one is chosen.
                        sender.ItemsSource = allCurrencies.OrderBy(x => x.CustomName).ToList();
                    }
                }
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
            }
        }

        internal void ScriptAutoSuggestBox_SuggestionChosen(AutoSuggestBox sender, AutoSuggestBoxSuggestionChosenEventArgs args)
        {
            try
            {
                if (args != null && args.SelectedItem != null)
                {
                    // The chosen item is taken to be a Script, matching the list built in
                    // ScriptAutoSuggestBox_TextChanged.
                    SelectedScript = (Script)args.SelectedItem;
                    sender.Text = SelectedScript.CustomName;
                }
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
            }
        }

        internal void ScriptAutoSuggestBox_QuerySubmitted(AutoSuggestBox sender, AutoSuggestBoxQuerySubmittedEventArgs args)
        {
            try
            {
                if (args.ChosenSuggestion != null)
                {
                }
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
            }
        }
        #endregion
    }
}
