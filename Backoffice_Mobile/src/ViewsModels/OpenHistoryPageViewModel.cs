/*
 * Backs a form that requests an open-position history report, or its netted variant, for one
 * chosen user. The user and an optional script or group are picked through auto-suggest boxes, and
 * a picker, date fields and toggle commands supply the rest. Submitting turns the selections into
 * whole-day date bounds and a list of script ids, then calls the admin service. The rows come back
 * as Data, sorted newest first and optionally filtered. For the net report type they are also
 * folded into NetData, and then the matching result page is opened. While a submit runs,
 * CanExecuteCommands is false, and every command here reads that flag.
 */
using Backoffice_Mobile.Classes;
using static Backoffice_Mobile.Classes.Enums;
using Backoffice_Mobile.Items;
using Backoffice_Mobile.ToastMessage;
using dotMorten.Xamarin.Forms;
using Newtonsoft.Json;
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
    public class OpenHistoryPageViewModel: BasePageViewModel
    {
        #region PositionTypePicker
        /// <summary>
        /// Pairs a position-type enum value with the text shown for it in the picker.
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
        private BindingList<PositionType> _PositionsTypes;
        private PositionType _SelectedPositionType;
        public BindingList<PositionType> PositionsTypes
        {
            set
            {
                if (_PositionsTypes != value)
                {
                    SetProperty(ref _PositionsTypes, value);
                }
            }
            get
            {
                return _PositionsTypes;
            }
        }
        /// <summary>
        /// Null assignments are ignored, so clearing the picker keeps the last choice. Because the
        /// constructor sets this property, SubmitActionAsync can read SelectedPositionType.Type
        /// without a null check.
        /// </summary>
        public PositionType SelectedPositionType
        {
            set
            {
                if (_SelectedPositionType != value && value != null)
                {
                    SetProperty(ref _SelectedPositionType, value);
                }
            }
            get
            {
                return _SelectedPositionType;
            }
        }
        #endregion

        #region Commands
        public ICommand SubmitCommand { private set; get; }
        public ICommand WithDemoAccountsTapGestureRecognizerCommand { private set; get; }
        public ICommand IgnoreZeroOpenCommissionTapGestureRecognizerCommand { private set; get; }
        public ICommand FromBeginningTapGestureRecognizerCommand { private set; get; }
        public ICommand TillNowCheckedTapGestureRecognizerCommand { private set; get; }
        /// <summary>
        /// All five commands share this predicate, so each one is enabled or disabled by the same
        /// CanExecuteCommands flag.
        /// </summary>
        bool CanExecute(object arg) => CanExecuteCommands;
        #endregion

        #region Ctor
        public OpenHistoryPageViewModel()
        {
            SubmitCommand = new Command(HandleSubmitCommand, CanExecute);
            WithDemoAccountsTapGestureRecognizerCommand = new Command(HandleWithDemoAccountsTapGestureRecognizerCommand, CanExecute);
            IgnoreZeroOpenCommissionTapGestureRecognizerCommand = new Command(HandleIgnoreZeroOpenCommissionTapGestureRecognizerCommand, CanExecute);
            FromBeginningTapGestureRecognizerCommand = new Command(HandleFromBeginningTapGestureRecognizerCommand, CanExecute);
            TillNowCheckedTapGestureRecognizerCommand = new Command(HandleTillNowCheckedTapGestureRecognizerCommand, CanExecute);
            // The order matters: index 0 (ALLTypes) becomes the default selection on the next
            // statement.
            PositionsTypes = new BindingList<PositionType>()
            {
                new PositionType(NewPosition_Enum.ALLTypes,"ALL"),
                new PositionType(NewPosition_Enum.Buy,"Buy"),
                new PositionType(NewPosition_Enum.Sell,"Sell")
            };
            SelectedPositionType = PositionsTypes[0];
        }
        #endregion

        #region SubmitActions
        /// <summary>
        /// CanExecuteCommands is cleared before the await and restored after it, which blocks a
        /// second submit or a toggle while a request is in flight. SubmitActionAsync catches every
        /// exception itself, so the flag is always restored.
        /// </summary>
        private async void HandleSubmitCommand(object obj)
        {
            CanExecuteCommands = false;
            await SubmitActionAsync();
            CanExecuteCommands = true;
        }

        /// <summary>
        /// Builds the request from the form state, calls the report service and fills Data, plus
        /// NetData for the net report type. It then navigates to a result page or shows an alert.
        /// Without a selected user it only shows an alert.
        /// </summary>
        private async Task SubmitActionAsync()
        {
            try
            {
                if (IsSubmitEnable)
                {
                    DependencyService.Get<IMessage>().ShowLoading();
                    // The report type is read from the ReportsViewModel held by the locator. It is
                    // checked again before aggregating and before navigating, so these three steps
                    // stay consistent.
                    if (ApplicationManager.viewModelLocator.ReportsViewModel.SelectedReportType.Type == Reports_Enum.Net_Open_History)
                        ApplicationManager.TrackEvent("Net Open History Report");
                    else
                        ApplicationManager.TrackEvent("Open History Report");

                    DateTime fromDateLast24Hr;
                    DateTime toDateLast24Hr;
                    List<long> ScriptIds = new List<long>();

                    // With "from beginning" set, the lower bound is the earliest representable
                    // date at midnight. Otherwise it is FromDate truncated to 00:00:00.000, so the
                    // time of day the picker holds is dropped.
                    if (FromBeginningChecked)
                        fromDateLast24Hr = new DateTime(DateTime.MinValue.Year, DateTime.MinValue.Month, DateTime.MinValue.Day, 0, 0, 0, 0);
                    else
                        fromDateLast24Hr = new DateTime(FromDate.Year, FromDate.Month, FromDate.Day, 0, 0, 0, 0);
                    // The upper bound is the end of the day, 23:59:59.999, which makes the chosen
                    // day inclusive. A ToDate at 10:30 becomes that same day at 23:59:59.999, and
                    // "till now" uses the last day DateTime can hold.
                    if (TillNowChecked)
                        toDateLast24Hr = new DateTime(DateTime.MaxValue.Year, DateTime.MaxValue.Month, DateTime.MaxValue.Day, 23, 59, 59, 999);
                    else
                        toDateLast24Hr = new DateTime(ToDate.Year, ToDate.Month, ToDate.Day, 23, 59, 59, 999);
                    ScriptIds = new List<long>();
                    // Data is replaced before the request is sent, so results from an earlier
                    // submit never remain after a failed or empty one.
                    Data = null;
                    Data = new List<OpenHistoryItem>();
                    // With no script selected, an empty id list is sent.
                    if (SelectedScript != null)
                    {
                        if (SelectedScript.CurrencyTypeId == ScriptType_Enum.Script)
                        {
                            ScriptIds.Add(SelectedScript.Id);
                        }
                        else
                        {
                            // A group is expanded into the ids of every Script-type entry that
                            // CurrencyIsChild reports under it. A group with no such children
                            // yields an empty list, but the script suggestion box does not offer
                            // such groups.
                            ScriptIds = ApplicationManager.Scripts.Values.Where(cur => cur.CurrencyTypeId == ScriptType_Enum.Script && ApplicationManager.CurrencyIsChild(cur.Id, SelectedScript.Id)).Select(cur => cur.Id).ToList();
                        }
                    }

                    // The position type is sent as the enum's integer value written as a string.
                    var response = await ApplicationManager._ArkFactory.AdminService.GetOpenHistoryReportAsync(SelectedUser.Id, ScriptIds, ((int)SelectedPositionType.Type).ToString(), fromDateLast24Hr, toDateLast24Hr, WithDemoAccounts);
                    if (response != null)
                    {
                        if (response.Success)
                        {
                            if (response.Data != null)
                            {
                                // Each service row is mapped to an OpenHistoryItem, and the list
                                // is ordered by PosDate descending. Net aggregation therefore
                                // meets the newest row of each key first, and that row supplies
                                // the ScriptName and PosType copied into a new node.
                                Data = response.Data.Select(x => new OpenHistoryItem()
                                {
                                    UserID = x.UserID,
                                    ScriptName = x.CurrencyName,
                                    PosCurrencyID = x.PosCurrencyID,
                                    TicketId = x.TicketID,
                                    PosType = x.PosType,
                                    CloseAmount = x.CloseAmount,
                                    MethodType = x.MethodType,
                                    OpenAmount = x.OpenAmount,
                                    OpenCommission = x.OpenCommission,                                    
                                    PolicyCommType = x.PolicyCommType,
                                    PolicyCommValue = x.PolicyCommValue,
                                    PosComment = x.PosComment,
                                    PosDate = x.PosDate,
                                    PosPrice = x.PosPrice,
                                }).OrderByDescending(x => x.PosDate).ToList();

                                // Only rows with OpenCommission strictly above zero are kept, so
                                // negative commissions are dropped along with zero ones. The
                                // filter runs before aggregation, so net totals exclude these rows
                                // too.
                                if (IgnoreZeroOpenCommission)
                                {
                                    Data = Data.Where(x => x.OpenCommission > 0).ToList();
                                }

                                // NetData is rebuilt only for the net report type; for the plain
                                // report it keeps whatever it held before. Rows are grouped by
                                // user, currency and position type.
                                if (ApplicationManager.viewModelLocator.ReportsViewModel.SelectedReportType.Type == Reports_Enum.Net_Open_History)
                                {
                                    NetData = null;


                                    NetData = new ObservableConcurrentDictionary<string, NetOpenHistoryItem>();
                                    foreach (var item in Data)
                                    {
                                        long key = item.UserID;
                                        NetOpenHistoryItem NodeFounded;
                                        // The key is built as "U{user}C{currency}T{type}", for
                                        // example user 12, currency 5, type 1 gives "U12C5T1". The
                                        // letter prefixes keep user 1 with currency 25 distinct
                                        // from user 12 with currency 5.
                                        if (NetData.ContainsKey(("U" + key.ToString()) + ("C" + item.PosCurrencyID.ToString()) + ("T" + item.PosType.ToString())))
                                        {
                                            NodeFounded = NetData[("U" + key.ToString()) + ("C" + item.PosCurrencyID.ToString()) + ("T" + item.PosType.ToString())];
                                            // PosPrice becomes the amount-weighted average price.
                                            // For example, 2 at 100 merged with 3 at 110 gives
                                            // (200 + 330) / 5 = 106. This must run before
                                            // OpenAmount is increased below, because it needs the
                                            // old total. When the amounts cancel to zero, the
                                            // division is skipped and the previous price stays.
                                            if (NodeFounded.OpenAmount + item.OpenAmount != 0)
                                                NodeFounded.PosPrice = ((NodeFounded.OpenAmount * NodeFounded.PosPrice) + (item.OpenAmount * item.PosPrice)) / (NodeFounded.OpenAmount + item.OpenAmount);
                                            NodeFounded.CloseAmount += item.CloseAmount;
                                            NodeFounded.OpenAmount += item.OpenAmount;
                                            NodeFounded.PosPnl += item.PosPnl;
                                            NodeFounded.PosValue += item.PosValue;
                                            NodeFounded.OpenCommission += item.OpenCommission;
                                            NodeFounded.PercentageValue += item.PercentageValue;
                                            // Count records how many rows were merged into this
                                            // node.
                                            NodeFounded.Count += 1;                                            
                                        }
                                        else
                                        {
                                            // The first row for a key seeds the node with its own
                                            // values and a count of 1.
                                            NodeFounded = new NetOpenHistoryItem();
                                            NodeFounded.UserID = key;
                                            NodeFounded.PosCurrencyID = item.PosCurrencyID;
                                            NodeFounded.CloseAmount = item.CloseAmount;
                                            NodeFounded.OpenAmount = item.OpenAmount; 
                                            NodeFounded.OpenCommission = item.OpenCommission;
                                            NodeFounded.PosPnl = item.PosPnl;
                                            NodeFounded.PosValue = item.PosValue;
                                            NodeFounded.PosPrice = item.PosPrice;
                                            NodeFounded.PosType = item.PosType;
                                            NodeFounded.ScriptName = item.ScriptName;
                                            NodeFounded.PercentageValue = item.PercentageValue;
                                            NodeFounded.Count = 1;
                                            NetData.Add(("U" + key.ToString()) + ("C" + item.PosCurrencyID.ToString()) + ("T" + item.PosType.ToString()), NodeFounded);
                                        }
                                    }                                    
                                }
                            }

                            // Data is never null here: it was set to an empty list before the
                            // request and is replaced only by ToList. A successful response with
                            // null or filtered-out data therefore ends in the "No data" alert.
                            if (Data.Count() > 0)
                            {
                                if (ApplicationManager.viewModelLocator.ReportsViewModel.SelectedReportType.Type == Reports_Enum.Net_Open_History)
                                    await Shell.Current.GoToAsync("NetOpenHistoryResultPage");
                                else
                                    await Shell.Current.GoToAsync("OpenHistoryResultPage");
                            }
                            else
                                DependencyService.Get<IMessage>().LongAlert("No data to display");
                        }
                        else
                            DependencyService.Get<IMessage>().LongAlert(response.Message);
                        // The response is disposed only after its data has been copied into
                        // OpenHistoryItem and NetOpenHistoryItem objects.
                        response.Dispose();
                        response = null;
                    }
                    else
                        DependencyService.Get<IMessage>().LongAlert("Unable To Get Open History Report, Please Try Again Later.");
                    // The loading indicator is hidden on every path inside the user check. The
                    // no-user path never shows it.
                    DependencyService.Get<IMessage>().HideLoading();
                }
                else
                    DependencyService.Get<IMessage>().LongAlert("Select user please");
            }
            catch (Exception ex)
            {
                // Any failure while building the request, calling the service or navigating ends
                // here. It alerts, hides the loader and passes the exception to the shared
                // handler.
                DependencyService.Get<IMessage>().LongAlert("Unable To Get Open History Report, Please Try Again Later.");
                DependencyService.Get<IMessage>().HideLoading();
                ApplicationManager.HandleException(ex);
            }
        }

        /// <summary>
        /// Passed straight to the service call to include or exclude demo accounts.
        /// </summary>
        private bool _WithDemoAccounts;
        public bool WithDemoAccounts
        {
            set
            {
                if (_WithDemoAccounts != value)
                {
                    SetProperty(ref _WithDemoAccounts, value);
                }
            }
            get
            {
                return _WithDemoAccounts;
            }
        }

        private bool _IgnoreZeroOpenCommission;
        /// <summary>
        /// Applied on the client after the response arrives, not sent to the service.
        /// </summary>
        public bool IgnoreZeroOpenCommission
        {
            set
            {
                if (_IgnoreZeroOpenCommission != value)
                {
                    SetProperty(ref _IgnoreZeroOpenCommission, value);
                }
            }
            get
            {
                return _IgnoreZeroOpenCommission;
            }
        }

        /// <summary>
        /// Each tap-gesture handler flips its flag. The property setters then raise change
        /// notifications, including the dependent enabled flags for the two date toggles.
        /// </summary>
        private void HandleWithDemoAccountsTapGestureRecognizerCommand(object obj)
        {
            try
            {
                WithDemoAccounts = !WithDemoAccounts;
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }
        }

        private void HandleIgnoreZeroOpenCommissionTapGestureRecognizerCommand(object obj)
        {
            try
            {
                IgnoreZeroOpenCommission = !IgnoreZeroOpenCommission;
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }
        }

        private void HandleFromBeginningTapGestureRecognizerCommand(object obj)
        {
            try
            {
                FromBeginningChecked = !FromBeginningChecked;
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }
        }

        private void HandleTillNowCheckedTapGestureRecognizerCommand(object obj)
        {
            try
            {
                TillNowChecked = !TillNowChecked;
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }
        }

        /// <summary>
        /// Because FromDateEnabled is derived from this flag, its change must be announced here or
        /// the From date field would not update.
        /// </summary>
        private bool _FromBeginningChecked;
        public bool FromBeginningChecked
        {
            set
            {
                if (_FromBeginningChecked != value)
                {
                    SetProperty(ref _FromBeginningChecked, value);
                    OnPropertyChanged(nameof(FromDateEnabled));
                }
            }
            get
            {
                return _FromBeginningChecked;
            }
        }

        private bool _TillNowChecked;
        /// <summary>
        /// Raises ToDateEnabled for the same reason, so the To date field follows this flag.
        /// </summary>
        public bool TillNowChecked
        {
            set
            {
                if (_TillNowChecked != value)
                {
                    SetProperty(ref _TillNowChecked, value);
                    OnPropertyChanged(nameof(ToDateEnabled));
                }
            }
            get
            {
                return _TillNowChecked;
            }
        }

        /// <summary>
        /// The From date field is editable only while "from beginning" is off.
        /// </summary>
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

        /// <summary>
        /// Both dates start at ApplicationManager.AppNow() when the view model is created.
        /// SubmitActionAsync ignores their time part.
        /// </summary>
        DateTime _FromDate = ApplicationManager.AppNow();
        public DateTime FromDate
        {
            set
            {
                if (_FromDate != value)
                {
                    SetProperty(ref _FromDate, value);
                }
            }
            get
            {
                return _FromDate;
            }
        }
        DateTime _ToDate = ApplicationManager.AppNow();
        public DateTime ToDate
        {
            set
            {
                if (_ToDate != value)
                {
                    SetProperty(ref _ToDate, value);
                }
            }
            get
            {
                return _ToDate;
            }
        }

        private List<OpenHistoryItem> _Data;
        /// <summary>
        /// Holds the latest report rows, newest first. It is replaced, not modified in place, on
        /// every submit.
        /// </summary>
        public List<OpenHistoryItem> Data
        {
            set
            {
                if (_Data != value)
                {
                    SetProperty(ref _Data, value);
                }
            }
            get
            {
                return _Data;
            }
        }

        private ObservableConcurrentDictionary<string, NetOpenHistoryItem> _NetData;
        /// <summary>
        /// Aggregated rows for the net report, keyed as "U{user}C{currency}T{type}".
        /// </summary>
        public ObservableConcurrentDictionary<string, NetOpenHistoryItem> NetData
        {
            set
            {
                if (_NetData != value)
                {
                    SetProperty(ref _NetData, value);
                }
            }
            get
            {
                return _NetData;
            }
        }

        /// <summary>
        /// Set only when a suggestion is chosen, and cleared whenever the user edits the text. The
        /// report therefore always uses a user picked from the list.
        /// </summary>
        public BLL.Results.User SelectedUser { set; get; }

        public BLL.Results.Script SelectedScript { set; get; }

        /// <summary>
        /// The user is the only required input; the script, dates and flags all have usable
        /// defaults.
        /// </summary>
        private bool IsSubmitEnable => SelectedUser != null;
        #endregion

        #region AutoSuggest
        /// <summary>
        /// Reacts only to typing, so setting Text from code in the suggestion-chosen handler does
        /// not clear the selection. Each keystroke resets the suggestions and SelectedUser, and
        /// blank text stops there. The remaining text is matched against Client and Office users
        /// only.
        /// </summary>
        internal void AutoSuggestBox_TextChanged(AutoSuggestBox sender, AutoSuggestBoxTextChangedEventArgs args)
        {
            try
            {
                if (args.Reason == AutoSuggestionBoxTextChangeReason.UserInput)
                {
                    sender.ItemsSource = null;
                    SelectedUser = null;
                    if (string.IsNullOrEmpty(sender.Text.Trim()))
                        return;
                    var response = ApplicationManager.Users.Values.Where(user =>
                    {
                        if (user.UserType == UsersTypes_Enum.Client || user.UserType == UsersTypes_Enum.Office)
                        {
                            // The account id matches as a case-sensitive substring of its digits.
                            // The name fields are compared in lower case and skipped when null.
                            if (user.AccountId.ToString().Contains(sender.Text.Trim()))
                                return true;
                            if (user.UserName != null && user.UserName.ToLower().Contains(sender.Text.Trim().ToLower()))
                                return true;
                            if (user.FirstName != null && user.FirstName.ToLower().Contains(sender.Text.Trim().ToLower()))
                                return true;
                            if (user.LastName != null && user.LastName.ToLower().Contains(sender.Text.Trim().ToLower()))
                                return true;
                        }
                        return false;
                    });

                    if (response != null && response.Count() > 0)
                    {
                        // Where is lazy, so the filter runs once for Count() and again here. The
                        // results are sorted by NodeText, the same text that is put in the box
                        // when one is chosen.
                        sender.ItemsSource = response.OrderBy(x => x.NodeText).ToList();
                    }
                }
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }
        }

        /// <summary>
        /// Stores the chosen user and writes its NodeText into the box. Because that change is not
        /// user input, TextChanged leaves SelectedUser in place.
        /// </summary>
        internal void AutoSuggestBox_SuggestionChosen(AutoSuggestBox sender, AutoSuggestBoxSuggestionChosenEventArgs args)
        {
            try
            {
                if (args != null && args.SelectedItem != null)
                {
                    SelectedUser = (BLL.Results.User)args.SelectedItem;
                    sender.Text = SelectedUser.NodeText;
                }
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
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
                ApplicationManager.HandleException(ex);
            }
        }

        /// <summary>
        /// Same flow as the user box, but for scripts: the selected script is cleared on each edit,
        /// and names are matched in lower case.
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
                        return;
                    BindingList<BLL.Results.Script> Scripts = new BindingList<BLL.Results.Script>();
                    foreach (var script in ApplicationManager.Scripts.Values)
                    {
                        if (script.Name.ToLower().Contains(sender.Text.Trim().ToLower()))
                        {
                            // A matching group is offered only if at least one Script-type entry
                            // sits under it. A chosen group therefore always expands to a
                            // non-empty id list on submit.
                            if (script.CurrencyTypeId == ScriptType_Enum.Group && ApplicationManager.Scripts.Values.Where(child => child.CurrencyTypeId == ScriptType_Enum.Script && ApplicationManager.CurrencyIsChild(child.Id, script.Id)).Count() == 0)
                                continue;
                            Scripts.Add(script);
                        }
                    }
                    if (Scripts != null && Scripts.Count() > 0)
                    {
                        // Suggestions are matched on Name but ordered by CustomName, which is also
                        // the text shown after a choice.
                        sender.ItemsSource = Scripts.OrderBy(x => x.CustomName).ToList();
                    }
                }
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }
        }

        /// <summary>
        /// Stores the chosen script or group and shows its CustomName. As with users, this
        /// programmatic text change does not clear the selection.
        /// </summary>
        internal void ScriptAutoSuggestBox_SuggestionChosen(AutoSuggestBox sender, AutoSuggestBoxSuggestionChosenEventArgs args)
        {
            try
            {
                if (args != null && args.SelectedItem != null)
                {
                    SelectedScript = (BLL.Results.Script)args.SelectedItem;
                    sender.Text = SelectedScript.CustomName;
                }
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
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
                ApplicationManager.HandleException(ex);
            }
        }
        #endregion
    }
}
