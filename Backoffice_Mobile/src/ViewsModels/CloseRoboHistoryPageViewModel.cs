/*
 * Lets a user request a close-robo report for one chosen user over a date range. The autosuggest
 * handlers filter ApplicationManager.Users to clients and offices by account id or name, and a
 * picked suggestion becomes SelectedUser. Four tap commands flip the boolean filters. The "from
 * beginning" and "till now" flags also control whether the two date pickers are enabled.
 * SubmitCommand turns the dates into a whole-day range, calls the admin service, and filters, maps
 * and sorts the rows into Data. It then opens the result page when there are rows, and
 * CanExecuteCommands is cleared while a submit is running.
 */
using Backoffice_Mobile.BLL.Results;
using Backoffice_Mobile.Classes;
using static Backoffice_Mobile.Classes.Enums;
using Backoffice_Mobile.Items;
using Backoffice_Mobile.ToastMessage;
using dotMorten.Xamarin.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Backoffice_Mobile.ViewsModels
{
    public class CloseRoboHistoryPageViewModel : BasePageViewModel
    {
        #region Private Properties
        /// <summary>
        /// Both dates start at the application's current time, but submit only uses their calendar
        /// date, so the time of day never reaches the request.
        /// </summary>
        private DateTime _FromDate = ApplicationManager.AppNow(), _ToDate = ApplicationManager.AppNow();
        /// <summary>
        /// These flags are flipped by the tap commands, and FromBeginningChecked and TillNowChecked
        /// take priority over the matching date when the range is built.
        /// </summary>
        private bool _WithDemoAccounts, _IgnoreSamePrice, _FromBeginningChecked, _TillNowChecked;
        /// <summary>
        /// Each submit replaces this list with a new one rather than editing the existing one.
        /// </summary>
        private List<CloseRoboReportItem> _Data;
        #endregion

        public ICommand SubmitCommand { get; private set; }

        #region Taps
        public ICommand WithDemoAccountsTapGestureRecognizerCommand { get; private set; }
        public ICommand IgnoreSamePriceTapGestureRecognizerCommand { get; private set; }
        public ICommand FromBeginningTapGestureRecognizerCommand { get; private set; }
        public ICommand TillNowCheckedTapGestureRecognizerCommand { get; private set; }
        /// <summary>
        /// Each tap handler inverts its flag through the public setter so the change notification
        /// reaches the bound control, and any exception goes to ApplicationManager.HandleException
        /// instead of escaping the gesture.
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

        private void HandleIgnoreSamePriceTapGestureRecognizerCommand(object obj)
        {
            try
            {
                IgnoreSamePrice = !IgnoreSamePrice;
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
        #endregion

        #region Constructor
        /// <summary>
        /// All five commands share the same CanExecute predicate, so while CanExecuteCommands is
        /// false during a submit, every tap and the submit itself report themselves as not
        /// executable.
        /// </summary>
        public CloseRoboHistoryPageViewModel()
        {
            SubmitCommand = new Command(HandleSubmitCommand, CanExecute);
            WithDemoAccountsTapGestureRecognizerCommand = new Command(HandleWithDemoAccountsTapGestureRecognizerCommand, CanExecute);
            IgnoreSamePriceTapGestureRecognizerCommand = new Command(HandleIgnoreSamePriceTapGestureRecognizerCommand, CanExecute);
            FromBeginningTapGestureRecognizerCommand = new Command(HandleFromBeginningTapGestureRecognizerCommand, CanExecute);
            TillNowCheckedTapGestureRecognizerCommand = new Command(HandleTillNowCheckedTapGestureRecognizerCommand, CanExecute);
        }

        public User SelectedUser { get; set; }

        /// <summary>
        /// Submit needs a user chosen from the suggestions, because the text-changed handler sets
        /// SelectedUser back to null whenever the user types.
        /// </summary>
        private bool IsSubmitEnable => SelectedUser != null;

        public bool WithDemoAccounts
        {
            get { return _WithDemoAccounts; }
            set
            {
                // Comparing first means SetProperty is only called, and change notification only
                // raised, when the value actually changes.
                if (_WithDemoAccounts != value)
                {
                    SetProperty(ref _WithDemoAccounts, value);
                }
            }
        }

        public bool IgnoreSamePrice
        {
            get { return _IgnoreSamePrice; }
            set
            {
                if (_IgnoreSamePrice != value)
                {
                    SetProperty(ref _IgnoreSamePrice, value);
                }
            }
        }

        public bool FromBeginningChecked
        {
            get { return _FromBeginningChecked; }
            set
            {
                if (_FromBeginningChecked != value)
                {
                    SetProperty(ref _FromBeginningChecked, value);
                    // FromDateEnabled is a computed property, so it needs its own notification
                    // here, or the from-date picker would keep its old enabled state.
                    OnPropertyChanged("FromDateEnabled");
                }
            }
        }

        public bool TillNowChecked
        {
            get { return _TillNowChecked; }
            set
            {
                if (_TillNowChecked != value)
                {
                    SetProperty(ref _TillNowChecked, value);
                    // This does the same for ToDateEnabled, which depends only on TillNowChecked.
                    OnPropertyChanged("ToDateEnabled");
                }
            }
        }

        public DateTime FromDate
        {
            get { return _FromDate; }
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
            get { return _ToDate; }
            set
            {
                if (_ToDate != value)
                {
                    SetProperty(ref _ToDate, value);
                }
            }
        }

        /// <summary>
        /// The logic is inverted: ticking "from beginning" disables the from-date picker, and
        /// ticking "till now" disables the to-date picker.
        /// </summary>
        public bool FromDateEnabled => !FromBeginningChecked;
        public bool ToDateEnabled => !TillNowChecked;
        #endregion

        private bool CanExecute(object arg)
        {
            return CanExecuteCommands;
        }

        /// <summary>
        /// This is async void because it is a command handler. SubmitActionAsync catches its own
        /// exceptions, so normally control returns here and CanExecuteCommands is set back to true.
        /// </summary>
        private async void HandleSubmitCommand(object obj)
        {
            CanExecuteCommands = false;
            await SubmitActionAsync();
            CanExecuteCommands = true;
        }

        public List<CloseRoboReportItem> Data
        {
            get { return _Data; }
            set
            {
                // This compares list references, so assigning a new list always notifies even when
                // its contents match the old one.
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
                // Without a selected user no loading indicator is shown and only the "Select user
                // please" alert appears.
                if (IsSubmitEnable)
                {
                    DependencyService.Get<IMessage>().ShowLoading();
                    ApplicationManager.TrackEvent("Close Robo Report");
                    // Example: a FromDate of the 5th at 14:30 becomes Start at 00:00:00.000 on the
                    // 5th, and a ToDate of the 7th becomes End at 23:59:59.999 on the 7th, so both
                    // end days are fully included.
                    DateTime Start, End;
                    if (this.FromBeginningChecked)
                    {
                        // Using MinValue's date at midnight gives the earliest representable
                        // instant, so the range has no lower limit.
                        Start = new DateTime(DateTime.MinValue.Year, DateTime.MinValue.Month, DateTime.MinValue.Day, 0, 0, 0, 0);
                    }
                    else
                    {
                        Start = new DateTime(this.FromDate.Year, this.FromDate.Month, this.FromDate.Day, 0, 0, 0, 0);
                    }
                    if (this.TillNowChecked)
                    {
                        // MaxValue's date at 23:59:59.999 lies within its final millisecond, so
                        // the constructor does not overflow and the range has no upper limit.
                        End = new DateTime(DateTime.MaxValue.Year, DateTime.MaxValue.Month, DateTime.MaxValue.Day, 23, 59, 59, 999);
                    }
                    else
                    {
                        End = new DateTime(this.ToDate.Year, this.ToDate.Month, this.ToDate.Day, 23, 59, 59, 999);
                    }
                    // Data is reset to an empty list before the call, so a failed or empty request
                    // does not leave the previous result in place, and the Count check below never
                    // sees null when response.Data is null.
                    this.Data = null;
                    this.Data = new List<CloseRoboReportItem>();
                    var response = await ApplicationManager._ArkFactory.AdminService.GetCloseRoboReportAsync(this.SelectedUser.Id, Start, End, this.WithDemoAccounts);
                    if (response != null)
                    {
                        if (response.Success)
                        {
                            if (response.Data != null)
                            {
                                // When IgnoreSamePrice is set, rows where the requested close
                                // price equals the accepted one are dropped; for example, a row
                                // requested and accepted at 1.2500 is removed, while one accepted
                                // at 1.2502 is kept. Each remaining row is copied field by field
                                // into a new CloseRoboReportItem and sorted with the newest
                                // request first.
                                this.Data = response.Data
                                    .Where(x => !this.IgnoreSamePrice || x.RequestedClosePrice != x.AcceptedClosePrice)
                                    .Select(x => new CloseRoboReportItem()
                                    {
                                        UserId = x.UserId,
                                        AcceptedClosedPositionId = x.AcceptedClosedPositionId,
                                        AcceptedClosePrice = x.AcceptedClosePrice,
                                        AcceptedCreatedDate = x.AcceptedCreatedDate,
                                        CloseAmount = x.CloseAmount,
                                        CloseComment = x.CloseComment,
                                        CloseCommission = x.CloseCommission,
                                        CloseProfit = x.CloseProfit,
                                        CloseRefCurrencyPrice = x.CloseRefCurrencyPrice,
                                        CurrencyId = x.CurrencyId,
                                        HandlingMarkup = x.HandlingMarkup,
                                        HandlingModeType = x.HandlingModeType,
                                        HandlingValue = x.HandlingValue,
                                        Id = x.Id,
                                        MarketOrderTypeId = x.MarketOrderTypeId,
                                        IpAddress = x.IpAddress,
                                        MethodType = x.MethodType,
                                        OpenPositionId = x.OpenPositionId,
                                        PolicyCommissionType = x.PolicyCommissionType,
                                        PolicyCommissionValue = x.PolicyCommissionValue,
                                        RequestedClosePrice = x.RequestedClosePrice,
                                        RequestedCreatedDate = x.RequestedCreatedDate,
                                        roboDealerParameterType = x.roboDealerParameterType
                                    })
                                    .OrderByDescending(x => x.RequestedCreatedDate)
                                    .ToList();
                            }
                            // The app navigates only when at least one row is left after
                            // filtering; otherwise it shows an alert and stays on this page.
                            if (this.Data.Count() > 0)
                            {
                                await Shell.Current.GoToAsync("CloseRoboHistoryResultPage");
                            }
                            else
                            {
                                DependencyService.Get<IMessage>().LongAlert("No data to display");
                            }
                        }
                        else
                        {
                            DependencyService.Get<IMessage>().LongAlert(response.Message);
                        }
                        // The response is disposed on both the success and the failure path once
                        // its data has been copied.
                        response.Dispose();
                        response = null;
                    }
                    else
                    {
                        DependencyService.Get<IMessage>().LongAlert("Unable To Get Close Robo Report, Please Try Again Later.");
                    }
                    // On the normal path the loading indicator is hidden here after any alert, and
                    // the catch block hides it when an exception occurs.
                    DependencyService.Get<IMessage>().HideLoading();
                }
                else
                {
                    DependencyService.Get<IMessage>().LongAlert("Select user please");
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<IMessage>().LongAlert("Unable To Get Close Robo Report, Please Try Again Later.");
                DependencyService.Get<IMessage>().HideLoading();
                ApplicationManager.HandleException(ex);
            }
        }

        #region search
        /// <summary>
        /// Only typing by the user triggers filtering. Text set in code, such as the suggestion
        /// text written in SuggestionChosen, does not clear SelectedUser or rebuild the list.
        /// </summary>
        internal void AutoSuggestBox_TextChanged(AutoSuggestBox sender, AutoSuggestBoxTextChangedEventArgs args)
        {
            try
            {
                if (args.Reason == AutoSuggestionBoxTextChangeReason.UserInput)
                {
                    // Suggestions and the earlier selection are cleared before matching, so any
                    // edit cancels a previously chosen user until a new suggestion is picked.
                    sender.ItemsSource = null;
                    this.SelectedUser = null;
                    if (string.IsNullOrEmpty(sender.Text.Trim()))
                    {
                        return;
                    }
                    // The account id is matched as a substring of the trimmed input, and names are
                    // matched without regard to case, skipping null names. For example, typing
                    // "12" matches account 4123 and a user name containing "12".
                    var GetAutoCompleteList = ApplicationManager.Users.Values.Where(user =>
                    (user.UserType == UsersTypes_Enum.Client || user.UserType == UsersTypes_Enum.Office)
                    && (user.AccountId.ToString().Contains(sender.Text.Trim())
                     || (user.UserName != null && user.UserName.ToLower().Contains(sender.Text.Trim().ToLower()))
                     || (user.FirstName != null && user.FirstName.ToLower().Contains(sender.Text.Trim().ToLower()))
                     || (user.LastName != null && user.LastName.ToLower().Contains(sender.Text.Trim().ToLower()))));
                    if (GetAutoCompleteList != null && GetAutoCompleteList.Count() > 0)
                    {
                        // Matches are shown sorted by NodeText, the same text written into the box
                        // when one is chosen; when nothing matches, ItemsSource stays null.
                        sender.ItemsSource = GetAutoCompleteList.OrderBy(x => x.NodeText).ToList();
                    }
                }
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }
        }

        internal void AutoSuggestBox_SuggestionChosen(AutoSuggestBox sender, AutoSuggestBoxSuggestionChosenEventArgs args)
        {
            try
            {
                if (args != null && args.SelectedItem != null)
                {
                    // The cast expects User items, which holds because ItemsSource is only ever
                    // filled from ApplicationManager.Users.
                    this.SelectedUser = ((User)args.SelectedItem);
                    // This assignment does not count as user input, so the text-changed handler
                    // leaves SelectedUser set.
                    sender.Text = this.SelectedUser.NodeText;
                }
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }
        }

        /// <summary>
        /// Submitting the query does nothing; a user is selected only through SuggestionChosen.
        /// </summary>
        internal void AutoSuggestBox_QuerySubmitted(global::dotMorten.Xamarin.Forms.AutoSuggestBox sender, global::dotMorten.Xamarin.Forms.AutoSuggestBoxQuerySubmittedEventArgs args)
        {
        }
        #endregion
    }
}
