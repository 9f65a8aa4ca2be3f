/*
 * Drives the open-positions history report form: the user picks an account holder and, optionally,
 * a script through two auto-suggest boxes, then picks a side, a date range and a demo-account
 * toggle, and submits. On submit, SubmitActionAsync turns the dates into whole-day bounds and
 * expands a script group into its leaf script ids. It then calls the trading service, maps the
 * rows into Data sorted newest first, and for the net report type folds them into NetData per
 * user, currency and side. It then navigates by route to one of two result pages. The report type
 * comes from the shared ReportsViewModel, and the user and script lists come from
 * ApplicationManager. SelectedUser must be set by picking a suggestion before submitting, because
 * any typed change clears it.
 */
using Backoffice_Mobile.BLL.Generices;
using Backoffice_Mobile.BLL.Results;
using Backoffice_Mobile.Classes;
using static Backoffice_Mobile.Classes.Enums;
using Backoffice_Mobile.Items;
using Backoffice_Mobile.ToastMessage;

using dotMorten.Xamarin.Forms;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

using Xamarin.Forms;

namespace Backoffice_Mobile.ViewsModels
{
    public class OpenPositionsHistoryPageViewModel : BasePageViewModel
    {
        #region Fields

        /// <summary>
        /// Options for the side picker, filled once in the constructor with Both, Buy and Sell.
        /// </summary>
        private BindingList<PositionType> _PosTypes = null;
        private PositionType _SelectedPositionType = null;
        private bool _WithDemoAccounts = false;
        /// <summary>
        /// When either flag is true, SubmitActionAsync replaces the matching date bound with a
        /// DateTime extreme, and the related picker is disabled through FromDateEnabled or
        /// ToDateEnabled.
        /// </summary>
        private bool _FromBeginningChecked = false;
        private bool _TillNowChecked = false;
        /// <summary>
        /// Both dates start at the application's current time. Only their date part is used on
        /// submit.
        /// </summary>
        private DateTime _FromDate = ApplicationManager.AppNow();
        private DateTime _ToDate = ApplicationManager.AppNow();
        /// <summary>
        /// Flat report rows, newest first. Reset to a fresh empty list at the start of every
        /// submit.
        /// </summary>
        private List<OpenPositionsReportItem> _Data = null;
        /// <summary>
        /// Aggregated rows keyed by user, currency and side. Rebuilt only when the net report type
        /// is selected.
        /// </summary>
        private ObservableConcurrentDictionary<string, NetOpenPositionsReportItem> _NetData = null;

        #endregion Fields

        #region Ctor

        public OpenPositionsHistoryPageViewModel() : base()
        {
            // All four commands share CanExecute, so they are all gated by the same
            // CanExecuteCommands flag while a submit runs.
            SubmitCommand = new Command(HandleSubmitCommand, CanExecute);
            WithDemoAccountsTapGestureRecognizerCommand = new Command(HandleWithDemoAccountsTapGestureRecognizerCommand, CanExecute);
            FromBeginningTapGestureRecognizerCommand = new Command(HandleFromBeginningTapGestureRecognizerCommand, CanExecute);
            TillNowCheckedTapGestureRecognizerCommand = new Command(HandleTillNowCheckedTapGestureRecognizerCommand, CanExecute);
            // The first entry uses Both with a fixed "ALL" label. Buy and Sell take their enum
            // descriptions.
            PosTypes = new BindingList<PositionType>()
            {
                new PositionType(NewPosition_Enum.Both, "ALL"),
                new PositionType(NewPosition_Enum.Buy, ApplicationManager.GetEnumDescription(NewPosition_Enum.Buy)),
                new PositionType(NewPosition_Enum.Sell, ApplicationManager.GetEnumDescription(NewPosition_Enum.Sell)),
            };
            // Starts on Both so SubmitActionAsync has a non-null side to send even if the picker
            // is never touched.
            SelectedPositionType = PosTypes[0];
        }
        #endregion Ctor

        #region Public Properties

