/*
 * Backs a report form in which the user picks a client or office user from an auto-suggest box,
 * sets a date range with "from beginning" and "till now" switches, chooses whether to include demo
 * accounts and whether to drop rows whose requested and accepted prices match, then submits.
 * Submitting turns off the shared CanExecuteCommands flag, asks the admin service for the open
 * robo report of the chosen user and range, and maps, filters and sorts the rows into Data. If any
 * rows remain it navigates to the result page; otherwise it shows a toast. SelectedUser links the
 * auto-suggest handlers to submission.
 */
using Backoffice_Mobile.BLL.Generices;
using Backoffice_Mobile.BLL.Results;
using Backoffice_Mobile.Classes;
using static Backoffice_Mobile.Classes.Enums;
using Backoffice_Mobile.Items;
using Backoffice_Mobile.Views;
using dotMorten.Xamarin.Forms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Backoffice_Mobile.ViewsModels
{
    public class OpenRoboHistoryPageViewModel : BasePageViewModel
    {
        #region Constructor

        /// <summary>
        /// All five commands use the same CanExecute, so each of them reads the single
        /// CanExecuteCommands flag that HandleSubmitCommand turns off while a request runs.
        /// </summary>
        public OpenRoboHistoryPageViewModel()
        {
            SubmitCommand = new Command(HandleSubmitCommand, CanExecute);
            WithDemoAccountsTapGestureRecognizerCommand = new Command(HandleWithDemoAccountsTapGestureRecognizerCommand, CanExecute);
            IgnoreSamePriceTapGestureRecognizerCommand = new Command(HandleIgnoreSamePriceTapGestureRecognizerCommand, CanExecute);
            FromBeginningTapGestureRecognizerCommand = new Command(HandleFromBeginningTapGestureRecognizerCommand, CanExecute);
            TillNowCheckedTapGestureRecognizerCommand = new Command(HandleTillNowCheckedTapGestureRecognizerCommand, CanExecute);
        }

        #endregion

        #region Commands

        /// <summary>
        /// Each tap handler flips one bound flag through its property setter, so the bound controls
        /// get the change notification.
        /// </summary>
        private void HandleWithDemoAccountsTapGestureRecognizerCommand(object obj)
        {
            try
            {
                WithDemoAccounts = !WithDemoAccounts;
            }
            catch (Exception ex) { ApplicationManager.HandleException(ex); }
        }

        private void HandleIgnoreSamePriceTapGestureRecognizerCommand(object obj)
        {
            try
            {
                IgnoreSamePrice = !IgnoreSamePrice;
            }
            catch (Exception ex) { ApplicationManager.HandleException(ex); }
        }
        private void HandleFromBeginningTapGestureRecognizerCommand(object obj)
        {
            try
            {
                FromBeginningChecked = !FromBeginningChecked;
            }
            catch (Exception ex) { ApplicationManager.HandleException(ex); }
        }
        private void HandleTillNowCheckedTapGestureRecognizerCommand(object obj)
        {
            try
            {
                TillNowChecked = !TillNowChecked;
            }
            catch (Exception ex) { ApplicationManager.HandleException(ex); }
        }

        #endregion

        #region Properties

        public ICommand SubmitCommand { get; private set; }
        public ICommand WithDemoAccountsTapGestureRecognizerCommand { get; private set; }
        public ICommand IgnoreSamePriceTapGestureRecognizerCommand { get; private set; }
        public ICommand FromBeginningTapGestureRecognizerCommand { get; private set; }
        public ICommand TillNowCheckedTapGestureRecognizerCommand { get; private set; }

        public User SelectedUser { get; set; }

        /// <summary>
        /// SelectedUser is cleared on every typed change in the user box, so submitting needs a
        /// suggestion chosen after the last keystroke.
        /// </summary>
        private bool IsSubmitEnable => SelectedUser != null;

        private bool _WithDemoAccounts;
        public bool WithDemoAccounts
        {
            get => _WithDemoAccounts;
            set
            {
                // The inequality check skips SetProperty, and so skips change notification, when
                // the value is unchanged.
                if (_WithDemoAccounts != value)
                {
                    SetProperty(ref _WithDemoAccounts, value, "WithDemoAccounts");
                }
            }
        }
        private bool _IgnoreSamePrice;
        public bool IgnoreSamePrice
        {
            get => _IgnoreSamePrice;
            set
            {
                if (_IgnoreSamePrice != value)
                {
                    SetProperty(ref _IgnoreSamePrice, value, "IgnoreSamePrice");
                }
            }
        }
        private bool _FromBeginningChecked;
        public bool FromBeginningChecked
        {
            get => _FromBeginningChecked;
            set
            {
                if (_FromBeginningChecked != value)
                {
                    // FromDateEnabled is computed and has no setter, so its notification has to be
                    // raised here. Without it the From date control would not update its enabled
                    // state when the switch changes.
                    SetProperty(ref _FromBeginningChecked, value, "FromBeginningChecked");
                    OnPropertyChanged("FromDateEnabled");
                }


            }
        }
        private bool _TillNowChecked;
        public bool TillNowChecked
        {
            get => _TillNowChecked;
            set
            {
                if (_TillNowChecked != value)
                {
                    // ToDateEnabled is computed from this flag, so its notification is raised here
                    // for the same reason as FromDateEnabled.
                    SetProperty(ref _TillNowChecked, value, "TillNowChecked");
                    OnPropertyChanged("ToDateEnabled");
                }


            }
        }

        /// <summary>
        /// Both dates start at ApplicationManager.AppNow() when the view model is built.
        /// SubmitActionAsync uses only their date parts.
        /// </summary>
        private DateTime _FromDate = ApplicationManager.AppNow();
        public DateTime FromDate
        {
            get => _FromDate;
            set
            {
                if (_FromDate != value)
                {
                    SetProperty(ref _FromDate, value, "FromDate");
                }
            }
        }
        private DateTime _ToDate = ApplicationManager.AppNow();
        public DateTime ToDate
        {
            get => _ToDate;
            set
            {
                if (_ToDate != value)
                {
                    SetProperty(ref _ToDate, value, "ToDate");
                }
            }
        }
        /// <summary>
        /// Each date input is enabled only while its open-ended switch is off.
        /// </summary>
        public bool FromDateEnabled => !FromBeginningChecked;
        public bool ToDateEnabled => !TillNowChecked;

        #endregion

        #region Methods

        private bool CanExecute(object arg)
        {
            return CanExecuteCommands;
        }

        /// <summary>
        /// SubmitActionAsync catches its own exceptions, so the flag is set back to true after both
        /// success and failure.
        /// </summary>
        private async void HandleSubmitCommand(object obj)
        {
            CanExecuteCommands = false;
            await SubmitActionAsync();
            CanExecuteCommands = true;
        }
        private List<OpenRoboReportItem> _Data;
        public List<OpenRoboReportItem> Data
        {
            get => _Data;
            set
            {
                if (_Data != value)
                {
                    SetProperty(ref _Data, value, "Data");
                }
            }
        }
        /// <summary>
        /// Works only when a user is selected. It shows the loading indicator, builds the whole-day
        /// range, fetches the rows, then navigates or shows a toast and hides the indicator. Every
        /// failure ends in a toast, and the catch also hides the indicator.
        /// </summary>
        private async Task SubmitActionAsync()
        {
            try
            {
                if (IsSubmitEnable)
                {
                    DependencyService.Get<ToastMessage.IMessage>().ShowLoading();

                    ApplicationManager.TrackEvent("Open Robo Report");

                    DateTime from;
                    DateTime to;

                    // The start is cut to midnight, so a FromDate taken in the afternoon still
                    // covers that whole day. "From beginning" uses the earliest date DateTime can
                    // hold.
                    if (FromBeginningChecked)
                        from = new DateTime(DateTime.MinValue.Year, DateTime.MinValue.Month, DateTime.MinValue.Day, 0, 0, 0, 0);
                    else
                        from = new DateTime(FromDate.Year, FromDate.Month, FromDate.Day, 0, 0, 0, 0);

                    // The end is moved to 23:59:59.999 of its day, so rows from all of the last
                    // day are included. "Till now" uses the last day DateTime can hold.
                    if (TillNowChecked)
                        to = new DateTime(DateTime.MaxValue.Year, DateTime.MaxValue.Month, DateTime.MaxValue.Day, 23, 59, 59, 999);
                    else
                        to = new DateTime(ToDate.Year, ToDate.Month, ToDate.Day, 23, 59, 59, 999);


                    // Data is reset before the call, so a failed or empty response leaves an empty
                    // list instead of the previous rows.
                    Data = null;
                    Data = new List<OpenRoboReportItem>();
                    // SelectedUser is known to be non-null here because IsSubmitEnable was checked
                    // above.
                    MultiRows<OpenRoboHistoryResult> response = await ApplicationManager._ArkFactory.AdminService.GetOpenRoboReportAsync(SelectedUser.Id, from, to, WithDemoAccounts);
                    if (response != null)
                    {
                        if (response.Success)
                        {
                            // When IgnoreSamePrice is on, rows whose RequestedPrice equals
                            // AcceptedPrice are dropped. For example, requested 1.2500 with
                            // accepted 1.2500 is removed, and accepted 1.2502 is kept. The
                            // remaining rows are copied into OpenRoboReportItem and ordered newest
                            // RequestedCreatedDate first.
                            if (response.Data != null)
                                Data = response.Data
                                        .Where(x => !IgnoreSamePrice || x.RequestedPrice != x.AcceptedPrice)
                                        .Select(x => new OpenRoboReportItem
                                        {
                                            UserId = x.UserId,
                                            AcceptedCreatedDate = x.AcceptedCreatedDate,
                                            AcceptedOpenPositionId = x.AcceptedOpenPositionId,
                                            AcceptedPrice = x.AcceptedPrice,
                                            Amount = x.Amount,
                                            ClosedAmount = x.ClosedAmount,
                                            Comment = x.Comment,
                                            CurrencyId = x.CurrencyId,
                                            FullyClosed = x.FullyClosed,
                                            HandlingMarkup = x.HandlingMarkup,
                                            HandlingModeType = x.HandlingModeType,
                                            HandlingValue = x.HandlingValue,
                                            HasSLTP = x.HasSLTP,
                                            Id = x.Id,
                                            IpAddress = x.IpAddress,
                                            ManagedAmount = x.ManagedAmount,
                                            MarketOrderTypeId = x.MarketOrderTypeId,
                                            MethodType = x.MethodType,
                                            OnHold = x.OnHold,
                                            OpenCommission = x.OpenCommission,
                                            PolicyCommissionType = x.PolicyCommissionType,
                                            PolicyCommissionValue = x.PolicyCommissionValue,
                                            RequestedCreatedDate = x.RequestedCreatedDate,
                                            RequestedPrice = x.RequestedPrice,
                                            roboDealerParameterType = x.roboDealerParameterType,
                                        })
                                        .OrderByDescending(x => x.RequestedCreatedDate)
                                        .ToList();


                            // Navigation happens only if rows survive the filter. If the service
                            // returns rows that all have the same price and IgnoreSamePrice is on,
                            // the user gets "No data to display".
                            if (Data.Count() > 0)
                                await Shell.Current.GoToAsync(nameof(Views.ReportsViews.ResultsViews.OpenRoboHistoryResultPage));
                            else
                                DependencyService.Get<ToastMessage.IMessage>().LongAlert("No data to display");
                        }
                        else
                            DependencyService.Get<ToastMessage.IMessage>().LongAlert(response.Message);

                        // The response is disposed on both the success and the failure branch,
                        // after its Message or Data has been used.
                        response.Dispose();
                        response = null;
                    }
                    else
                        DependencyService.Get<ToastMessage.IMessage>().LongAlert("Unable To Get Open Robo Report, Please Try Again Later.");


                    // The indicator is hidden here on both response branches. The "Select user
                    // please" branch never showed it.
                    DependencyService.Get<ToastMessage.IMessage>().HideLoading();
                }
                else
                    DependencyService.Get<ToastMessage.IMessage>().LongAlert("Select user please");


            }
            catch (Exception ex)
            {
                DependencyService.Get<ToastMessage.IMessage>().LongAlert("Unable To Get Open Robo Report, Please Try Again Later.");
                DependencyService.Get<ToastMessage.IMessage>().HideLoading();
                ApplicationManager.HandleException(ex);
            }

        }
        #region AutoSuggestBox
        /// <summary>
        /// Only changes reported as user input clear the selection and rebuild the suggestions.
        /// Other text changes, such as the text set in AutoSuggestBox_SuggestionChosen, leave
        /// SelectedUser in place.
        /// </summary>
        internal void AutoSuggestBox_TextChanged(AutoSuggestBox sender, AutoSuggestBoxTextChangedEventArgs args)
        {
            try
            {
                if (args.Reason == AutoSuggestionBoxTextChangeReason.UserInput)
                {
                    sender.ItemsSource = null;
                    SelectedUser = null;

                    // Text that is empty or only whitespace leaves the suggestion list empty and
                    // no user selected.
                    if (string.IsNullOrEmpty(sender.Text.Trim()))
                        return;

                    // Only Client and Office users can match. A user matches if the account id
                    // contains the trimmed text, for example "12" matches account 4120. A user
                    // also matches if the user name, first name or last name contains the text,
                    // ignoring case. A null name never matches.
                    IEnumerable<User> usersFiltered = ApplicationManager.Users.Values.Where(user =>
                    {
                        if (user.UserType == UsersTypes_Enum.Client || user.UserType == UsersTypes_Enum.Office)
                        {
                            if (!user.AccountId.ToString().Contains(sender.Text.Trim()))
                                if (user.UserName == null || !user.UserName.ToLower().Contains(sender.Text.Trim().ToLower()))
                                    if (user.FirstName == null || !user.FirstName.ToLower().Contains(sender.Text.Trim().ToLower()))
                                        if (user.LastName == null || !user.LastName.ToLower().Contains(sender.Text.Trim().ToLower()))
                                            return false;
                            return true;
                        }
                        return false;
                    });

                    // The filter runs lazily: Count() enumerates it and ToList() enumerates it
                    // again. Matches are shown sorted by NodeText. With no matches, ItemsSource
                    // stays null.
                    if (usersFiltered != null && usersFiltered.Count() > 0)
                        sender.ItemsSource = usersFiltered.OrderBy(x => x.NodeText).ToList();
                }
            }
            catch (Exception ex) { ApplicationManager.HandleException(ex); }

        }
        internal void AutoSuggestBox_SuggestionChosen(AutoSuggestBox sender, AutoSuggestBoxSuggestionChosenEventArgs args)
        {
            try
            {
                // A chosen suggestion becomes SelectedUser, which is what lets the submit go
                // ahead, and its NodeText replaces the typed text.
                if (args != null && args.SelectedItem != null)
                {
                    SelectedUser = (User)args.SelectedItem;
                    sender.Text = SelectedUser.NodeText;
                }
            }
            catch (Exception ex) { ApplicationManager.HandleException(ex); }
        }
        internal void AutoSuggestBox_QuerySubmitted(AutoSuggestBox sender, AutoSuggestBoxQuerySubmittedEventArgs args)
        {
            try
            {
                _ = args.ChosenSuggestion;
            }
            catch (Exception ex) { ApplicationManager.HandleException(ex); }
        }

        #endregion
        #endregion


    }
}
