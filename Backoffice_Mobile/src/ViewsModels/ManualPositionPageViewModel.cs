/*
 * A form for opening a manual Buy or Sell position for a client user on a script. The user and
 * script are picked through two auto-suggest boxes, drawn from ApplicationManager's in-memory
 * Users and Scripts collections. Choosing a script or switching the position type refills the
 * price from the script's Ask or Bid quote through SetScriptPriceAmount. The amount, price and
 * commission text fields are parsed into private decimal properties, and only those decimals are
 * validated and sent. Submitting builds a single-row NewManualPositionModel, posts it to the
 * trading service, shows the outcome as a toast, and clears the form only when the server returns
 * no row messages.
 */
using Backoffice_Mobile.BLL.Generices;
using Backoffice_Mobile.BLL.Models;
using Backoffice_Mobile.BLL.Results;
using Backoffice_Mobile.BLL.Util;
using Backoffice_Mobile.Classes;
using static Backoffice_Mobile.Classes.Enums;
using Backoffice_Mobile.ToastMessage;
using dotMorten.Xamarin.Forms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Backoffice_Mobile.ViewsModels
{
    /// <summary>
    /// Lets Shell navigation fill MWScriptId from a query parameter of the same name, so the page
    /// can open with a script already chosen.
    /// </summary>
    [QueryProperty(nameof(MWScriptId), nameof(MWScriptId))]
    public class ManualPositionPageViewModel : BasePageViewModel
    {
        /// <summary>
        /// Runs in a fixed order: the command exists before any property setter runs, and the
        /// default type is assigned last.
        /// </summary>
        public ManualPositionPageViewModel()
        {
            Title = "Manual Open Position";

            PositionTypes = new BindingList<ManualPositionType>()
            {
                new ManualPositionType(NewPosition_Enum.Buy,"Buy") ,
                new ManualPositionType(NewPosition_Enum.Sell,"Sell")
            };

            SubmitCommand = new Command(HandleSubmitCommand, CanExecute);
            // Setting the type runs SetScriptPriceAmount; no script is selected yet, so only the
            // amount default applies: TransAmount is zero, so AmountString becomes 0.1 and the
            // form opens with that amount.
            PositionType = PositionTypes[0];
            TransDate = ApplicationManager.AppNow();
        }

        /// <summary>
        /// Runs as async void because it is a Command callback, so SubmitActionAsync catches its
        /// own exceptions and the flag is always restored.
        /// </summary>
        private async void HandleSubmitCommand(object obj)
        {
            // CanExecute reads this flag, so the command reports itself disabled while a
            // submission is in flight.
            this.CanExecuteCommands = false;
            await this.SubmitActionAsync(); 
            this.CanExecuteCommands = true;
        }

        /// <summary>
        /// Set only by picking a user suggestion; typing in the user box resets it to null, so the
        /// UserName text alone never identifies the client.
        /// </summary>
        public User SelectedUser { get; set; }
        
        private Script _SelectedScript;
        public Script SelectedScript
        {
            get => _SelectedScript;
            set
            {
                if (_SelectedScript != value)
                {
                    SetProperty(ref _SelectedScript, value);
                    // Each new script, including null, reruns the price and amount defaults.
                    SetScriptPriceAmount();
                }
            }
        }

        /// <summary>
        /// Parsed backing values for the three numeric text fields; IsSubmitEnable and the
        /// submitted model read these, never the strings.
        /// </summary>
        private decimal TransAmount { get; set; }
        private decimal TransPrice { get; set; }
        private decimal TransCommission { get; set; }

        public ICommand SubmitCommand { get; private set; }
        private BindingList<ManualPositionType> _PositionTypes;
        public BindingList<ManualPositionType> PositionTypes
        {
            get => _PositionTypes;
            set
            {
                if (_PositionTypes != value)
                {
                    SetProperty(ref _PositionTypes, value);
                }
            }
        }
        private ManualPositionType _PositionType;
        public ManualPositionType PositionType
        {
            get => _PositionType;
            set
            {
                if (_PositionType != value)
                {
                    SetProperty(ref _PositionType, value);
                    // Switching between Buy and Sell re-quotes the price from Ask or Bid,
                    // overwriting any price the user typed.
                    SetScriptPriceAmount();
                }
            }
        }

        private string _AmountString;
        public string AmountString
        {
            get => _AmountString;
            set
            {
                if (_AmountString != value)
                {
                    SetProperty(ref _AmountString, value);
                    // TryParse uses the current culture, and any unparsable or empty text counts
                    // as zero. For example, "abc" yields 0, which then fails the amount check in
                    // IsSubmitEnable.
                    if (decimal.TryParse(value, out decimal amount))
                    {
                        this.TransAmount = amount;
                    }
                    else
                    {
                        this.TransAmount = decimal.Zero;
                    }
                }
            }
        }

        private string _PriceString;
        public string PriceString
        {
            get => _PriceString;
            set
            {
                if (_PriceString != value)
                {
                    SetProperty(ref _PriceString, value);
                    // Same parse-or-zero rule as the amount; a zero price also blocks submission.
                    if (decimal.TryParse(value, out decimal price))
                    {
                        this.TransPrice = price;
                    }
                    else
                    {
                        this.TransPrice = decimal.Zero;
                    }
                }
            }
        }

        private string _CommissionString;
        public string CommissionString
        {
            get => _CommissionString;
            set
            {
                if (_CommissionString != value)
                {
                    SetProperty(ref _CommissionString, value);
                    // Commission also falls back to zero, but zero is accepted on submit because
                    // IsSubmitEnable does not check it.
                    if (decimal.TryParse(value, out decimal commission))
                    {
                        this.TransCommission = commission;
                    }
                    else
                    {
                        this.TransCommission = decimal.Zero;
                    }
                }
            }
        }

        private string _TransComment;
        public string TransComment
        {
            get => _TransComment;
            set
            {
                if (_TransComment != value)
                {
                    SetProperty(ref _TransComment, value);
                }
            }
        }
        /// <summary>
        /// Shows the selected script's CustomName and is written by SetScriptPriceAmount, not by
        /// the auto-suggest box.
        /// </summary>
        private string _ScriptName;
        public string ScriptName
        {
            get => _ScriptName;
            set
            {
                if (_ScriptName != value)
                {
                    SetProperty(ref _ScriptName, value);
                }
            }
        }
        private string _UserName;
        public string UserName
        {
            get => _UserName;
            set
            {
                if (_UserName != value)
                {
                    SetProperty(ref _UserName, value);
                }
            }
        }
        
        private long _MWScriptId;
        public long MWScriptId
        {
            get => _MWScriptId;
            set
            {
                if (_MWScriptId != value)
                {
                    SetProperty(ref _MWScriptId, value);
                    // Looks up the id among the loaded scripts. An unknown id leaves the current
                    // selection unchanged, while a match goes through SelectedScript and so fills
                    // the price.
                    Script obj = ApplicationManager.GetScriptById(value);
                    if (obj != null)
                    {
                        SelectedScript = obj;
                    }
                }
            }
        }

        private DateTime _TransDate;
        public DateTime TransDate
        {
            get => _TransDate;
            set
            {
                if (_TransDate != value)
                {
                    SetProperty(ref _TransDate, value);
                }

            }
        }

        #region  Auto Suggest

        /**********************   SetAutoSuggest - User  *********************************/
        internal void AutoSuggestBox_TextChanged(AutoSuggestBox sender, AutoSuggestBoxTextChangedEventArgs args)
        {
            try
            {
                // Only typing triggers a search, so text set programmatically, such as UserName
                // after a pick, does not reopen the list.
                if (args.Reason == AutoSuggestionBoxTextChangeReason.UserInput)
                {
                    sender.ItemsSource = null;
                    // Any edit drops the previous pick, so the user must choose a suggestion again
                    // before submit is allowed.
                    SelectedUser = null;
                    if (string.IsNullOrEmpty(sender.Text.Trim())) return;
                    // Matches client users only, when the trimmed text appears in the account id
                    // or, ignoring case, in the user, first or last name. For example, typing "12"
                    // matches account 3120, and "ann" matches a first name of "Joanna".
                    IEnumerable<User> _UserList = ApplicationManager.Users.Values.Where(user =>
                        user.UserType == UsersTypes_Enum.Client &&
                        (user.AccountId.ToString().Contains(sender.Text.Trim())
                         || (user.UserName == null ? false : user.UserName.ToLower().Contains(sender.Text.Trim().ToLower()))
                         || (user.FirstName == null ? false : user.FirstName.ToLower().Contains(sender.Text.Trim().ToLower()))
                         || (user.LastName == null ? false : user.LastName.ToLower().Contains(sender.Text.Trim().ToLower()))));

                    if (_UserList != null && _UserList.Count() > 0)
                    {
                        // Suggestions are sorted by NodeText and materialised to a list; with no
                        // matches ItemsSource stays null.
                        sender.ItemsSource = _UserList.OrderBy(x => x.NodeText).ToList();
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
                    // Copies the display text into the bound UserName field.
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
        /**********************  SetAutoSuggest - Script *********************************/
        internal void ScriptAutoSuggestBox_TextChanged(AutoSuggestBox sender, AutoSuggestBoxTextChangedEventArgs args)
        {
            try
            {
                // Same typing-only rule as the user box; editing the text clears SelectedScript,
                // whose setter reruns the defaults with no script.
                if (args.Reason == AutoSuggestionBoxTextChangeReason.UserInput)
                {
                    sender.ItemsSource = null;
                    SelectedScript = null;
                    if (string.IsNullOrEmpty(sender.Text.Trim())) return;
                    // Only entries of script type whose name contains the typed text, ignoring
                    // case, are offered, sorted by name.
                    IEnumerable<Script> _ScriptList = ApplicationManager.Scripts.Values.Where(script =>
                        script.CurrencyTypeId == ScriptType_Enum.Script &&
                        (script.Name == null ? false : script.Name.ToLower().Contains(sender.Text.Trim().ToLower())));

                    if (_ScriptList != null && _ScriptList.Count() > 0)
                    {
                        sender.ItemsSource = _ScriptList.OrderBy(x => x.Name).ToList();
                    }
                }
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }
        }
        internal void ScriptAutoSuggestBox_SuggestionChosen(AutoSuggestBox sender, AutoSuggestBoxSuggestionChosenEventArgs args)
        {
            try
            {
                if (args != null && args.SelectedItem != null)
                {
                    // Going through the SelectedScript setter fills the price and ScriptName for
                    // the current position type.
                    SelectedScript = (Script)args.SelectedItem;
                }
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }
        }
        /// <summary>
        /// Shared by the SelectedScript and PositionType setters. With both set, Buy takes the
        /// script's Ask and Sell its Bid. For example, Bid 1.10 and Ask 1.12 give a Buy price of
        /// 1.12.
        /// </summary>
        private void SetScriptPriceAmount()
        {
            try
            {
                if (this.SelectedScript != null && this.PositionType != null)
                {
                    if (this.PositionType.Type == NewPosition_Enum.Buy)
                    {
                        this.PriceString = SelectedScript.Ask.ToString();
                    }
                    else
                    {
                        this.PriceString = SelectedScript.Bid.ToString();
                    }
                    this.ScriptName = this.SelectedScript.CustomName;
                }
                // Runs even with no script, so any zero amount is reset to 0.1 whenever the script
                // or type changes.
                if (this.TransAmount == decimal.Zero) this.AmountString = 0.1.ToString();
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
                _ = args.ChosenSuggestion;
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }
        }

        #endregion
        /************************** Submit ******************************/
        private async Task SubmitActionAsync()
        {
            try
            {
                // Validation happens here, not in CanExecute, so the button stays tappable and an
                // incomplete form gets a toast instead.
                if (IsSubmitEnable)
                {
                    Xamarin.Forms.DependencyService.Get<IMessage>().ShowLoading();
                    NewManualPositionModel Model = new NewManualPositionModel()
                    {
                        NewManualPositionForms = new DisposableList<NewManualPositionModel.NewManualPositionForm>()
                    };
                    // Sends the picked date with the current time of day: a date chosen as day D
                    // goes out as D at the present hour, minute, second and millisecond from
                    // AppNow, formatted for the server.
                    Model.NewManualPositionForms.Add(new NewManualPositionModel.NewManualPositionForm()
                    {
                        UserId = this.SelectedUser.Id,
                        PosType = this.PositionType.Type,
                        PosComment = this.TransComment,
                        PosAmount = TransAmount,
                        PosCurrencyId = this.SelectedScript.Id,
                        PosOpenCommission = this.TransCommission,
                        PosPrice = this.TransPrice,
                        PosDate = ApplicationManager.FormatSystemDateTime(new DateTime(TransDate.Year, TransDate.Month,
                        TransDate.Day, ApplicationManager.AppNow().Hour, ApplicationManager.AppNow().Minute, ApplicationManager.AppNow().Second,
                        ApplicationManager.AppNow().Millisecond), DateTimeFormat_Enum.DateTime, Format_Enum.ToServer, true, false)
                    });

                    // A null response is treated as a failure with a generic retry message, and an
                    // unsuccessful one shows the server's message.
                    MultiRows<NewManualPositionResult> response = await ApplicationManager._ArkFactory.TradingService.NewManualOpenPositionAsync(Model);
                    if (response != null)
                    {
                        if (response.Success)
                        {
                            // Each non-blank row message is appended as " text.". For example,
                            // rows "Low margin" and "" give " Low margin.", which is shown instead
                            // of the success toast, and the form keeps its values.
                            string message = "";
                            if (response.Data != null)
                            {
                                foreach (NewManualPositionResult row in response.Data)
                                {
                                    if (!string.IsNullOrWhiteSpace(row.Message))
                                        message += " " + row.Message + ".";
                                }
                            }
                            if (message.Trim() == "")
                            {
                                // The form is cleared only when no row message came back.
                                ClearFields();
                                ApplicationManager.TrackEvent("Success Open Position");
                                Xamarin.Forms.DependencyService.Get<IMessage>().LongAlert("Transaction processed successfully");
                            }
                            else
                            {
                                Xamarin.Forms.DependencyService.Get<IMessage>().LongAlert(message);
                            }
                        }
                        else
                        {
                            Xamarin.Forms.DependencyService.Get<IMessage>().LongAlert(response.Message);
                        }
                    }
                    else
                    {
                        Xamarin.Forms.DependencyService.Get<IMessage>().LongAlert("Unable To Make New Manual Open Position, Please Try Again Later.");
                    }
                    Model.Dispose();
                    Xamarin.Forms.DependencyService.Get<IMessage>().HideLoading();
                }
                else
                {
                    Xamarin.Forms.DependencyService.Get<IMessage>().LongAlert("User, script, amount, and price fields are required !" );
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from the service call, ends with a generic alert
                // and hides the loading indicator shown above.
                Xamarin.Forms.DependencyService.Get<IMessage>().LongAlert("Unable To Make New Manual Open Position, Please Try Again Later.");
                Xamarin.Forms.DependencyService.Get<IMessage>().HideLoading();
                ApplicationManager.HandleException(ex);
            }
        }
        /// <summary>
        /// The setters run in this order. Clearing the script triggers SetScriptPriceAmount while
        /// the old amount is still non-zero, so no default is applied then.
        /// </summary>
        private void ClearFields()
        {
            try
            {
                this.SelectedUser = null;
                this.UserName = "";
                this.SelectedScript = null;
                this.ScriptName = "";
                // The empty string parses to zero through the setter; the explicit zero on the
                // next line repeats that.
                this.AmountString = "";
                this.TransAmount = decimal.Zero;
                // If the type was Sell, this change reruns SetScriptPriceAmount with a zero
                // amount, so AmountString becomes 0.1 again; if it was already Buy, no setter
                // logic runs.
                this.PositionType = PositionTypes[0];
                this.PriceString = "";
                this.TransPrice = decimal.Zero;
                this.CommissionString = "";
                this.TransCommission = decimal.Zero;
                this.TransComment = "";
                this.TransDate = ApplicationManager.AppNow();
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }
        }
        /// <summary>
        /// Depends only on the shared busy flag, not on the form's contents.
        /// </summary>
        private bool CanExecute(object arg)
        {
            return CanExecuteCommands;
        }
        /// <summary>
        /// Requires a position type, an amount and price above zero, and a picked user and script.
        /// Comment and commission may be empty, and a negative amount fails.
        /// </summary>
        private bool IsSubmitEnable
        {
            get
            {
                return this.PositionType != null && TransAmount > decimal.Zero && TransPrice > decimal.Zero
                    && this.SelectedUser != null && this.SelectedScript != null;
            }
        }
    }
}
