/*
 * Collects the parameters for a money transactions report and fetches it for one chosen client or
 * office user. The auto-suggest handlers narrow ApplicationManager.Users as the user types, and
 * they set SelectedUser only when a suggestion is picked. The three tap commands flip the
 * demo-account, from-beginning and till-now flags, and the last two turn their date pickers off
 * through FromDateEnabled and ToDateEnabled. Submitting clears CanExecuteCommands, widens the
 * dates to whole days and calls the admin service. It then stores the mapped rows in Data, newest
 * first, and navigates to the result page when there is at least one row.
 */
namespace Backoffice_Mobile.ViewsModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Backoffice_Mobile.BLL.Generices;
    using Backoffice_Mobile.BLL.Results;
    using Backoffice_Mobile.Classes;
    using Backoffice_Mobile.Items;
    using Backoffice_Mobile.ToastMessage;
    using dotMorten.Xamarin.Forms;
    using Xamarin.Forms;


    public class MoneyTransactionsHistoryPageViewModel : BasePageViewModel
    {
        #region Fileds

        private bool _WithDemoAccounts;
        private bool _FromBeginningChecked;
        private bool _TillNowChecked;
        private List<MoneyTransactionReportItem> _Data;
        /// <summary>
        /// Both dates start at the application's current time when the view model is built, and
        /// submit uses only their date part.
        /// </summary>
        private DateTime _FromDate = ApplicationManager.AppNow();
        private DateTime _ToDate = ApplicationManager.AppNow();

        #endregion


        #region Commands

        public ICommand SubmitCommand { get; private set; }
        public ICommand WithDemoAccountsTapGestureRecognizerCommand { get; private set; }
        public ICommand FromBeginningTapGestureRecognizerCommand { get; private set; }
        public ICommand TillNowCheckedTapGestureRecognizerCommand { get; private set; }

        #endregion



        public MoneyTransactionsHistoryPageViewModel()
        {
            // All four commands share one CanExecute predicate, so they all follow the
            // CanExecuteCommands flag that the submit handler turns off while a request runs.
            SubmitCommand = new Command(HandleSubmitCommand, CanExecute);

            WithDemoAccountsTapGestureRecognizerCommand = new Command(HandleWithDemoAccountsTapGestureRecognizerCommand, CanExecute);
            FromBeginningTapGestureRecognizerCommand = new Command(HandleFromBeginningTapGestureRecognizerCommand, CanExecute);
            TillNowCheckedTapGestureRecognizerCommand = new Command(HandleTillNowCheckedTapGestureRecognizerCommand, CanExecute);
        }


        #region Commands Actions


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



        #endregion


        #region Properties


        public User SelectedUser { get; set; }
        /// <summary>
        /// Submit needs a user picked from the suggestions, because any typed change clears
        /// SelectedUser in AutoSuggestBox_TextChanged.
        /// </summary>
        private bool IsSubmitEnable => SelectedUser != null;


        #endregion



        #region Fileds

        public bool WithDemoAccounts
        {
            get => _WithDemoAccounts;
            set
            {
                // The equality guard skips SetProperty, and its change notification, when the
                // value is unchanged; the other setters here follow the same pattern.
                if (_WithDemoAccounts != value)
                    SetProperty(ref _WithDemoAccounts, value);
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

                    // FromDateEnabled is computed and has no field of its own, so its change must
                    // be raised here whenever the flag it negates flips; TillNowChecked does the
                    // same for ToDateEnabled.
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
                    SetProperty(ref _FromDate, value);
            }
        }

        public DateTime ToDate
        {
            get => _ToDate;
            set
            {
                if (_ToDate != value)
                    SetProperty(ref _ToDate, value);
            }
        }


        public bool FromDateEnabled => !FromBeginningChecked;
        public bool ToDateEnabled => !TillNowChecked;

        #endregion


        private bool CanExecute(object arg)
        {

            return CanExecuteCommands;
        }





        #region Submit


        /// <summary>
        /// This handler is async void because it is a command callback. SubmitActionAsync catches
        /// its own exceptions, so CanExecuteCommands is set back to true after both success and
        /// handled failures.
        /// </summary>
        private async void HandleSubmitCommand(object obj)
        {
            CanExecuteCommands = false;
            await SubmitActionAsync();
            CanExecuteCommands = true;
        }


        /// <summary>
        /// Holds the report rows from the latest submit, sorted newest first; each submit replaces
        /// it with an empty list before calling the service.
        /// </summary>
        public List<MoneyTransactionReportItem> Data
        {
            get => _Data;
            set
            {
                if (_Data != value)
                    SetProperty(ref _Data, value);
            }
        }

        private async Task SubmitActionAsync()
        {

            try
            {
                if (IsSubmitEnable)
                {
                    DependencyService.Get<IMessage>().ShowLoading();

                    ApplicationManager.TrackEvent("Money Transactions Report");

                    // From-beginning uses DateTime.MinValue's date at midnight. Otherwise the
                    // picked FromDate is cut to midnight, so a FromDate at 15:40 becomes
                    // 00:00:00.000 of the same day.
                    var from = FromBeginningChecked ? new DateTime(DateTime.MinValue.Year, DateTime.MinValue.Month, DateTime.MinValue.Day, 0, 0, 0, 0) : new DateTime(FromDate.Year, FromDate.Month, FromDate.Day, 0, 0, 0, 0);
                    // Till-now uses DateTime.MaxValue's date at 23:59:59.999. Otherwise ToDate is
                    // pushed to the last millisecond of its own day, so picking the same day for
                    // both ends covers that whole day.
                    var to = TillNowChecked ? new DateTime(DateTime.MaxValue.Year, DateTime.MaxValue.Month, DateTime.MaxValue.Day, 23, 59, 59, 999) : new DateTime(ToDate.Year, ToDate.Month, ToDate.Day, 23, 59, 59, 999);

                    // Data is emptied before the call so that rows from an earlier submit are not
                    // kept. It also means the Count check below sees zero, not null, when the
                    // response carries no rows.
                    Data = null;
                    Data = new List<MoneyTransactionReportItem>();


                    var response = await ApplicationManager._ArkFactory.AdminService.GetMoneyTransactionsReportAsync(SelectedUser.Id, from, to, WithDemoAccounts);

                    if (response != null)
                    {
                        if (response.Success)
                        {

                            if (response.Data != null)
                            {
                                // Each server row becomes a report item, with Id mapped to TrxId
                                // and Amount mapped to OriginalAmount, and the list is ordered by
                                // transaction time, newest first.
                                Data = response.Data.Select(x => new MoneyTransactionReportItem
                                {
                                    UserId = x.UserId,
                                    TrxId = x.Id,
                                    TransactionTypeId = x.TransactionTypeId,
                                    Comment = x.Comment,
                                    OriginalAmount = x.Amount,
                                    DateTime = x.TransactionTime,
                                }).OrderByDescending(x => x.DateTime).ToList();

                            }

                            // Navigation happens only when there is at least one row; a successful
                            // response with none, including a null response.Data, ends in the
                            // no-data alert.
                            if (Data.Count() > 0)
                            {
                                //Navigate
                                await Xamarin.Forms.Shell.Current.GoToAsync("MoneyTransactionsHistoryResultPage");
                            }
                            else
                                DependencyService.Get<IMessage>().LongAlert($"No data to display");


                        }
                        else
                            DependencyService.Get<IMessage>().LongAlert(response.Message);


                        response.Dispose();
                        response = null;
                    }
                    else
                        DependencyService.Get<IMessage>().LongAlert($"Unable To Get Money Transactions Report, Please Try Again Later.");

                    // The loading indicator is hidden only after navigation has completed. The
                    // catch block hides it too, so an exception after ShowLoading does not leave
                    // it on screen.
                    DependencyService.Get<IMessage>().HideLoading();
                }
                else
                    DependencyService.Get<IMessage>().LongAlert($"Select user please");
            }
            catch (Exception ex)
            {
                DependencyService.Get<IMessage>().LongAlert($"Unable To Get Money Transactions Report, Please Try Again Later.");

                DependencyService.Get<IMessage>().HideLoading();
                ApplicationManager.HandleException(ex);
            }
        }

        #endregion



        #region Helpers

        internal void AutoSuggestBox_TextChanged(AutoSuggestBox sender, AutoSuggestBoxTextChangedEventArgs args)
        {
            try
            {
                // Only user typing rebuilds the suggestions. The programmatic Text write in
                // AutoSuggestBox_SuggestionChosen reports a different reason, so it keeps the
                // chosen SelectedUser.
                if (args.Reason == AutoSuggestionBoxTextChangeReason.UserInput)
                {
                    // Every keystroke drops the old suggestions and the selected user, so a user
                    // must be picked again after the text is edited.
                    sender.ItemsSource = null;
                    SelectedUser = null;

                    if (string.IsNullOrEmpty(sender.Text.Trim()))
                        return;
                    else
                    {
                        // Only Client and Office users are candidates. The trimmed text is matched
                        // as a plain substring of the account number, and case-insensitively
                        // against the user, first and last names; for the input " 12 ", both
                        // account 3125 and user name "Mark12" match.
                        var filteredUsers = ApplicationManager.Users.Values.Where(user =>
                        {
                            if (user.UserType == Classes.Enums.UsersTypes_Enum.Client ||
                                 user.UserType == Classes.Enums.UsersTypes_Enum.Office)
                            {
                                return (user.AccountId.ToString().Contains(sender.Text.Trim())) ||
                                (user.UserName != null && user.UserName.ToLower().Contains(sender.Text.Trim().ToLower())) ||
                                (user.FirstName != null && user.FirstName.ToLower().Contains(sender.Text.Trim().ToLower())) ||
                                (user.LastName != null && user.LastName.ToLower().Contains(sender.Text.Trim().ToLower()));
                            }

                            return false;
                        });

                        // When nothing matches, ItemsSource stays null and no list is shown;
                        // matches are shown sorted by NodeText.
                        if (filteredUsers != null && filteredUsers.Count() > 0)
                        {
                            sender.ItemsSource = filteredUsers.OrderBy(x => x.NodeText).ToList();
                        }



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
                    // Picking a suggestion is the only place SelectedUser is set to a user, and
                    // the box text is replaced with that user's NodeText.
                    SelectedUser = (User)args.SelectedItem;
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
                _ = args.ChosenSuggestion;
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }
        }
        #endregion

    }
}