        public BindingList<PositionType> PosTypes
        {
            get
            {
                return _PosTypes;
            }
            set
            {
                if (_PosTypes != value)
                {
                    SetProperty(ref _PosTypes, value);
                }
            }
        }
        public PositionType SelectedPositionType
        {
            get
            {
                return _SelectedPositionType;
            }
            set
            {
                // Null assignments are ignored, for example when a picker clears its selection, so
                // the last chosen side stays selected.
                if (_SelectedPositionType != value && value != null)
                {
                    SetProperty(ref _SelectedPositionType, value);
                }
            }
        }
        private void HandleWithDemoAccountsTapGestureRecognizerCommand(object obj)
        {
            try
            {
                // Toggles through the property rather than the field so that change notification
                // fires.
                WithDemoAccounts = !WithDemoAccounts;
            }
            catch (Exception exc)
            {
                ApplicationManager.HandleException(exc, "Empty");
            }
        }
        private void HandleFromBeginningTapGestureRecognizerCommand(object obj)
        {
            try
            {
                FromBeginningChecked = !FromBeginningChecked;
            }
            catch (Exception exc)
            {
                ApplicationManager.HandleException(exc, "Empty");
            }
        }
        private void HandleTillNowCheckedTapGestureRecognizerCommand(object obj)
        {
            try
            {
                TillNowChecked = !TillNowChecked;
            }
            catch (Exception exc)
            {
                ApplicationManager.HandleException(exc, "Empty");
            }
        }
        public ICommand SubmitCommand { get; private set; }
        public ICommand WithDemoAccountsTapGestureRecognizerCommand { get; private set; }
        public ICommand FromBeginningTapGestureRecognizerCommand { get; private set; }
        public ICommand TillNowCheckedTapGestureRecognizerCommand { get; private set; }
        /// <summary>
        /// Set only by AutoSuggestBox_SuggestionChosen and cleared on each typed change, so submit
        /// needs a suggestion picked after the last keystroke.
        /// </summary>
        public User SelectedUser { get; set; }
        /// <summary>
        /// Optional. Null means no script filter, and the request then carries an empty id list.
        /// </summary>
        public Script SelectedScript { get; set; }
        /// <summary>
        /// This is the only precondition for submitting. The dates and the script are not checked.
        /// </summary>
        private bool IsSubmitEnable
        {
            get
            {
                return SelectedUser != null;
            }
        }
        public bool WithDemoAccounts
        {
            get
            {
                return _WithDemoAccounts;
            }
            set
            {
                if (_WithDemoAccounts != value)
                {
                    SetProperty(ref _WithDemoAccounts, value);
                }
            }
        }
        public bool FromBeginningChecked
        {
            get
            {
                return _FromBeginningChecked;
            }
            set
            {
                if (_FromBeginningChecked != value)
                {
                    SetProperty(ref _FromBeginningChecked, value);
                    // FromDateEnabled is computed from this flag, so its change is raised here
                    // too, which lets a bound date picker follow it.
                    OnPropertyChanged(nameof(FromDateEnabled));
                }
            }
        }
        public bool TillNowChecked
        {
            get
            {
                return _TillNowChecked;
            }
            set
            {
                if (_TillNowChecked != value)
                {
                    SetProperty(ref _TillNowChecked, value);
                    // Same pairing as FromBeginningChecked: ToDateEnabled is derived from this
                    // flag, so its change is announced together with it.
                    OnPropertyChanged(nameof(ToDateEnabled));
                }
            }
        }
        public DateTime FromDate
        {
            get
            {
                return _FromDate;
            }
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
            get
            {
                return _ToDate;
            }
            set
            {
                if (_ToDate != value)
                {
                    SetProperty(ref _ToDate, value);
                }
            }
        }
        public bool FromDateEnabled
        {
            get
            {
                return !FromBeginningChecked;
            }
        }
        public bool ToDateEnabled
        {
            get
            {
                return !TillNowChecked;
            }
        }
        #endregion Public Properties

        #region Private Functions

