/*
 * Builds and submits a single money transaction for one client user. On construction, the allowed
 * transaction types are read from the signed-in user's dealer generic policy, and the first one
 * becomes the default. The shell's money-transactions visibility is also set from whether any type
 * is allowed. The amount arrives as text and is parsed into a private decimal, while the user
 * comes only from picking an auto-suggest entry. Submitting clears CanExecuteCommands and sends
 * one form with the picked date plus the current time; on a clean result, ClearFields resets the
 * form and re-runs the type lookup.
 */
namespace Backoffice_Mobile.ViewsModels
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Backoffice_Mobile.BLL.Models;
    using Backoffice_Mobile.BLL.Results;
    using Backoffice_Mobile.Classes;
    using static Backoffice_Mobile.Classes.Enums;
    using Backoffice_Mobile.ToastMessage;
    using dotMorten.Xamarin.Forms;
    using Xamarin.Forms;


    public class MoneyTransactionsPageViewModel : BasePageViewModel
    {
        #region Fileds

        private string _UserName;
        private ObservableCollection<MoneyTransactionType> _TransactionTypes;
        private MoneyTransactionType _TransType;
        private string _TransAmountString;
        private string _TransComment;
        /// <summary>
        /// Holds the picked day; only its date part is sent, and the time of day is taken from the
        /// moment of submit.
        /// </summary>
        private DateTime _TransDate;

        #endregion




        #region Commands

        public ICommand SubmitCommand { get; private set; }

        #endregion



        #region Properties



        /// <summary>
        /// Set only from a picked suggestion, and cleared by typing or by ClearFields; submit
        /// refuses to run while it is null.
        /// </summary>
        public User SelectedUser { get; set; }


        public string UserName
        {
            get => _UserName;
            set
            {
                if (_UserName != value)
                    SetProperty(ref _UserName, value);
            }
        }

        #endregion



        #region Constructors


        public MoneyTransactionsPageViewModel()
        {
            Title = "Money Transactions";
            // Fills TransactionTypes and the default TransType before any submit can use them, and
            // sets the shell's MoneyTransactionsVisibility flag.
            FillMoneyTypesAccordingToGenericPolicy();
            SubmitCommand = new Command(HandleSubmitCommand, CanExecute);

            TransDate = ApplicationManager.AppNow();

        }


        #endregion


        #region Helpers

        internal void FillMoneyTypesAccordingToGenericPolicy()
        {
            try
            {
                // TransType is cleared first so that a type from an earlier list does not stay
                // selected when the new list is empty.
                TransType = null;
                TransactionTypes = GetTypes();
                if (TransactionTypes.Count > 0)
                    TransType = TransactionTypes.First();

                // Shell visibility follows the policy: it is false when no type is allowed,
                // including when there is no signed-in user.
                ApplicationManager.viewModelLocator.AppShellViewModel.MoneyTransactionsVisibility = TransactionTypes.Count > 0;
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }
        }

        /// <summary>
        /// Types are added in a fixed order: credit in, credit out, deposit, withdrawal,
        /// adjustment. Each is added only when its policy flag is set, with its text taken from
        /// GetMoneyDescription. A missing appUser or a caught exception yields an empty collection.
        /// </summary>
        private ObservableCollection<MoneyTransactionType> GetTypes()
        {

            try
            {
                var moneyTransactionTypes = new ObservableCollection<MoneyTransactionType>();

                if (ApplicationManager.appUser == null)
                    return moneyTransactionTypes;

                if (ApplicationManager.appUser.DealerGenericPolicy.CanCreditIn)
                    moneyTransactionTypes.Add(new MoneyTransactionType(MoneyTransaction_Enum.Credit_In, ApplicationManager.GetMoneyDescription(MoneyTransaction_Enum.Credit_In)));

                if (ApplicationManager.appUser.DealerGenericPolicy.CanCreditOut)
                    moneyTransactionTypes.Add(new MoneyTransactionType(MoneyTransaction_Enum.Credit_Out, ApplicationManager.GetMoneyDescription(MoneyTransaction_Enum.Credit_Out)));

                if (ApplicationManager.appUser.DealerGenericPolicy.CanDeposit)
                    moneyTransactionTypes.Add(new MoneyTransactionType(MoneyTransaction_Enum.Deposit, ApplicationManager.GetMoneyDescription(MoneyTransaction_Enum.Deposit)));

                if (ApplicationManager.appUser.DealerGenericPolicy.CanWithdraw)
                    moneyTransactionTypes.Add(new MoneyTransactionType(MoneyTransaction_Enum.Withdrawal, ApplicationManager.GetMoneyDescription(MoneyTransaction_Enum.Withdrawal)));

                if (ApplicationManager.appUser.DealerGenericPolicy.CanAdjustment)
                    moneyTransactionTypes.Add(new MoneyTransactionType(MoneyTransaction_Enum.Adjustment, ApplicationManager.GetMoneyDescription(MoneyTransaction_Enum.Adjustment)));

                return moneyTransactionTypes;
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }

            return new ObservableCollection<MoneyTransactionType>();
        }

        private bool CanExecute(object arg)
        {
            return CanExecuteCommands;
        }

        #endregion

        #region Submit


        /// <summary>
        /// CanExecuteCommands is false while the request runs. SubmitActionAsync handles its own
        /// exceptions, so the flag is set back to true afterwards.
        /// </summary>
        private async void HandleSubmitCommand(object obj)
        {
            CanExecuteCommands = false;
            await SubmitActionAsync();
            CanExecuteCommands = true;
        }

        /// <summary>
        /// Submit needs a type, an amount above zero and a picked user; a negative or unparseable
        /// amount fails the middle test.
        /// </summary>
        private bool IsSubmitEnable => TransType != null && TransAmount > 0 && SelectedUser != null;

        public ObservableCollection<MoneyTransactionType> TransactionTypes
        {
            get => _TransactionTypes;
            set
            {
                if (_TransactionTypes != value)
                    SetProperty(ref _TransactionTypes, value);
            }
        }


        public MoneyTransactionType TransType
        {
            get => _TransType;
            set
            {
                if (_TransType != value)
                    SetProperty(ref _TransType, value);
            }
        }

        public string TransAmountString
        {
            get => _TransAmountString;
            set
            {
                if (_TransAmountString != value)
                {
                    SetProperty(ref _TransAmountString, value);

                    // decimal.TryParse uses the current culture, and text that does not parse sets
                    // the amount to 0. For example, "12.50" gives 12.50, while "abc" or "" gives
                    // 0.
                    if (decimal.TryParse(value, out decimal trasnAmount))
                        TransAmount = trasnAmount;
                    else
                        TransAmount = 0;
                }
            }
        }



        /// <summary>
        /// Not exposed for binding; it changes only through TransAmountString or ClearFields.
        /// </summary>
        private decimal TransAmount { get; set; }

        public string TransComment
        {
            get => _TransComment;
            set
            {
                if (_TransComment != value)
                    SetProperty(ref _TransComment, value);
            }
        }


        public DateTime TransDate
        {
            get => _TransDate;
            set
            {
                if (_TransDate != value)
                    SetProperty(ref _TransDate, value);
            }
        }



        private async Task SubmitActionAsync()
        {

            try
            {
                if (IsSubmitEnable)
                {
                    DependencyService.Get<IMessage>().ShowLoading();

                    // The model takes a list of forms, but this submit puts exactly one form in
                    // it.
                    var newMoneyTransactionModel = new NewMoneyTransactionModel
                    {
                        NewMoneyTransactionForms = new BLL.Util.DisposableList<NewMoneyTransactionModel.NewMoneyTransactionForm>
                        {
                            new NewMoneyTransactionModel.NewMoneyTransactionForm
                            {
                                UserId = SelectedUser.Id,
                                TrxType = TransType.Type,
                                TrxComment = TransComment,
                                TrxAmount = TransAmount,
                                TrxDate = ApplicationManager.FormatSystemDateTime(new DateTime(TransDate.Year, TransDate.Month, TransDate.Day, ApplicationManager.AppNow().Hour, ApplicationManager.AppNow().Minute, ApplicationManager.AppNow().Second, ApplicationManager.AppNow().Millisecond), Classes.Enums.DateTimeFormat_Enum.DateTime, Classes.Enums.Format_Enum.ToServer),
                            }
                        }
                    };

                    var response = await ApplicationManager._ArkFactory.AdminService.NewMoneyTransactionAsync(newMoneyTransactionModel);

                    if (response != null)
                    {
                        if (response.Success)
                        {
                            string messages = "";

                            if (response.Data != null)
                            {
                                // Each non-blank per-item message is appended as a space, the
                                // message and a period. Two results with "Insufficient balance"
                                // and an empty message give " Insufficient balance.", which is
                                // shown as an alert and leaves the form filled.
                                foreach (NewMoneyTransactionResult item in response.Data)
                                {
                                    if (!string.IsNullOrWhiteSpace(item.Message))
                                        messages += $" {item.Message}.";
                                }
                            }

                            // Blank messages are skipped above, so any text left here is an
                            // error from the server.
                            if (messages.Trim() == "")
                            {
                                // Fields are cleared only when no item reported a message, so a
                                // rejected entry can be corrected and sent again.
                                ClearFields();

                                ApplicationManager.TrackEvent("Success Money Transaction");


                                DependencyService.Get<IMessage>().LongAlert($"Transaction processed successfully");
                            }
                            else
                                DependencyService.Get<IMessage>().LongAlert($"{messages}");
                        }
                        else
                            DependencyService.Get<IMessage>().LongAlert(response.Message);
                    }
                    else
                        DependencyService.Get<IMessage>().LongAlert($"Unable To Make New Money Transaction, Please Try Again Later.");

                    // The request model is disposed once the response has been handled; an
                    // exception skips this step and goes to the catch block.
                    newMoneyTransactionModel.Dispose();

                    // The loading indicator is hidden here on every handled outcome, and the catch
                    // block hides it when a call throws.
                    DependencyService.Get<IMessage>().HideLoading();

                }
                else
                    DependencyService.Get<IMessage>().LongAlert($"User, Type and amount fields are required !");
            }
            catch (Exception ex)
            {
                DependencyService.Get<IMessage>().LongAlert($"Unable To Make New Money Transaction, Please Try Again Later.");

                DependencyService.Get<IMessage>().HideLoading();
                ApplicationManager.HandleException(ex);
            }
        }



        private void ClearFields()
        {

            try
            {

                SelectedUser = null;
                UserName = "";
                // Re-reading the types restores the default TransType and re-applies the shell
                // visibility from the current policy.
                FillMoneyTypesAccordingToGenericPolicy();
                TransAmountString = "";
                // The amount is also zeroed directly, because the text setter recalculates it only
                // when the text actually changes.
                TransAmount = 0;
                TransComment = "";
                TransDate = ApplicationManager.AppNow();

            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }
        }
        #endregion


        #region Helpers

        internal void AutoSuggestBox_TextChanged(AutoSuggestBox sender, AutoSuggestBoxTextChangedEventArgs args)
        {
            try
            {
                // Only typing rebuilds suggestions and clears SelectedUser, so a user must be
                // picked again after any edit to the text.
                if (args.Reason == AutoSuggestionBoxTextChangeReason.UserInput)
                {
                    sender.ItemsSource = null;
                    SelectedUser = null;

                    if (string.IsNullOrEmpty(sender.Text.Trim()))
                        return;
                    else
                    {
                        var filteredUsers = ApplicationManager.Users.Values.Where(user =>
                        {
                            // Unlike the history page, only Client users are offered here.
                            // Matching uses the same substring test: on the account number, and
                            // case-insensitively on the user, first and last names.
                            if (user.UserType == Classes.Enums.UsersTypes_Enum.Client)
                            {
                                return (user.AccountId.ToString().Contains(sender.Text.Trim())) ||
                                (user.UserName != null && user.UserName.ToLower().Contains(sender.Text.Trim().ToLower())) ||
                                (user.FirstName != null && user.FirstName.ToLower().Contains(sender.Text.Trim().ToLower())) ||
                                (user.LastName != null && user.LastName.ToLower().Contains(sender.Text.Trim().ToLower()));
                            }

                            return false;
                        });

                        if (filteredUsers != null && filteredUsers.Count() > 0)
                        {
                            // When nothing matches, ItemsSource stays null; matches are sorted by
                            // NodeText.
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
                    SelectedUser = (User)args.SelectedItem;
                    // UserName receives the chosen user's NodeText, and ClearFields blanks it
                    // after a successful submit.
                    UserName = SelectedUser.NodeText;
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
