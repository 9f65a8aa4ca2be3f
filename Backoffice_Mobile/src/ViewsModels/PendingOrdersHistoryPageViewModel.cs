/*
 * A view model for a pending-orders report form. The user picks a client or office user, and
 * optionally a script or group, through two auto-suggest boxes; they also pick an order type, a
 * date range and whether to include demo accounts. Typing in either box clears the matching
 * selection, and choosing a suggestion sets it. Submitting turns the dates into a whole-day range
 * and expands a group into its child script ids. It then calls the admin service and stores the
 * mapped rows, newest first, in Data, and moves to the result page when at least one row came
 * back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Backoffice_Mobile.BLL.Results;
using Backoffice_Mobile.Classes;
using static Backoffice_Mobile.Classes.Enums;
using Backoffice_Mobile.Items;
using dotMorten.Xamarin.Forms;
using Xamarin.Forms;

namespace Backoffice_Mobile.ViewsModels
{
    /// <summary>
    /// Each bindable property keeps a backing field, and its setter compares the new value first,
    /// so SetProperty runs only on a real change.
    /// </summary>
    public class PendingOrdersHistoryPageViewModel : BasePageViewModel
    {
        /// <summary>
        /// All four commands use the same CanExecute predicate, which returns CanExecuteCommands;
        /// HandleSubmitCommand turns that flag off while a request is running.
        /// </summary>
        public ICommand SubmitCommand { get; private set; }
        public ICommand WithDemoAccountsTapGestureRecognizerCommand { get; private set; }
        public ICommand FromBeginningTapGestureRecognizerCommand { get; private set; }
        public ICommand TillNowCheckedTapGestureRecognizerCommand { get; private set; }
        /// <summary>
        /// Set only when a suggestion is chosen and reset to null on every typed change, so text
        /// typed but not chosen never counts as a selected user.
        /// </summary>
        public User SelectedUser { get; set; }
        /// <summary>
        /// Optional filter: when null, SubmitActionAsync sends an empty id list.
        /// </summary>
        public Script SelectedScript { get; set; }

        private BindingList<PositionType> _PosTypes;
        private PositionType _SelectedPositionType;

        /// <summary>
        /// Only the user is required before submitting; script, type and dates always have usable
        /// values.
        /// </summary>
        private bool IsSubmitEnable => SelectedUser != null;
        private bool _WithDemoAccounts;
        private bool _FromBeginningChecked;
        private bool _TillNowChecked;

        /// <summary>
        /// Both dates start at the app's current time, but SubmitActionAsync uses only their date
        /// parts.
        /// </summary>
        private DateTime _FromDate = ApplicationManager.AppNow();

        private DateTime _ToDate = ApplicationManager.AppNow();

        public PendingOrdersHistoryPageViewModel()
        {
            SubmitCommand = new Command(HandleSubmitCommand, CanExecute);

            WithDemoAccountsTapGestureRecognizerCommand =
                new Command(HandleWithDemoAccountsTapGestureRecognizerCommand, CanExecute);

            FromBeginningTapGestureRecognizerCommand =
                new Command(HandleFromBeginningTapGestureRecognizerCommand, CanExecute);

            TillNowCheckedTapGestureRecognizerCommand =
                new Command(HandleTillNowCheckedTapGestureRecognizerCommand, CanExecute);

            // "ALL" comes first with literal text, and the five specific order types take their
            // labels from the enum descriptions.
            PosTypes = new BindingList<PositionType>
            {
                new PositionType(OrderType_Enum.All,"ALL"),
                new PositionType(OrderType_Enum.BuyLimit,ApplicationManager.GetEnumDescription(OrderType_Enum.BuyLimit)),
                new PositionType(OrderType_Enum.BuyStop,ApplicationManager.GetEnumDescription(OrderType_Enum.BuyStop)),
                new PositionType(OrderType_Enum.SellLimit,ApplicationManager.GetEnumDescription(OrderType_Enum.SellLimit)),
                new PositionType(OrderType_Enum.SellStop,ApplicationManager.GetEnumDescription(OrderType_Enum.SellStop)),
                new PositionType(OrderType_Enum.SLTP,ApplicationManager.GetEnumDescription(OrderType_Enum.SLTP)),
            };

            // The form starts with ALL selected, so SelectedPositionType is never null by the time
            // Submit casts its Type.
            SelectedPositionType = PosTypes[0];
        }

        public BindingList<PositionType> PosTypes
        {
            get => _PosTypes;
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
            get => _SelectedPositionType;
            set
            {
                // A null value is ignored, so a picker that briefly reports no selection keeps the
                // previous type instead of leaving submit with nothing to cast.
                if (_SelectedPositionType != value && value != null)
                {
                    SetProperty(ref _SelectedPositionType, value);
                }
            }
        }

        /// <summary>
        /// The toggle goes through the property rather than the field, so the change notification
        /// fires and bound check marks update.
        /// </summary>
        private void HandleWithDemoAccountsTapGestureRecognizerCommand(object obj)
        {
            try
            {
                WithDemoAccounts = !WithDemoAccounts;
            }
            catch (Exception e)
            {
                ApplicationManager.HandleException(e);
            }
        }

        private void HandleFromBeginningTapGestureRecognizerCommand(object obj)
        {
            try
            {
                FromBeginningChecked = !FromBeginningChecked;
            }
            catch (Exception e)
            {
                ApplicationManager.HandleException(e);
            }
        }

        private void HandleTillNowCheckedTapGestureRecognizerCommand(object obj)
        {
            try
            {
                TillNowChecked = !TillNowChecked;
            }
            catch (Exception e)
            {
                ApplicationManager.HandleException(e);
            }
        }

        public bool WithDemoAccounts
        {
            get => _WithDemoAccounts;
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
            get => _FromBeginningChecked;
            set
            {
                if (_FromBeginningChecked != value)
                {
                    SetProperty(ref _FromBeginningChecked, value);
                    // FromDateEnabled is computed from this flag and has no setter, so its change
                    // has to be raised here for the date picker to enable or disable.
                    OnPropertyChanged(nameof(FromDateEnabled));
                }
            }
        }

        public bool TillNowChecked
        {
            get => _TillNowChecked;
            set
            {
                if (_TillNowChecked != value)
                {
                    SetProperty(ref _TillNowChecked, value);
                    // ToDateEnabled is derived from this flag in the same way and needs its own
                    // notification.
                    OnPropertyChanged(nameof(ToDateEnabled));
                }
            }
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
        /// The From picker is usable only while "from beginning" is unchecked; when it is checked,
        /// the picked date is ignored anyway.
        /// </summary>
        public bool FromDateEnabled
        {
            get => !FromBeginningChecked;
        }

        public bool ToDateEnabled
        {
            get => !TillNowChecked;
        }


        private bool CanExecute(object arg)
        {
            return CanExecuteCommands;
        }

        /// <summary>
        /// SubmitActionAsync catches exceptions in its own body, so after a failed request the flag
        /// is still set back to true and the commands work again.
        /// </summary>
        private async void HandleSubmitCommand(object obj)
        {
            CanExecuteCommands = false;
            await SubmitActionAsync();
            CanExecuteCommands = true;
        }

        /// <summary>
        /// Replaced on every submit: an empty list first, then the mapped rows if the service
        /// returned any.
        /// </summary>
        private List<PendingOrdersReportItem> _Data;

        public List<PendingOrdersReportItem> Data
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

        private async Task SubmitActionAsync()
        {
            try
            {
                if (IsSubmitEnable)
                {
                    // The loading indicator is shown only on this path, so the "Select user
                    // please" branch never has to hide it.
                    DependencyService.Get<ToastMessage.IMessage>().ShowLoading();
                    ApplicationManager.TrackEvent("Orders Report");

                    DateTime OrderFirstDate;
                    DateTime OrderLastDate;

                    if (FromBeginningChecked)
                    {
                        // With "from beginning" checked, the lower bound is the earliest value
                        // DateTime can hold, 0001-01-01 00:00:00.000, so no past order is cut off.
                        OrderFirstDate = new DateTime(DateTime.MinValue.Year, DateTime.MinValue.Month, DateTime.MinValue.Day, 0,
                            0,
                            0, 0);
                    }
                    else
                    {
                        // The time of day is dropped: a FromDate of 14:30 on a given day becomes
                        // midnight of that day, so the whole first day counts.
                        OrderFirstDate = new DateTime(FromDate.Year, FromDate.Month, FromDate.Day, 0, 0, 0, 0);
                    }

                    if (TillNowChecked)
                    {
                        // With "till now" checked, the upper bound is 9999-12-31 23:59:59.999, the
                        // last whole millisecond DateTime can hold.
                        OrderLastDate = new DateTime(DateTime.MaxValue.Year, DateTime.MaxValue.Month,
                            DateTime.MaxValue.Day, 23, 59, 59,
                            999);
                    }
                    else
                    {
                        // The range ends at 23:59:59.999 of the chosen day, so orders placed any
                        // time that day are included.
                        OrderLastDate = new DateTime(ToDate.Year, ToDate.Month, ToDate.Day, 23, 59, 59, 999);
                    }


                    // Stays empty when no script is selected.
                    var normalizedSupportedGroups = new List<long>();
                    // Data is set to null and then to a new empty list, raising a change each
                    // time; the empty list also keeps the Count check below working when the
                    // response carries no data.
                    Data = null;
                    Data = new List<PendingOrdersReportItem>();

                    if (SelectedScript != null)
                    {
                        // A plain script is sent as its own single id.
                        if (SelectedScript.CurrencyTypeId == ScriptType_Enum.Script)
                        {
                            normalizedSupportedGroups.Add(SelectedScript.Id);
                        }
                        else
                        {
                            // For a group, the ids of every Script-type entry that CurrencyIsChild
                            // reports under it are sent; the script suggestion filter offers only
                            // groups that have at least one such child.
                            normalizedSupportedGroups = ApplicationManager.Scripts.Values.Where(cur =>
                                    cur.CurrencyTypeId == ScriptType_Enum.Script &&
                                    ApplicationManager.CurrencyIsChild(cur.Id, SelectedScript.Id)).Select(x => x.Id)
                                .ToList();
                        }
                    }

                    // The order type goes to the service as its integer enum value in string form,
                    // so ALL is sent like any other type.
                    var response = await ApplicationManager._ArkFactory.AdminService.GetPendingOrdersReportAsync(
                        SelectedUser.Id,
                        OrderFirstDate, OrderLastDate, normalizedSupportedGroups,
                        ((int) SelectedPositionType.Type).ToString(), WithDemoAccounts);


                    if (response != null)
                    {
                        if (response.Success)
                        {
                            if (response.Data != null)
                            {
                                // Each service row is copied field by field into a report item,
                                // and the list is sorted by OrderDate descending so the newest
                                // order comes first.
                                Data = response.Data.Select(x => new PendingOrdersReportItem()
                                {
                                    UserId = x.UserId,
                                    BuySell = x.BuySell,
                                    OrderAmount = x.OrderAmount,
                                    OrderComment = x.OrderComment,
                                    OrderCurrencyID = x.OrderCurrencyID,
                                    OrderDate = x.OrderDate,
                                    OrderHitPrice = x.OrderHitPrice,
                                    OrderId = x.OrderId,
                                    OrderMakerUserID = x.OrderMakerUserID,
                                    OrderPrice = x.OrderPrice,
                                    OrderRefSymHitPrice = x.OrderRefSymHitPrice,
                                    PosTicketID = x.PosTicketID,
                                    OrderSLPrice = x.OrderSLPrice,
                                    OrderTPPrice = x.OrderTPPrice,
                                    OrderType = x.OrderType,
                                }).OrderByDescending(x => x.OrderDate).ToList();
                            }

                            // Navigation happens only when there is at least one row; an empty
                            // result shows a toast and the user stays on the form.
                            if (Data.Count() > 0)
                            {
                                await Shell.Current.GoToAsync(
                                    nameof(Views.ReportsViews.ResultsViews.PendingOrdersHistoryResultPage));
                            }
                            else
                            {
                                DependencyService.Get<ToastMessage.IMessage>().LongAlert("No data to display");
                            }
                        }
                        else
                        {
                            DependencyService.Get<ToastMessage.IMessage>().LongAlert(response.Message);
                        }

                        // The response is disposed after either a success or a failure message has
                        // been handled.
                        response.Dispose();
                        response = null;
                    }
                    else
                    {
                        DependencyService.Get<ToastMessage.IMessage>().LongAlert(
                            "Unable To Get Pending Orders Report, Please Try Again Later.");
                    }

                    // Reached on the null-response path too, so the indicator shown at the start
                    // is always hidden before a normal exit.
                    DependencyService.Get<ToastMessage.IMessage>().HideLoading();
                }
                else
                {
                    DependencyService.Get<ToastMessage.IMessage>().LongAlert(
                        "Select user please");
                }
            }
            catch (Exception e)
            {
                // Any exception in the request or mapping ends here: the user sees the generic
                // message, the indicator is hidden and the exception is passed on for central
                // handling.
                DependencyService.Get<ToastMessage.IMessage>().LongAlert(
                    "Unable To Get Pending Orders Report, Please Try Again Later.");
                DependencyService.Get<ToastMessage.IMessage>().HideLoading();
                ApplicationManager.HandleException(e);
            }
        }


        /// <summary>
        /// Only typed input is handled; the programmatic Text assignment in SuggestionChosen has a
        /// different reason, so it does not clear the user just chosen.
        /// </summary>
        internal void AutoSuggestBox_TextChanged(AutoSuggestBox sender, AutoSuggestBoxTextChangedEventArgs args)
        {
            try
            {
                if (args.Reason == AutoSuggestionBoxTextChangeReason.UserInput)
                {
                    // Old suggestions and the old selection are dropped on every keystroke, so a
                    // user has to be chosen again after any edit.
                    sender.ItemsSource = null;
                    SelectedUser = null;

                    // Text that is blank after trimming shows no suggestions and leaves
                    // SelectedUser null.
                    if (string.IsNullOrEmpty(sender.Text.Trim())) return;

                    // Only Client and Office users can match. The account id is matched as a plain
                    // substring, and user name, first and last name are matched ignoring case;
                    // typing "12" would match account 4120 as well as the user name "Bob12".
                    var users = ApplicationManager.Users.Values.Where(user =>
                    {
                        if (user.UserType == UsersTypes_Enum.Client || user.UserType == UsersTypes_Enum.Office)
                        {
                            return user.AccountId.ToString().Contains(sender.Text.Trim()) ||
                                   (user.UserName != null && user.UserName.ToLower().Contains(sender.Text.Trim().ToLower())) ||
                                   (user.FirstName != null && user.FirstName.ToLower().Contains(sender.Text.Trim().ToLower())) ||
                                   (user.LastName != null && user.LastName.ToLower().Contains(sender.Text.Trim().ToLower()));
                        }

                        return false;
                    });

                    if (users != null && users.Count() > 0)
                    {
                        // Suggestions are shown sorted by NodeText, the same text written into the
                        // box when one is chosen.
                        sender.ItemsSource = users.OrderBy(x => x.NodeText).ToList();
                    }
                }
            }
            catch (Exception e)
            {
                ApplicationManager.HandleException(e);
            }
        }

        /// <summary>
        /// Sets the selected user and shows its NodeText; because that Text change is not user
        /// input, the TextChanged handler leaves the selection alone.
        /// </summary>
        internal void AutoSuggestBox_SuggestionChosen(AutoSuggestBox sender,
            AutoSuggestBoxSuggestionChosenEventArgs args)
        {
            try
            {
                if (args != null && args.SelectedItem != null)
                {
                    SelectedUser = (User) args.SelectedItem;
                    sender.Text = SelectedUser.NodeText;
                }
            }
            catch (Exception e)
            {
                ApplicationManager.HandleException(e);
            }
        }

        internal void AutoSuggestBox_QuerySubmitted(AutoSuggestBox sender,
            AutoSuggestBoxQuerySubmittedEventArgs args)
        {
            try
            {
                var item = args.ChosenSuggestion;
            }
            catch (Exception e)
            {
                ApplicationManager.HandleException(e);
            }
        }

        /// <summary>
        /// Works like the user search, but matches script names ignoring case and leaves
        /// SelectedScript null until a suggestion is chosen.
        /// </summary>
        internal void ScriptAutoSuggestBox_TextChanged(AutoSuggestBox sender, AutoSuggestBoxTextChangedEventArgs args)
        {
            try
            {
                if (args.Reason == AutoSuggestionBoxTextChangeReason.UserInput)
                {
                    sender.ItemsSource = null;
                    SelectedScript = null;

                    if (string.IsNullOrEmpty(sender.Text.Trim())) return;

                    var scripts = new BindingList<Script>();

                    foreach (var script in ApplicationManager.Scripts.Values)
                    {
                        if (script.Name.ToLower().Contains(sender.Text.Trim().ToLower()))
                        {
                            // A non-group entry is always offered. A group is offered only if at
                            // least one Script-type child exists under it, so picking a group
                            // never produces an empty id list at submit.
                            if (script.CurrencyTypeId != ScriptType_Enum.Group ||
                                ApplicationManager.Scripts.Values.Where(child =>
                                    child.CurrencyTypeId == ScriptType_Enum.Script &&
                                    ApplicationManager.CurrencyIsChild(child.Id, script.Id)).Count() != 0)
                            {
                                scripts.Add(script);
                            }
                        }
                    }

                    if (scripts != null && scripts.Count() > 0)
                    {
                        // Matches are sorted by CustomName, which is also the text shown in the
                        // box after a choice.
                        sender.ItemsSource = scripts.OrderBy(x => x.CustomName).ToList();
                    }
                }
            }
            catch (Exception e)
            {
                ApplicationManager.HandleException(e);
            }
        }

        /// <summary>
        /// Sets the selected script and shows its CustomName; as with users, this programmatic Text
        /// change does not clear the selection.
        /// </summary>
        internal void ScriptAutoSuggestBox_SuggestionChosen(AutoSuggestBox sender,
            AutoSuggestBoxSuggestionChosenEventArgs args)
        {
            try
            {
                if (args != null && args.SelectedItem != null)
                {
                    SelectedScript = (Script) args.SelectedItem;
                    sender.Text = SelectedScript.CustomName;
                }
            }
            catch (Exception e)
            {
                ApplicationManager.HandleException(e);
            }
        }

        internal void ScriptAutoSuggestBox_QuerySubmitted(AutoSuggestBox sender,
            AutoSuggestBoxQuerySubmittedEventArgs args)
        {
            try
            {
                var item = args.ChosenSuggestion;
            }
            catch (Exception e)
            {
                ApplicationManager.HandleException(e);
            }
        }

        /// <summary>
        /// Pairs an order type with its display label for the type picker; SubmitActionAsync sends
        /// Type to the service as an integer string.
        /// </summary>
        public class PositionType
        {
            public PositionType(OrderType_Enum type, string description)
            {
                this.Type = type;
                this.Description = description;
            }

            public OrderType_Enum Type { get; set; }
            public string Description { get; set; }
        }
    }
}