        private bool CanExecute(object arg)
        {
            // Shared by every command and held false for the whole run of a submit.
            return CanExecuteCommands;
        }
        private async void HandleSubmitCommand(object obj)
        {
            // The commands are disabled before awaiting while the request runs. SubmitActionAsync
            // catches its own exceptions, so the flag is restored on every path.
            CanExecuteCommands = false;
            await SubmitActionAsync();
            CanExecuteCommands = true;
        }
        #endregion Private Functions

        #region Public Funtions
        public List<OpenPositionsReportItem> Data
        {
            get
            {
                return _Data;
            }
            set
            {
                if (_Data != value)
                {
                    SetProperty(ref _Data, value);
                }
            }
        }
        public ObservableConcurrentDictionary<string, NetOpenPositionsReportItem> NetData
        {
            get
            {
                return _NetData;
            }
            set
            {
                if (_NetData != value)
                {
                    SetProperty(ref _NetData, value);
                }
            }
        }
        #endregion Public Funtions

        #region Protected Functions

        private async Task SubmitActionAsync()
        {
            try
            {
                // Without a chosen user nothing is loaded, no loading indicator is shown, and only
                // a toast appears.
                if (IsSubmitEnable)
                {
                    DependencyService.Get<IMessage>().ShowLoading();
                    // The report type is read from the shared ReportsViewModel. The same check
                    // later selects the aggregation and the target page.
                    if (ApplicationManager.viewModelLocator.ReportsViewModel.SelectedReportType.Type == Reports_Enum.Net_Open_Positions)
                    {
                        ApplicationManager.TrackEvent("Net Open Positions Report");
                    }
                    else
                    {
                        ApplicationManager.TrackEvent("Open Positions Report");
                    }
                    DateTime fromDateTime, toDateTime;
                    List<long> scriptIds;
                    // Whole-day bounds: a FromDate at 14:30 becomes 00:00:00.000 of that day, and
                    // a ToDate becomes 23:59:59.999 of its day, so both end days are included. The
                    // checkboxes replace these bounds with the earliest and latest DateTime
                    // values.
                    if (FromBeginningChecked)
                    {
                        // 01/Jan/0001 - 12:00:00 AM [00:00:00]
                        fromDateTime = new DateTime(DateTime.MinValue.Year, DateTime.MinValue.Month, DateTime.MinValue.Day, 0, 0, 0, 0);
                    }
                    else
                    {
                        // Date With 12:00:00 AM => [Time Is =>00:00:00]
                        fromDateTime = new DateTime(FromDate.Year, FromDate.Month, FromDate.Day, 0, 0, 0, 0);
                    }
                    if (TillNowChecked)
                    {
                        // 31/Dec/9999 - 11:59:59 PM [Friday, 31 December 9999 23:59:59]
                        toDateTime = new DateTime(DateTime.MaxValue.Year, DateTime.MaxValue.Month, DateTime.MaxValue.Day, 23, 59, 59, 999);
                    }
                    else
                    {
                        // Date With 11:59:59 PM => [Time Is =>23:59:59]
                        toDateTime = new DateTime(ToDate.Year, ToDate.Month, ToDate.Day, 23, 59, 59, 999);
                    }
                    // An empty list means no script filter.
                    scriptIds = new List<long>();

                    // Clears the previous results before the new request, so an empty response
                    // leaves Data as an empty list rather than old rows.
                    Data = null;
                    Data = new List<OpenPositionsReportItem>();
                    if (SelectedScript != null)
                    {
                        // A plain script filters by itself. A group is expanded into every
                        // Script-type entry that CurrencyIsChild reports under it.
                        if (SelectedScript.CurrencyTypeId == ScriptType_Enum.Script)
                        {
                            scriptIds.Add(SelectedScript.Id);
                        }
                        else
                        {
                            scriptIds = ApplicationManager.Scripts.Values.Where(cur => cur.CurrencyTypeId == ScriptType_Enum.Script && ApplicationManager.CurrencyIsChild(cur.Id, SelectedScript.Id))
                                 .Select(cur => cur.Id).ToList();
                        }
                    }
                    // The side is sent as its enum integer value converted to a string, alongside
                    // the user id, script ids, day bounds and demo flag.
                    MultiRows<OpenPositionsReportResult> response = await ApplicationManager._ArkFactory.TradingService.GetOpenPositionsReportAsync(SelectedUser.Id, scriptIds, ((int)SelectedPositionType.Type).ToString(), fromDateTime, toDateTime, WithDemoAccounts);
                    if (response != null)
                    {
                        if (response.Success)
                        {
                            // If the service returns no rows list, Data stays the empty list set
                            // above and the user gets the no-data toast.
                            if (response.Data != null)
                            {
                                // Copies each result into a report item and sorts by PosDate,
                                // newest first. The net aggregation below walks the rows in this
                                // order.
                                Data = response.Data.Select(x => new OpenPositionsReportItem
                                {
                                    UserId = x.UserId,
                                    ClientTelePass = x.ClientTelePass,
                                    CloseAmount = x.CloseAmount,
                                    OpenAmount = x.OpenAmount,
                                    OpenCommission = x.OpenCommission,
                                    PosComment = x.PosComment,
                                    PosCurrencyID = x.PosCurrencyID,
                                    PosDate = x.PosDate,
                                    TicketID = x.TicketID,
                                    PosType = x.PosType,
                                    PosPrice = x.PosPrice
                                }).OrderByDescending(x => x.PosDate).ToList();
                            }
                            if (ApplicationManager.viewModelLocator.ReportsViewModel.SelectedReportType.Type == Reports_Enum.Net_Open_Positions)
                            {
                                // Rebuilt from scratch on each net submit so totals don't carry
                                // over between runs.
                                NetData = null;
                                NetData = new ObservableConcurrentDictionary<string, NetOpenPositionsReportItem>();
                                foreach (OpenPositionsReportItem item in Data)
                                {
                                    long UserId = item.UserId;
                                    NetOpenPositionsReportItem model;
                                    // The key format is U{user}C{currency}T{side}: user 15,
                                    // currency 7, side 1 gives "U15C7T1". The letter markers keep
                                    // user 1 with currency 23 apart from user 12 with currency 3.
                                    if (NetData.ContainsKey("U" + UserId.ToString() + "C" + item.PosCurrencyID.ToString() + "T" + item.PosType.ToString()))
                                    {
                                        model = NetData["U" + UserId.ToString() + "C" + item.PosCurrencyID.ToString() + "T" + item.PosType.ToString()];

                                        // Weighted average price: a running 10 at 100 plus a row
                                        // of 30 at 200 gives (1000 + 6000) / 40 = 175. When the
                                        // amounts sum to zero, the old price is kept and the
                                        // division is skipped.
                                        if ((model.OpenAmount + item.OpenAmount) != 0)
                                        {
                                            model.PosPrice = (((model.OpenAmount * model.PosPrice) + (item.OpenAmount * item.PosPrice)) / (model.OpenAmount + item.OpenAmount));
                                        }

                                        // The net amount adds the row's open amount and subtracts
                                        // its closed part, so 10 + 30 − 5 = 35.
                                        model.OpenAmount = model.OpenAmount + item.OpenAmount - item.CloseAmount;

                                        // Commission is scaled by the share of the row still open,
                                        // (open − close) / open. Rows with a zero open amount
                                        // leave the commission unchanged and skip the division.
                                        if (item.OpenAmount == 0)
                                        {
                                            model.OpenCommission = model.OpenCommission + 0;
                                        }
                                        else if (item.OpenAmount != 0)
                                        {
                                            model.OpenCommission += (item.OpenAmount - item.CloseAmount) / item.OpenAmount * item.OpenCommission;
                                        }
                                    }
                                    else
                                    {
                                        // The first row for a key seeds the entry with that row's
                                        // net amount, scaled commission, price and side.
                                        model = new NetOpenPositionsReportItem();
                                        model.UserId = UserId;
                                        model.PosCurrencyID = item.PosCurrencyID;
                                        model.OpenAmount = item.OpenAmount - item.CloseAmount;
                                        if (item.OpenAmount == 0)
                                        {
                                            model.OpenCommission = 0;
                                        }
                                        else if (item.OpenAmount != 0)
                                        {
                                            model.OpenCommission = ((item.OpenAmount - item.CloseAmount) / item.OpenAmount) * item.OpenCommission;
                                        }
                                        model.PosPrice = item.PosPrice;
                                        model.PosType = item.PosType;
                                        NetData.Add("U" + UserId.ToString() + "C" + item.PosCurrencyID.ToString() + "T" + item.PosType.ToString(), model);
                                    }
                                }
                            }
                            // Navigation happens only when rows exist. The result page is chosen
                            // by the same report type as above.
                            if (Data.Count() > 0)
                            {
                                if (ApplicationManager.viewModelLocator.ReportsViewModel.SelectedReportType.Type == Reports_Enum.Net_Open_Positions)
                                {
                                    await Shell.Current.GoToAsync(state: "NetOpenPositionsHistoryResultPage");
                                }
                                else
                                {
                                    await Shell.Current.GoToAsync(state: "OpenPositionsHistoryResultPage");
                                }
                            }
                            else
                            {
                                DependencyService.Get<Backoffice_Mobile.ToastMessage.IMessage>().LongAlert("No data to display");
                            }
                        }
                        else
                        {
                            // On a failed call, the service's own message is shown unchanged.
                            DependencyService.Get<Backoffice_Mobile.ToastMessage.IMessage>().LongAlert(response.Message);
                        }
                        // The response is disposed on both the success and failure paths, after
                        // its rows have been copied into Data.
                        response.Dispose();
                        response = null;
                    }
                    else
                    {
                        DependencyService.Get<IMessage>().LongAlert("Unable To Get Open Positions Report, Please Try Again Later.");
                    }
                    // The loading indicator is hidden on every path that showed it: here for a
                    // completed call, and in the catch block for exceptions.
                    DependencyService.Get<IMessage>().HideLoading();
                }
                else
                {
                    DependencyService.Get<Backoffice_Mobile.ToastMessage.IMessage>().LongAlert("Select user please");
                }
            }
            catch (Exception exc)
            {
                // Any exception from the request, mapping or navigation ends here, after which
                // HandleSubmitCommand re-enables the commands.
                DependencyService.Get<IMessage>().LongAlert("Unable To Get Open Positions Report, Please Try Again Later.");
                DependencyService.Get<IMessage>().HideLoading();
                ApplicationManager.HandleException(exc, "Empty");
            }
        }
        internal void AutoSuggestBox_TextChanged(AutoSuggestBox sender, AutoSuggestBoxTextChangedEventArgs args)
        {
            try
            {
                // Only typed input rebuilds the list, so text written back by SuggestionChosen
                // does not reset the selection.
                if (args.Reason == AutoSuggestionBoxTextChangeReason.UserInput)
                {
                    sender.ItemsSource = null;
                    // Typing invalidates the previous choice, so SelectedUser stays null until a
                    // suggestion is picked again.
                    SelectedUser = null;
                    if (string.IsNullOrEmpty(sender.Text.Trim()))
                    {
                        return;
                    }
                    // Matches only Client and Office users whose account id contains the text, or
                    // whose user, first or last name contains it, ignoring case.
                    IEnumerable<User> suggestions = ApplicationManager.Users.Values.Where(user =>
                    {
                        if (user.UserType == UsersTypes_Enum.Client || user.UserType == UsersTypes_Enum.Office)
                        {
                            return user.AccountId.ToString().Contains(sender.Text.Trim()) ||
                            (user.UserName != null && user.UserName.ToLower().Contains(sender.Text.Trim().ToLower())) ||
                            (user.FirstName != null && user.FirstName.ToLower().Contains(sender.Text.Trim().ToLower())) ||
                            (user.LastName != null && user.LastName.ToLower().Contains(sender.Text.Trim().ToLower()));
                        }
                        else
                        {
                            return false;
                        }
                    });
                    if (suggestions != null && suggestions.Count() > 0)
                    {
                        // Ordered by NodeText, the same text that SuggestionChosen writes back
                        // into the box.
                        sender.ItemsSource = suggestions.OrderBy(x => x.NodeText).ToList();
                    }
                }
            }
            catch (Exception exc)
            {
                ApplicationManager.HandleException(exc, "Empty");
            }
        }
        internal void AutoSuggestBox_SuggestionChosen(AutoSuggestBox sender, AutoSuggestBoxSuggestionChosenEventArgs args)
        {
            try
            {
                if (args != null && args.SelectedItem != null)
                {
                    SelectedUser = (User)args.SelectedItem;
                    sender.Text = SelectedUser.NodeText;
                }
            }
            catch (Exception exc)
            {
                ApplicationManager.HandleException(exc, "Empty");
            }
        }
        internal void AutoSuggestBox_QuerySubmitted(AutoSuggestBox sender, AutoSuggestBoxQuerySubmittedEventArgs args)
        {
            try
            {
                // The selection is made only in AutoSuggestBox_SuggestionChosen, not on query
                // submission.
                _ = args.ChosenSuggestion;
            }
            catch (Exception exc)
            {
                ApplicationManager.HandleException(exc, "Empty");
            }
        }
        internal void ScriptAutoSuggestBox_TextChanged(AutoSuggestBox sender, AutoSuggestBoxTextChangedEventArgs args)
        {
            try
            {
                if (args.Reason == AutoSuggestionBoxTextChangeReason.UserInput)
                {
                    sender.ItemsSource = null;
                    // Typing clears the script filter, so text that was never picked from the list
                    // means no script filter on submit.
                    SelectedScript = null;
                    if (string.IsNullOrEmpty(sender.Text.Trim()))
                    {
                        return;
                    }
                    BindingList<Script> suggestions = new BindingList<Script>();
                    foreach (Script script in ApplicationManager.Scripts.Values)
                    {
                        if (script.Name.ToLower().Contains(sender.Text.Trim().ToLower()))
                        {
                            // Groups are offered only if at least one Script-type entry is their
                            // child, so picking a group expands to at least one script id on
                            // submit.
                            if (script.CurrencyTypeId != ScriptType_Enum.Group 
                                || ApplicationManager.Scripts.Values.Where(child => child.CurrencyTypeId == ScriptType_Enum.Script && ApplicationManager.CurrencyIsChild(child.Id, script.Id)).Count() > 0)
                            {
                                suggestions.Add(script);
                            }
                        }
                    }
                    if (suggestions != null && suggestions.Count() > 0)
                    {
                        // Sorted by CustomName, the text shown in the box after a pick.
                        sender.ItemsSource = suggestions.OrderBy(x => x.CustomName).ToList();
                    }
                }
            }
            catch (Exception exc)
            {
                ApplicationManager.HandleException(exc, "Empty");
            }
        }
        internal void ScriptAutoSuggestBox_SuggestionChosen(AutoSuggestBox sender, AutoSuggestBoxSuggestionChosenEventArgs args)
        {
            try
            {
                if (args != null && args.SelectedItem != null)
                {
                    SelectedScript = (Script)args.SelectedItem;
                    sender.Text = SelectedScript.CustomName;
                }
            }
            catch (Exception exc)
            {
                ApplicationManager.HandleException(exc, "Empty");
            }
        }
        internal void ScriptAutoSuggestBox_QuerySubmitted(AutoSuggestBox sender, AutoSuggestBoxQuerySubmittedEventArgs args)
        {
            try
            {
                // The script is chosen only in ScriptAutoSuggestBox_SuggestionChosen, not on query
                // submission.
                _ = args.ChosenSuggestion;
            }
            catch (Exception exc)
            {
                ApplicationManager.HandleException(exc, "Empty");
            }
        }
        #endregion Protected Functions

        #region Public Class
        /// <summary>
        /// Pairs a side value with its picker label. Only Type is sent with the request, and
        /// Description is for display.
        /// </summary>
        public class PositionType
        {
            public PositionType(NewPosition_Enum type, string description)
            {
                Type = type;
                Description = description;
            }
            public NewPosition_Enum Type { get; set; }
            public string Description { get; set; }
        }
        #endregion Public Class
    }
}
