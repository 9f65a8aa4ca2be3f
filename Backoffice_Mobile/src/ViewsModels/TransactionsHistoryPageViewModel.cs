/*
 * Backs a transaction-history search form. Pickers, toggles and three auto-suggest boxes fill its
 * properties, and the submit command turns them into one call to the admin service's live
 * transactions report. The constructor builds the fixed action, transaction-type and method lists
 * and selects the first entry of each. Changing the transaction type rebuilds the type-detail list
 * through FillTypeDetails. A user must be chosen from the user suggestion box before submitting,
 * while the script, creator, order id and address filters are optional. Results are mapped and
 * sorted newest first into Data, then shown by navigating to the results page, and problems
 * surface as toast alerts.
 */
using Backoffice_Mobile.BLL.Results;
using Backoffice_Mobile.Classes;
using static Backoffice_Mobile.Classes.Enums;
using Backoffice_Mobile.Items;
using Backoffice_Mobile.ToastMessage;
using dotMorten.Xamarin.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Backoffice_Mobile.ViewsModels
{
    /// <summary>
    /// SetProperty, OnPropertyChanged and CanExecuteCommands come from BasePageViewModel. Each
    /// bindable property below passes its own name to SetProperty as a string, so renaming a
    /// property means updating that string too.
    /// </summary>
    public class TransactionsHistoryPageViewModel : BasePageViewModel
    {
        /// <summary>
        /// Pairs an action enum value with the text a picker shows. SubmitActionAsync sends the
        /// selected Type as its integer value, or as an empty string when it equals zero.
        /// </summary>
        public class TrxLogAction
        {
            public TrxLogAction(TrxLogAction_Enum type, string description)
            {
                this.Type = type;
                this.Description = description;
            }

            public TrxLogAction_Enum Type { get; set; }
            public string Description { get; set; }
        }

        /// <summary>
        /// Same shape as TrxLogAction, for transaction kinds. Choosing one also decides which
        /// TrxTypeDetail list FillTypeDetails builds.
        /// </summary>
        public class TrxLogTransType
        {
            public TrxLogTransType(TrxLogTransTypes_Enum type, string description)
            {
                this.Type = type;
                this.Description = description;
            }

            public TrxLogTransTypes_Enum Type { get; set; }
            public string Description { get; set; }
        }

        /// <summary>
        /// Sub-type of the chosen transaction kind. Type is a raw number sent to the report as
        /// text, and a Type of zero is sent as an empty string.
        /// </summary>
        public class TrxTypeDetail
        {
            public TrxTypeDetail(long type, string description)
            {
                this.Type = type;
                this.Description = description;
            }

            public long Type { get; set; }
            public string Description { get; set; }
        }

        /// <summary>
        /// Method filter whose Type text is sent unchanged, except that the entry with Type "0" is
        /// sent as an empty string.
        /// </summary>
        public class TrxMethod
        {
            public TrxMethod(string type, string description)
            {
                this.Type = type;
                this.Description = description;
            }

            public string Type { get; set; }
            public string Description { get; set; }
        }

        public TransactionsHistoryPageViewModel()
        {
            // All four commands share CanExecute, so all of them follow the CanExecuteCommands
            // flag that HandleSubmitCommand clears while a request runs.
            this.SubmitCommand = new Command(this.HandleSubmitCommand, this.CanExecute);
            this.WithDemoAccountsTapGestureRecognizerCommand = new Command(this.HandleWithDemoAccountsTapGestureRecognizerCommand, this.CanExecute);
            this.FromBeginningTapGestureRecognizerCommand = new Command(this.HandleFromBeginningTapGestureRecognizerCommand, this.CanExecute);
            this.TillNowCheckedTapGestureRecognizerCommand = new Command(this.HandleTillNowCheckedTapGestureRecognizerCommand, this.CanExecute);
            this.TrxLogActionTypes = new BindingList<TrxLogAction>()
            {
                new TrxLogAction(TrxLogAction_Enum.ALL, "ALL"),
                new TrxLogAction(TrxLogAction_Enum._New, "New"),
                new TrxLogAction(TrxLogAction_Enum._Update, "Update"),
                new TrxLogAction(TrxLogAction_Enum._Delete, "Delete")
            };
            // Starting on index 0 matters because SubmitActionAsync reads each Selected value
            // without a null check, and the setters refuse null, so there is always a value to
            // send.
            this.SelectedTrxLogActionType = this.TrxLogActionTypes[0];

            this.TrxLogTransTypes = new BindingList<TrxLogTransType>()
            {
                new TrxLogTransType(TrxLogTransTypes_Enum.ALL, "ALL"),
                new TrxLogTransType(TrxLogTransTypes_Enum._Entry, "Pending"),
                new TrxLogTransType(TrxLogTransTypes_Enum._Liquidate, "Close"),
                new TrxLogTransType(TrxLogTransTypes_Enum._Money, "Money"),
                new TrxLogTransType(TrxLogTransTypes_Enum._New, "New"),
                new TrxLogTransType(TrxLogTransTypes_Enum._SLTP, "SLTP")
            };
            // Going through the setter also runs FillTypeDetails, so TrxTypeDetails and
            // SelectedTrxTypeDetail are filled before the constructor finishes.
            this.SelectedTrxLogTransType = this.TrxLogTransTypes[0];

            // Type is the text sent to the server and Description is what is shown. They are equal
            // for every entry except the first.
            this.TrxMethods = new BindingList<TrxMethod>()
            {
                new TrxMethod("0", "ALL"),
                new TrxMethod("CANCELED", "CANCELED"),
                new TrxMethod("ENTRY", "ENTRY"),
                new TrxMethod("FILLED", "FILLED"),
                new TrxMethod("HEDGE", "HEDGE"),
                new TrxMethod("LIQUIDATION", "LIQUIDATION"),
                new TrxMethod("LIVE", "LIVE"),
                new TrxMethod("MANUAL", "MANUAL"),
                new TrxMethod("SLTP", "SLTP"),
                new TrxMethod("TRANSFER", "TRANSFER"),
                new TrxMethod("CHECKOUT", "CHECKOUT"),
            };
            this.SelectedTrxMethod = this.TrxMethods[0];
        }

        private BindingList<TrxLogAction> _TrxLogActionTypes;
        public BindingList<TrxLogAction> TrxLogActionTypes
        {
            get { return _TrxLogActionTypes; }
            set
            {
                if (_TrxLogActionTypes != value)
                    this.SetProperty(ref this._TrxLogActionTypes, value, "TrxLogActionTypes");
            }
        }

        private TrxLogAction _SelectedTrxLogActionType;
        public TrxLogAction SelectedTrxLogActionType
        {
            get { return _SelectedTrxLogActionType; }
            set
            {
                // Null is ignored rather than stored, so once set, this selection can change but
                // never becomes empty. The other Selected setters follow the same rule.
                if (_SelectedTrxLogActionType != value && value != null)
                    this.SetProperty(ref this._SelectedTrxLogActionType, value, "SelectedTrxLogActionType");
            }
        }

        private BindingList<TrxLogTransType> _TrxLogTransTypes;
        public BindingList<TrxLogTransType> TrxLogTransTypes
        {
            get { return _TrxLogTransTypes; }
            set
            {
                if (_TrxLogTransTypes != value)
                    this.SetProperty(ref this._TrxLogTransTypes, value, "TrxLogTransTypes");
            }
        }

        private TrxLogTransType _SelectedTrxLogTransType;
        public TrxLogTransType SelectedTrxLogTransType
        {
            get { return _SelectedTrxLogTransType; }
            set
            {
                // FillTypeDetails runs only after a real, non-null change, so picking the same
                // kind again keeps the current detail choice.
                if (_SelectedTrxLogTransType != value && value != null)
                {
                    this.SetProperty(ref this._SelectedTrxLogTransType, value, "SelectedTrxLogTransType");
                    this.FillTypeDetails();
                }
            }
        }

        private BindingList<TrxTypeDetail> _TrxTypeDetails;
        public BindingList<TrxTypeDetail> TrxTypeDetails
        {
            get { return _TrxTypeDetails; }
            set
            {
                if (_TrxTypeDetails != value)
                    this.SetProperty(ref this._TrxTypeDetails, value, "TrxTypeDetails");
            }
        }

        private TrxTypeDetail _SelectedTrxTypeDetail;
        public TrxTypeDetail SelectedTrxTypeDetail
        {
            get { return _SelectedTrxTypeDetail; }
            set
            {
                // Because null is refused here, FillTypeDetails clearing TrxTypeDetails does not
                // clear this selection. It is replaced only when index 0 of the new list is
                // assigned.
                if (_SelectedTrxTypeDetail != value && value != null)
                    this.SetProperty(ref this._SelectedTrxTypeDetail, value, "SelectedTrxTypeDetail");
            }
        }

        private string _TicketOrderId;
        /// <summary>
        /// Passed to the report exactly as typed, without trimming, and stays null until something
        /// is entered. IP below is handled the same way.
        /// </summary>
        public string TicketOrderId
        {
            get { return _TicketOrderId; }
            set
            {
                if (_TicketOrderId != value)
                    this.SetProperty(ref this._TicketOrderId, value, "TicketOrderId");
            }
        }

        private string _IP;
        public string IP
        {
            get { return _IP; }
            set
            {
                if (_IP != value)
                    this.SetProperty(ref this._IP, value, "IP");
            }
        }

        /// <summary>
        /// Rebuilds the detail list for the selected transaction kind and resets the choice to its
        /// first entry, ALL with Type 0. Pending (_Entry) gets four order kinds, new and closing
        /// trades share Buy and Sell, and money takes its labels from
        /// ApplicationManager.GetMoneyDescription. Any other kind, including ALL and SLTP, offers
        /// only ALL. Example: picking Close gives ALL, Buy and Sell with ALL selected, and ALL is
        /// sent as an empty string.
        /// </summary>
        private void FillTypeDetails()
        {
            try
            {
                this.TrxTypeDetails = null;
                switch (this.SelectedTrxLogTransType.Type)
                {
                    case TrxLogTransTypes_Enum._Entry:
                        this.TrxTypeDetails = new BindingList<TrxTypeDetail>()
                        {
                            new TrxTypeDetail(0, "ALL"),
                            new TrxTypeDetail(1, "Buy Limit"),
                            new TrxTypeDetail(2, "Buy Stop"),
                            new TrxTypeDetail(3, "Sell Limit"),
                            new TrxTypeDetail(4, "Sell Stop"),
                        };
                        break;
                    // _New and _Liquidate share the Buy/Sell list by falling through to it.
                    case TrxLogTransTypes_Enum._New:
                    case TrxLogTransTypes_Enum._Liquidate:
                        this.TrxTypeDetails = new BindingList<TrxTypeDetail>()
                        {
                            new TrxTypeDetail(0, "ALL"),
                            new TrxTypeDetail(1, "Buy"),
                            new TrxTypeDetail(2, "Sell"),
                        };
                        break;
                    case TrxLogTransTypes_Enum._Money:
                        // The numbers sent are the Type values, not list positions. Adjustment is
                        // shown third but sends 5, while Credit In sends 3 and Credit Out sends 4.
                        this.TrxTypeDetails = new BindingList<TrxTypeDetail>()
                        {
                            new TrxTypeDetail(0, "ALL"),
                            new TrxTypeDetail(1, ApplicationManager.GetMoneyDescription(MoneyTransaction_Enum.Deposit)),
                            new TrxTypeDetail(2, ApplicationManager.GetMoneyDescription(MoneyTransaction_Enum.Withdrawal)),
                            new TrxTypeDetail(5, ApplicationManager.GetMoneyDescription(MoneyTransaction_Enum.Adjustment)),
                            new TrxTypeDetail(3, ApplicationManager.GetMoneyDescription(MoneyTransaction_Enum.Credit_In)),
                            new TrxTypeDetail(4, ApplicationManager.GetMoneyDescription(MoneyTransaction_Enum.Credit_Out)),
                        };

                        break;
                    default:
                        this.TrxTypeDetails = new BindingList<TrxTypeDetail>()
                        {
                            new TrxTypeDetail(0, "ALL")
                        };
                        break;
                }

                // Every branch puts ALL at index 0, so this resets the detail filter to no filter.
                // If building the list throws, HandleException reports it and the previous detail
                // selection stays in place.
                this.SelectedTrxTypeDetail = this.TrxTypeDetails[0];
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
            }
        }

        /// <summary>
        /// Each tap handler flips its flag. For FromBeginningChecked and TillNowChecked, the setter
        /// then also refreshes the matching date-enabled property.
        /// </summary>
        private void HandleWithDemoAccountsTapGestureRecognizerCommand(object obj)
        {
            try
            {
                this.WithDemoAccounts = !this.WithDemoAccounts;
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
            }
        }

        private void HandleFromBeginningTapGestureRecognizerCommand(object obj)
        {
            try
            {
                this.FromBeginningChecked = !this.FromBeginningChecked;
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
            }
        }

        private void HandleTillNowCheckedTapGestureRecognizerCommand(object obj)
        {
            try
            {
                this.TillNowChecked = !this.TillNowChecked;
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
            }
        }

        public ICommand SubmitCommand { private set; get; }
        public ICommand WithDemoAccountsTapGestureRecognizerCommand { private set; get; }
        public ICommand FromBeginningTapGestureRecognizerCommand { private set; get; }
        public ICommand TillNowCheckedTapGestureRecognizerCommand { private set; get; }

        /// <summary>
        /// These are filled only by the suggestion boxes. SelectedUser is required.
        /// SelectedCreatedByUser and SelectedScript are optional; when null, they are sent as an
        /// empty id and an empty script list.
        /// </summary>
        public User SelectedUser { set; get; }
        public User SelectedCreatedByUser { set; get; }
        public Script SelectedScript { set; get; }

        /// <summary>
        /// Submission is gated on a chosen user only. Typing in the user box clears SelectedUser,
        /// so typed text alone never enables it.
        /// </summary>
        private bool IsSubmitEnable { get { return this.SelectedUser != null; } }

        private bool _WithDemoAccounts;
        public bool WithDemoAccounts
        {
            get { return _WithDemoAccounts; }
            set
            {
                if (_WithDemoAccounts != value)
                    this.SetProperty(ref this._WithDemoAccounts, value, "WithDemoAccounts");
            }
        }
        private bool _FromBeginningChecked;
        public bool FromBeginningChecked
        {
            get { return _FromBeginningChecked; }
            set
            {
                if (_FromBeginningChecked != value)
                {
                    this.SetProperty(ref this._FromBeginningChecked, value, "FromBeginningChecked");
                    // FromDateEnabled is computed from this flag and has no setter, so its change
                    // has to be announced here for a bound date control to update.
                    this.OnPropertyChanged("FromDateEnabled");
                }
            }
        }
        private bool _TillNowChecked;
        public bool TillNowChecked
        {
            get { return _TillNowChecked; }
            set
            {
                if (_TillNowChecked != value)
                {
                    this.SetProperty(ref this._TillNowChecked, value, "TillNowChecked");
                    // ToDateEnabled is the inverse of TillNowChecked and is announced here for the
                    // same reason.
                    this.OnPropertyChanged("ToDateEnabled");
                }
            }
        }

        /// <summary>
        /// Both dates start at the application's current time. SubmitActionAsync uses only their
        /// day part.
        /// </summary>
        private DateTime _FromDate = ApplicationManager.AppNow();
        public DateTime FromDate
        {
            get { return _FromDate; }
            set
            {
                if (_FromDate != value)
                    this.SetProperty(ref this._FromDate, value, "FromDate");
            }
        }
        private DateTime _ToDate = ApplicationManager.AppNow();
        public DateTime ToDate
        {
            get { return _ToDate; }
            set
            {
                if (_ToDate != value)
                    this.SetProperty(ref this._ToDate, value, "ToDate");
            }
        }
        public bool FromDateEnabled { get { return !this.FromBeginningChecked; } }
        public bool ToDateEnabled { get { return !this.TillNowChecked; } }

        /// <summary>
        /// Because all four commands share this check, clearing CanExecuteCommands gates the
        /// toggles as well as submit.
        /// </summary>
        private bool CanExecute(object arg)
        {
            return this.CanExecuteCommands;
        }

        /// <summary>
        /// This is async void because a Command action returns nothing. SubmitActionAsync handles
        /// exceptions inside its own try block, so the line restoring the flag is reached after a
        /// failed request too.
        /// </summary>
        private async void HandleSubmitCommand(object obj)
        {
            this.CanExecuteCommands = false;
            await this.SubmitActionAsync();
            this.CanExecuteCommands = true;
        }

        /// <summary>
        /// Holds the mapped rows of the last search, newest first. It is replaced as a whole rather
        /// than edited in place.
        /// </summary>
        private List<LiveTransactionItem> _Data;
        public List<LiveTransactionItem> Data
        {
            get { return _Data; }
            set
            {
                if (_Data != value)
                    this.SetProperty(ref this._Data, value, "Data");
            }
        }

        /// <summary>
        /// Runs one report request. It checks that a user is chosen, builds a day-aligned date
        /// range, expands the script filter into ids and packs every filter into the service call.
        /// It then maps and sorts the rows and either opens the result page or shows an alert. The
        /// loading indicator shown at the start is hidden after any response, or in the catch block
        /// on error.
        /// </summary>
        private async Task SubmitActionAsync()
        {
            try
            {
                if (this.IsSubmitEnable)
                {
                    DependencyService.Get<IMessage>().ShowLoading();

                    ApplicationManager.TrackEvent("Transactions Report");
                    DateTime from, to;
                    // A FromDate at 14:30 becomes 00:00:00.000 of that day. With From Beginning
                    // checked, the start is the earliest day DateTime can hold.
                    if (this.FromBeginningChecked)
                        from = new DateTime(DateTime.MinValue.Year, DateTime.MinValue.Month, DateTime.MinValue.Day, 0, 0, 0, 0);
                    else
                        from = new DateTime(this.FromDate.Year, this.FromDate.Month, this.FromDate.Day, 0, 0, 0, 0);

                    // The end is set to 23:59:59.999 of its day so the whole last day is included.
                    // Till Now uses the day of DateTime.MaxValue instead.
                    if (this.TillNowChecked)
                        to = new DateTime(DateTime.MaxValue.Year, DateTime.MaxValue.Month, DateTime.MaxValue.Day, 23, 59, 59, 999);
                    else
                        to = new DateTime(this.ToDate.Year, this.ToDate.Month, this.ToDate.Day, 23, 59, 59, 999);

                    List<long> scriptsIds = new List<long>();
                    // Data is reset to an empty list rather than left null. This drops rows from
                    // an earlier search and lets the Count check below work when the call fails or
                    // response.Data is null.
                    this.Data = null;
                    this.Data = new List<LiveTransactionItem>();

                    // With no script chosen, scriptsIds stays empty. A single script sends its own
                    // id. Any other type is treated as a group and expanded to every Script-type
                    // entry that CurrencyIsChild reports under it, so a group without such
                    // children also sends an empty list.
                    if (this.SelectedScript != null)
                    {
                        if (this.SelectedScript.CurrencyTypeId == ScriptType_Enum.Script)
                        {
                            scriptsIds.Add(this.SelectedScript.Id);
                        }
                        else
                        {
                            scriptsIds = ApplicationManager.Scripts.Values.Where(cur => cur.CurrencyTypeId == ScriptType_Enum.Script && ApplicationManager.CurrencyIsChild(cur.Id, this.SelectedScript.Id)).Select(cur => cur.Id).ToList();
                        }
                    }

                    // Optional filters go out as strings, where an empty string means no filter.
                    // Action and transaction kind send their enum's integer value unless it is
                    // zero, the detail sends its number unless it is 0, the method sends its Type
                    // unless it is "0", and a missing creator becomes an empty id. Example: Close
                    // with Sell sends the _Liquidate integer and "2".
                    var response = await ApplicationManager._ArkFactory.AdminService.GetLiveTransactionsReportAsync(this.SelectedUser.Id, from, to, this.TicketOrderId, this.SelectedTrxLogActionType.Type == 0 ? "" : ((int)this.SelectedTrxLogActionType.Type).ToString(), this.SelectedTrxLogTransType.Type == 0 ? "" : ((int)this.SelectedTrxLogTransType.Type).ToString(), this.SelectedTrxTypeDetail.Type == 0 ? "" : this.SelectedTrxTypeDetail.Type.ToString(), scriptsIds, this.IP, this.SelectedCreatedByUser == null ? "" : this.SelectedCreatedByUser.Id.ToString(), this.WithDemoAccounts, this.SelectedTrxMethod.Type == "0" ? "" : this.SelectedTrxMethod.Type);

                    if (response != null)
                    {
                        if (response.Success)
                        {
                            if (response.Data != null)
                            {
                                // GenerateLiveTransactionItem turns each raw row into a display
                                // item, and the list is ordered by CreatedDate descending so the
                                // newest transaction comes first.
                                this.Data = response.Data.Select(x => { return (ApplicationManager.GenerateLiveTransactionItem(x)); }).OrderByDescending(x => x.CreatedDate).ToList();
                            }

                            // The page opens only when there is something to show. An empty result
                            // stays on the form with an alert.
                            if (this.Data.Count() > 0)
                            {
                                await Shell.Current.GoToAsync("TransactionsHistoryResultPage");
                            }
                            else
                                DependencyService.Get<IMessage>().LongAlert("No data to display");
                        }
                        else
                        {
                            DependencyService.Get<IMessage>().LongAlert(response.Message);
                        }
                        // The response is disposed on both the success and the failure branch,
                        // after its rows have been copied into Data.
                        response.Dispose();
                        response = null;
                    }
                    else
                    {
                        DependencyService.Get<IMessage>().LongAlert("Unable To Get Transactions Report, Please Try Again Later.");
                    }
                    DependencyService.Get<IMessage>().HideLoading();
                }
                else
                    DependencyService.Get<IMessage>().LongAlert("Select user please");
            }
            catch (Exception ex)
            {
                // Any exception from the service call, the mapping or the navigation hides the
                // loading indicator here, because the normal hide above is skipped.
                DependencyService.Get<IMessage>().LongAlert("Unable To Get Transactions Report, Please Try Again Later.");
                DependencyService.Get<IMessage>().HideLoading();
                ApplicationManager.HandleException(ex, "Empty");
            }
        }

        /// <summary>
        /// Searches users as text is typed. Only UserInput changes are handled, so when
        /// AutoSuggestBox_SuggestionChosen sets sender.Text from code, the search does not restart
        /// and the chosen user is not cleared. Each typed change first clears SelectedUser, so
        /// submit stays blocked until a suggestion is picked again.
        /// </summary>
        internal void AutoSuggestBox_TextChanged(AutoSuggestBox sender, AutoSuggestBoxTextChangedEventArgs args)
        {
            try
            {
                if (args.Reason == AutoSuggestionBoxTextChangeReason.UserInput)
                {
                    sender.ItemsSource = null;
                    this.SelectedUser = null;

                    // Empty or whitespace-only text stops here, after clearing, leaving no
                    // suggestions and no user.
                    if (string.IsNullOrEmpty(sender.Text.Trim()))
                        return;

                    var suggestion = ApplicationManager.Users.Values.Where(user =>
                    {
                        // Only Client and Office users are offered. The account id is matched as a
                        // substring of its text. User, first and last names are matched
                        // case-insensitively and skipped when null. Example: typing " jo " trims
                        // to "jo" and matches a first name of "John".
                        if (user.UserType == UsersTypes_Enum.Client || user.UserType == UsersTypes_Enum.Office)
                        {
                            return (user.AccountId.ToString().Contains(sender.Text.Trim()) || (user.UserName != null && user.UserName.ToLower().Contains(sender.Text.Trim().ToLower())) || (user.FirstName != null && user.FirstName.ToLower().Contains(sender.Text.Trim().ToLower())) || (user.LastName != null && user.LastName.ToLower().Contains(sender.Text.Trim().ToLower())));
                        }
                        return false;
                    });

                    // Suggestions are sorted by NodeText, the same text written back into the box
                    // when one is chosen.
                    if (suggestion != null && suggestion.Count() > 0)
                        sender.ItemsSource = suggestion.OrderBy(x => x.NodeText).ToList();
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
                    // Stores the chosen item as the user for the report and replaces the typed
                    // text with its NodeText.
                    this.SelectedUser = (User)args.SelectedItem;
                    sender.Text = this.SelectedUser.NodeText;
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
        /// Script search works like the user search. It clears SelectedScript, matches Name
        /// case-insensitively and sorts by CustomName, which is also the text a chosen script
        /// writes back into the box.
        /// </summary>
        internal void ScriptAutoSuggestBox_TextChanged(AutoSuggestBox sender, AutoSuggestBoxTextChangedEventArgs args)
        {
            try
            {
                if (args.Reason == AutoSuggestionBoxTextChangeReason.UserInput)
                {
                    sender.ItemsSource = null;
                    this.SelectedScript = null;

                    if (string.IsNullOrEmpty(sender.Text.Trim()))
                        return;

                    var suggestion = new BindingList<Script>();

                    foreach (Script script in ApplicationManager.Scripts.Values)
                    {
                        if (script.Name.ToLower().Contains(sender.Text.Trim().ToLower()))
                        {
                            // Non-group types always pass. A matched group is offered only if at
                            // least one Script-type entry is its child, the same test
                            // SubmitActionAsync uses to expand a group into ids.
                            if (script.CurrencyTypeId != ScriptType_Enum.Group || ApplicationManager.Scripts.Values.Where(child => child.CurrencyTypeId == ScriptType_Enum.Script && ApplicationManager.CurrencyIsChild(child.Id, script.Id)).Count() > 0)
                            {
                                suggestion.Add(script);
                            }
                        }
                    }

                    if (suggestion != null && suggestion.Count() > 0)
                        sender.ItemsSource = suggestion.OrderBy(x => x.CustomName).ToList();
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
                    this.SelectedScript = (Script)args.SelectedItem;
                    sender.Text = this.SelectedScript.CustomName;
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

        /// <summary>
        /// Creator search matches users of any type by UserName alone, case-insensitively, and a
        /// null UserName never matches. Each typed change clears SelectedCreatedByUser, so the
        /// creator filter applies only after a suggestion is picked; otherwise an empty id is sent.
        /// </summary>
        internal void CreatedByAutoSuggestBox_TextChanged(AutoSuggestBox sender, AutoSuggestBoxTextChangedEventArgs args)
        {
            try
            {
                if (args.Reason == AutoSuggestionBoxTextChangeReason.UserInput)
                {
                    sender.ItemsSource = null;
                    this.SelectedCreatedByUser = null;

                    if (string.IsNullOrEmpty(sender.Text.Trim()))
                        return;

                    var suggestion = ApplicationManager.Users.Values.Where(user =>
                    {
                        return (user.UserName != null && user.UserName.ToLower().Contains(sender.Text.Trim().ToLower()));
                    });

                    if (suggestion != null && suggestion.Count() > 0)
                        sender.ItemsSource = suggestion.OrderBy(x => x.UserName).ToList();
                }
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
            }
        }

        internal void CreatedByAutoSuggestBox_SuggestionChosen(AutoSuggestBox sender, AutoSuggestBoxSuggestionChosenEventArgs args)
        {
            try
            {
                if (args != null && args.SelectedItem != null)
                {
                    // The creator's UserName is written back, the same field the search matched
                    // and sorted on.
                    this.SelectedCreatedByUser = (User)args.SelectedItem;
                    sender.Text = this.SelectedCreatedByUser.UserName;
                }
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
            }
        }

        internal void CreatedByAutoSuggestBox_QuerySubmitted(AutoSuggestBox sender, AutoSuggestBoxQuerySubmittedEventArgs args)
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


        private BindingList<TrxMethod> _TrxMethods;
        public BindingList<TrxMethod> TrxMethods
        {
            get { return _TrxMethods; }
            set
            {
                if (_TrxMethods != value)
                    this.SetProperty(ref this._TrxMethods, value, "TrxMethods");
            }
        }

        private TrxMethod _SelectedTrxMethod;
        /// <summary>
        /// Refusing null here lets SubmitActionAsync read SelectedTrxMethod.Type without a check,
        /// since the constructor sets the first entry before any submit.
        /// </summary>
        public TrxMethod SelectedTrxMethod
        {
            get { return _SelectedTrxMethod; }
            set
            {
                if (_SelectedTrxMethod != value && value != null)
                    this.SetProperty(ref this._SelectedTrxMethod, value, "SelectedTrxMethod");
            }
        }
    }
}
