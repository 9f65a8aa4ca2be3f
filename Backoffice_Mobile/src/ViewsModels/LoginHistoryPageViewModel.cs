/*
 * Backs a login-history report screen, where the user picks a Client or Office user from an
 * auto-suggest box, sets a date range, an optional IP filter and a demo-accounts flag, and then
 * submits. The suggestion handlers fill SelectedUser, and the submit path reads it, so a user must
 * be chosen from the suggestions before submitting. Submitting turns the checkbox and date values
 * into a whole-day range, calls the admin service's login history report, and stores the rows in
 * Data. It then navigates to the result page or shows an alert. The bindable properties raise
 * change notifications, and the two "checked" flags also notify the matching date-enabled flags.
 */
using Backoffice_Mobile.BLL.Results;
using Backoffice_Mobile.Classes;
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
    public class LoginHistoryPageViewModel : BasePageViewModel
    {
        private bool _WithDemoAccounts;
        /// <summary>
        /// Both dates start at the application's current time; only their date parts are used when
        /// the report range is built.
        /// </summary>
        private DateTime _FromDate = ApplicationManager.AppNow();
        private bool _FromBeginningChecked;
        private DateTime _ToDate = ApplicationManager.AppNow();
        private bool _TillNowChecked;
        private string _IP;


        public ICommand SubmitCommand { get; private set; }
        public ICommand WithDemoAccountsTapGestureRecognizerCommand { get; private set; }
        public ICommand FromBeginningTapGestureRecognizerCommand { get; private set; }
        public ICommand TillNowCheckedTapGestureRecognizerCommand { get; private set; }

        /// <summary>
        /// All four commands share one CanExecute predicate, so they are gated together by
        /// CanExecuteCommands, which HandleSubmitCommand turns off for the duration of a submit.
        /// </summary>
        public LoginHistoryPageViewModel()
        {
            SubmitCommand = new Command(HandleSubmitCommand, CanExecute);
            WithDemoAccountsTapGestureRecognizerCommand = new Command(HandleWithDemoAccountsTapGestureRecognizerCommand, CanExecute);
            FromBeginningTapGestureRecognizerCommand = new Command(HandleFromBeginningTapGestureRecognizerCommand, CanExecute);
            TillNowCheckedTapGestureRecognizerCommand = new Command(HandleTillNowCheckedTapGestureRecognizerCommand, CanExecute);
        }


        /// <summary>
        /// Each tap flips the flag. The property setter then raises the change notification, so
        /// bound controls follow the toggled value.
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
        public User SelectedUser { get; set; }
        /// <summary>
        /// Submitting is allowed only after a suggestion has been chosen. Typing in the box clears
        /// SelectedUser again, so edited text without a new choice blocks the submit.
        /// </summary>
        private bool IsSubmitEnable
        {
            get
            {
                if (SelectedUser == null)
                {
                    return false;
                }
                return true;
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
        /// <summary>
        /// Besides its own notification, this also raises FromDateEnabled, because that value is
        /// derived from this flag and would otherwise not refresh in the UI.
        /// </summary>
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
                    OnPropertyChanged(nameof(FromDateEnabled));
                }
            }
        }
        /// <summary>
        /// Like FromBeginningChecked, this also notifies ToDateEnabled, which is computed from this
        /// flag.
        /// </summary>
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
                    OnPropertyChanged(nameof(ToDateEnabled));
                }
            }
        }
        public string IP
        {
            get
            {
                return _IP;
            }

            set
            {
                if (_IP != value)
                {
                    SetProperty(ref _IP, value);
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
        /// <summary>
        /// This is the inverse of FromBeginningChecked: when "from beginning" is ticked, the
        /// from-date picker is disabled, because SubmitActionAsync ignores FromDate in that case.
        /// </summary>
        public bool FromDateEnabled
        {
            get
            {
                if (FromBeginningChecked)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }
        /// <summary>
        /// This is the inverse of TillNowChecked, which likewise makes SubmitActionAsync ignore
        /// ToDate.
        /// </summary>
        public bool ToDateEnabled
        {
            get
            {
                if (TillNowChecked)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }
        private bool CanExecute(object arg)
        {
            return CanExecuteCommands;
        }
        /// <summary>
        /// Commands are disabled before the await and re-enabled after it, which blocks a second
        /// submit while a request is in flight. SubmitActionAsync catches its own exceptions, so
        /// the re-enable line is reached on a failed request too.
        /// </summary>
        private async void HandleSubmitCommand(object obj)
        {
            CanExecuteCommands = false;
            await SubmitActionAsync();
            CanExecuteCommands = true;
        }
        private List<LoginHistoryReportItem> _Data;
        public List<LoginHistoryReportItem> Data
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
        /// <summary>
        /// It does nothing but alert when no user is selected. Otherwise it shows the loading
        /// indicator, queries the report, and hides the indicator on both the normal path and the
        /// exception path.
        /// </summary>
        private async Task SubmitActionAsync()
        {
            try
            {
                if (IsSubmitEnable)
                {
                    DependencyService.Get<IMessage>().ShowLoading();
                    ApplicationManager.TrackEvent("Login History Report");

                    DateTime dateFrom;
                    // When "from beginning" is ticked, the start becomes midnight on the first day
                    // of year 1, the earliest DateTime. Otherwise FromDate's time of day is
                    // dropped, so a FromDate at 14:30 starts the range at 00:00:00.000 of that
                    // day.
                    if (FromBeginningChecked)
                    {
                        dateFrom = new DateTime(DateTime.MinValue.Year, DateTime.MinValue.Month, DateTime.MinValue.Day, 0, 0, 0, 0);
                    }
                    else
                    {
                        dateFrom = new DateTime(FromDate.Year, FromDate.Month, FromDate.Day, 0, 0, 0, 0);
                    }

                    DateTime dateTo;
                    // When "till now" is ticked, the end becomes 23:59:59.999 on the last day of
                    // year 9999, the latest DateTime. Otherwise ToDate is pushed to the last
                    // millisecond of its day, so a ToDate at 10:15 ends the range at 23:59:59.999
                    // of the same day and includes every login on that day.
                    if (TillNowChecked)
                    {
                        dateTo = new DateTime(DateTime.MaxValue.Year, DateTime.MaxValue.Month, DateTime.MaxValue.Day, 23, 59, 59, 999);
                    }
                    else
                    {
                        dateTo = new DateTime(ToDate.Year, ToDate.Month, ToDate.Day, 23, 59, 59, 999);
                    }

                    // Data is cleared and then set to an empty list, so it is never null at the
                    // Count check below, even when a successful response carries no Data.
                    Data = null;
                    Data = new List<LoginHistoryReportItem>();

                    // The service receives the selected user's Id, the computed range, the IP text
                    // as it stands (possibly null or empty), and the demo-accounts flag.
                    var response = await ApplicationManager._ArkFactory.AdminService.GetLoginHistoryReportAsync(SelectedUser.Id, dateFrom, dateTo, IP, WithDemoAccounts);
                    if (response != null)
                    {
                        if (response.Success == true)
                        {
                            if (response.Data != null)
                            {
                                // The response rows are copied into report items and ordered by
                                // LoginTime descending, so the most recent login comes first.
                                Data = response.Data.Select(x => new LoginHistoryReportItem()
                                {
                                    UserID = x.UserID,
                                    DeviceType = x.DeviceType,
                                    LoginTime = x.LoginTime,
                                    LogoutTime = x.LogoutTime,
                                    userIP = x.userIP
                                }).OrderByDescending(x => x.LoginTime).ToList();
                            }

                            // Navigation happens only when at least one row came back. An empty or
                            // missing result just shows an alert and keeps the user on this page.
                            if (Data.Count() > 0)
                            {
                                await Shell.Current.GoToAsync("LoginHistoryResultPage");
                            }
                            else
                            {
                                DependencyService.Get<IMessage>().LongAlert("No data to display");
                            }

                        }
                        else
                        {
                            // On a failed response the service's own message is shown to the user.
                            DependencyService.Get<IMessage>().LongAlert(response.Message);
                        }
                        // The response is disposed once its data has been copied into Data, on
                        // both the success and the failure branch.
                        response.Dispose();
                        response = null;
                    }
                    else
                    {
                        DependencyService.Get<IMessage>().LongAlert("Unable To Get Login History Report, Please Try Again Later.");
                    }

                    DependencyService.Get<IMessage>().HideLoading();
                }
                else
                {
                    DependencyService.Get<IMessage>().LongAlert("Select user please");
                }
            }
            catch (Exception ex)
            {
                // Any exception shows the generic failure alert and hides the loading indicator,
                // which the normal path would otherwise have hidden. It then passes the exception
                // to the shared handler.
                DependencyService.Get<IMessage>().LongAlert("Unable To Get Login History Report, Please Try Again Later.");
                DependencyService.Get<IMessage>().HideLoading();
                ApplicationManager.HandleException(ex);
            }
        }
        /// <summary>
        /// Only text the user typed is handled here, so changes the box reports with another reason
        /// leave the suggestions and the selection alone.
        /// </summary>
        internal void AutoSuggestBox_TextChanged(AutoSuggestBox sender, AutoSuggestBoxTextChangedEventArgs args)
        {
            try
            {
                if (args.Reason == AutoSuggestionBoxTextChangeReason.UserInput)
                {
                    // Each keystroke drops the old suggestion list and the selected user, so a
                    // previous choice cannot survive edited text.
                    sender.ItemsSource = null;
                    SelectedUser = null;

                    // Input that is empty or all whitespace leaves no suggestions and no
                    // selection.
                    if (string.IsNullOrEmpty(sender.Text.Trim()))
                    {
                        return;
                    }
                    // Only Client and Office users can match. The trimmed text is matched as a
                    // substring of the account id as written, and case-insensitively against the
                    // user name, first name or last name; null names are skipped. For example,
                    // typing " jo " tests "jo" and matches a first name of "John".
                    var query = ApplicationManager.Users.Values.Where(user =>
                    {
                        if (user.UserType == Classes.Enums.UsersTypes_Enum.Client || user.UserType == Classes.Enums.UsersTypes_Enum.Office)
                        {
                            if (user.AccountId.ToString().Contains(sender.Text.Trim()))
                            {
                                return true;
                            }
                            if (user.UserName != null && user.UserName.ToLower().Contains(sender.Text.Trim().ToLower()))
                            {
                                return true;
                            }
                            if (user.FirstName != null && user.FirstName.ToLower().Contains(sender.Text.Trim().ToLower()))
                            {
                                return true;
                            }
                            if (user.LastName != null && user.LastName.ToLower().Contains(sender.Text.Trim().ToLower()))
                            {
                                return true;
                            }

                            return false;
                        }

                        return false;
                    });
                    if (query != null && query.Count() > 0)
                    {
                        // Matches are sorted by NodeText, the same text that is written into the
                        // box when a suggestion is chosen.
                        sender.ItemsSource = query.OrderBy(x => x.NodeText).ToList();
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
                if (args != null)
                {
                    if (args.SelectedItem != null)
                    {
                        // The chosen item is cast to User, so the box's ItemsSource must hold User
                        // objects, as AutoSuggestBox_TextChanged sets it. The box then shows that
                        // user's NodeText.
                        SelectedUser = (User)args.SelectedItem;
                        sender.Text = SelectedUser.NodeText;
                    }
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
                _ = args.ChosenSuggestion;
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }
        }
    }
}
