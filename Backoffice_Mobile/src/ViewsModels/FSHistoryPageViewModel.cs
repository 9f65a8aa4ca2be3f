/*
 * Backs a financial-standings report screen: the user picks one account in an auto-suggest box,
 * sets the demo-account and totals options, and submits. Submitting fetches the report for that
 * one user, keeps only rows that belong to known client users, and stores them in Data. For the
 * net report type, each row is also rolled up into NetData, keyed by parent user id. A row is
 * added to its direct parent and then to each further ancestor, up to the selected user. The view
 * model then moves to the matching result page, or shows an alert when there is nothing to
 * display.
 */
using Backoffice_Mobile.BLL.Results;
using Backoffice_Mobile.Classes;
using Backoffice_Mobile.Items;
using Backoffice_Mobile.ToastMessage;
using dotMorten.Xamarin.Forms;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Backoffice_Mobile.ViewsModels
{
    public class FSHistoryPageViewModel : BasePageViewModel
    {
        /// <summary>
        /// Client rows from the last successful report, built as new items copied from the
        /// response; an empty list when the response carried no data.
        /// </summary>
        private List<FinancialStandingsReportItem> _Data;
        /// <summary>
        /// Net report totals keyed by parent user id; each entry sums the figures of every client
        /// row beneath that parent, and Count records how many rows were added to it.
        /// </summary>
        private ObservableConcurrentDictionary<long, NetFinancialStandingsReportItem> _NetData;
        /// <summary>
        /// Passed as a report option on the next request; flipped by its tap-gesture command.
        /// </summary>
        private bool _WithDemoAccounts;
        /// <summary>
        /// Passed as a report option on the next request; flipped by its tap-gesture command.
        /// </summary>
        private bool _WithTotals;

        public ICommand SubmitCommand { get; private set; }
        public ICommand WithDemoAccountsTapGestureRecognizerCommand { get; private set; }
        public ICommand WithTotalsTapGestureRecognizerCommand { get; private set; }
        public User SelectedUser { get; set; }
        public List<FinancialStandingsReportItem> Data { get => _Data; set { if (_Data != value) { SetProperty(ref _Data, value); } } }
        public ObservableConcurrentDictionary<long, NetFinancialStandingsReportItem> NetData { get => _NetData; set { if (_NetData != value) { SetProperty(ref _NetData, value); } } }


        public FSHistoryPageViewModel()
        {
            // All three commands share CanExecute, which reads CanExecuteCommands, so they are
            // gated together while a submit is running.
            SubmitCommand = new Command(HandleSubmitCommand, CanExecute);
            WithDemoAccountsTapGestureRecognizerCommand = new Command(HandleWithDemoAccountsTapGestureRecognizerCommand, CanExecute);
            WithTotalsTapGestureRecognizerCommand = new Command(HandleWithTotalsTapGestureRecognizerCommand, CanExecute);
        }

        /// <summary>
        /// Submission needs a chosen user; typing in the suggest box clears SelectedUser, so this
        /// only holds after a suggestion has been picked.
        /// </summary>
        private bool IsSubmitEnable => SelectedUser != null;
        public bool WithDemoAccounts { get => _WithDemoAccounts; set { if (_WithDemoAccounts != value) { SetProperty(ref _WithDemoAccounts, value); } } }
        public bool WithTotals { get => _WithTotals; set { if (_WithTotals != value) { SetProperty(ref _WithTotals, value); } } }
        /// <summary>
        /// Tap handler that flips the demo-accounts option sent with the next report request.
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
        /// <summary>
        /// Tap handler that flips the totals option sent with the next report request.
        /// </summary>
        private void HandleWithTotalsTapGestureRecognizerCommand(object obj)
        {
            try
            {
                WithTotals = !WithTotals;
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }
        }
        private bool CanExecute(object arg)
        {
            return CanExecuteCommands;
        }
        /// <summary>
        /// async void because it is a command callback. CanExecuteCommands is cleared first so that
        /// a second tap cannot start an overlapping request, and it is restored afterwards.
        /// SubmitActionAsync catches exceptions from its own body, so a failed request still
        /// reaches the restore line.
        /// </summary>
        private async void HandleSubmitCommand(object obj)
        {
            CanExecuteCommands = false;
            await SubmitActionAsync();
            CanExecuteCommands = true;
        }
        private async Task SubmitActionAsync()
        {
            try
            {
                // With no selected user, nothing is requested and the loading indicator is never
                // shown, so the final HideLoading is not needed on this path.
                if (IsSubmitEnable)
                {
                    DependencyService.Get<IMessage>().ShowLoading();
                    // The report type comes from ReportsViewModel through the locator. Here it
                    // only picks the analytics event name; the same test is made again later to
                    // choose net aggregation and the destination page.
                    if (ApplicationManager.viewModelLocator.ReportsViewModel.SelectedReportType.Type == Classes.Enums.Reports_Enum.Net_FS)
                    {
                        ApplicationManager.TrackEvent("Net FS Report");
                    }
                    else
                    {
                        ApplicationManager.TrackEvent("FS Report");
                    }
                    // The service takes a list of user ids, but only the one selected user is ever
                    // sent.
                    List<long> Users = new List<long>();
                    Users.Add(SelectedUser.Id);
                    var response = await ApplicationManager._ArkFactory.TradingService.GetFinancialStandingsReportAsync(Users, WithDemoAccounts, WithTotals);
                    // A null response gives the generic failure alert, while an unsuccessful
                    // response shows the server's own message.
                    if (response != null)
                    {
                        if (response.Success)
                        {
                            if (response.Data != null)
                            {
                                // Drops rows whose user id is missing from
                                // ApplicationManager.Users or whose user is not a Client. If Users
                                // is null, every row is dropped, Data ends up empty and the
                                // no-data alert follows. Only the listed fields are copied into
                                // the new items.
                                Data = response.Data.Where(x => ApplicationManager.Users != null && ApplicationManager.Users.ContainsKey(x.UserId) && ApplicationManager.Users[x.UserId].UserType == Classes.Enums.UsersTypes_Enum.Client).Select(x => new FinancialStandingsReportItem()
                                {
                                    UserId = x.UserId,
                                    AccountId = x.AccountId,
                                    AutoLiquidation = x.AutoLiquidation,
                                    Balance = x.Balance,
                                    ClientTelePass = x.ClientTelePass,
                                    CurrentPL = x.CurrentPL,
                                    FreeMargin = x.FreeMargin,
                                    IgnoreLiquidation = x.IgnoreLiquidation,
                                    Liquidated = x.Liquidated,
                                    LiquidationPoint = x.LiquidationPoint,
                                    LiquidationType = x.LiquidationType,
                                    MarginLevel = x.MarginLevel,
                                    OriginalCredit = x.OriginalCredit,
                                    OriginalEquity = x.OriginalEquity,
                                    TotalCloseCommission = x.TotalCloseCommission,
                                    TotalCloseProfit = x.TotalCloseProfit,
                                    TotalOpenCommission = x.TotalOpenCommission,
                                    UsedMargin = x.UsedMargin,
                                }).ToList();
                                if (ApplicationManager.viewModelLocator.ReportsViewModel.SelectedReportType.Type == Classes.Enums.Reports_Enum.Net_FS)
                                {
                                    NetData = null;
                                    NetData = new ObservableConcurrentDictionary<long, NetFinancialStandingsReportItem>();
                                    NetData = new ObservableConcurrentDictionary<long, NetFinancialStandingsReportItem>();
                                    // Each client row is added directly to its parent's entry, and
                                    // SumNetFsItemToParents then carries the same row further up.
                                    // Example: client C under agent A under selected user S.
                                    // NetData[A] gets C's figures with Count 1. The recursive call
                                    // adds them to NetData[S] with Count 1 and stops at S.
                                    foreach (var item in Data)
                                    {
                                        long parentId = -1;
                                        // Data only holds rows whose user id was found in Users
                                        // during filtering, so this normally holds and the -1
                                        // placeholder is replaced.
                                        if (ApplicationManager.Users.ContainsKey(item.UserId))
                                        {
                                            parentId = ApplicationManager.Users[item.UserId].ParentId;
                                            NetFinancialStandingsReportItem netItem;
                                            if (NetData.ContainsKey(parentId))
                                            {
                                                netItem = NetData[parentId];
                                            }
                                            else
                                            {
                                                netItem = new NetFinancialStandingsReportItem();
                                                netItem.UserId = parentId;
                                                NetData.Add(parentId, netItem);
                                            }
                                            netItem.Balance += item.Balance;
                                            netItem.MarginLevel += item.MarginLevel;
                                            netItem.OriginalCredit += item.OriginalCredit;
                                            netItem.OriginalEquity += item.OriginalEquity;
                                            netItem.UsedMargin += item.UsedMargin;
                                            netItem.CurrentPL += item.CurrentPL;
                                            netItem.TotalOpenCommission += item.TotalOpenCommission;
                                            netItem.TotalCloseCommission += item.TotalCloseCommission;
                                            netItem.TotalCloseProfit += item.TotalCloseProfit;
                                            netItem.FreeMargin += item.FreeMargin;
                                            netItem.Credit += item.Credit;
                                            netItem.CreditBR += item.CreditBR;
                                            netItem.CreditSB += item.CreditSB;
                                            netItem.Equity += item.Equity;
                                            netItem.EquityBR += item.EquityBR;
                                            netItem.EquitySB += item.EquitySB;
                                            // Convert.ToDecimal on a null string yields 0 and
                                            // parses with the current culture. A non-numeric
                                            // string throws FormatException, which the outer catch
                                            // turns into the failure alert.
                                            netItem.AssetsValue += Convert.ToDecimal(item.AssetsValueString);
                                            netItem.AssetsValueBR += Convert.ToDecimal(item.AssetsValueBRString);
                                            netItem.AssetsValueSB += Convert.ToDecimal(item.AssetsValueSBString);
                                            netItem.PercentageValue += item.PercentageValue;
                                            // Counts contributing rows, not distinct users; one
                                            // user with two accounts adds 2.
                                            ++netItem.Count;
                                            SumNetFsItemToParents(parentId, item);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // A missing data payload becomes an empty list, so the count test
                                // below can read Data without a null check.
                                Data = new List<FinancialStandingsReportItem>();
                            }
                            // Data is empty when the response carried no data, so the
                            // 'no data' alert is shown.
                            if (Data.Count() > 0)
                            {
                                // The net report result is shown on its own route; both routes are
                                // reached through Shell navigation.
                                if (ApplicationManager.viewModelLocator.ReportsViewModel.SelectedReportType.Type == Classes.Enums.Reports_Enum.Net_FS)
                                {
                                    await Shell.Current.GoToAsync("NetFSHistoryResultPage");
                                }
                                else
                                {
                                    await Shell.Current.GoToAsync("FSHistoryResultPage");
                                }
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
                        // The response is disposed once it has been read. Data holds newly built
                        // items, not the response's own objects.
                        response.Dispose(); response = null;
                    }
                    else
                    {
                        DependencyService.Get<IMessage>().LongAlert("Unable To Get Financial Standings Report, Please Try Again Later.");
                    }

                    // Hides the loading indicator on the null, failure and success paths. The
                    // catch block hides it separately because an exception skips this line.
                    DependencyService.Get<IMessage>().HideLoading();
                }
                else
                {
                    DependencyService.Get<IMessage>().LongAlert("Select user please");
                }
            }
            catch (Exception ex)
            {
                // Any exception during the request, filtering, aggregation or navigation ends
                // here: the user gets the generic alert, loading is hidden and the exception is
                // passed on for handling.
                DependencyService.Get<IMessage>().LongAlert("Unable To Get Financial Standings Report, Please Try Again Later.");
                DependencyService.Get<IMessage>().HideLoading();
                ApplicationManager.HandleException(ex);
            }
        }
        /// <summary>
        /// Adds one client row (the netItem argument) to the entry of userId's parent, then
        /// recurses from that parent, so the row is counted once at every ancestor level. Recursion
        /// stops when userId is not in Users, when a user is its own parent, or when userId is the
        /// SelectedUser of the locator's FSHistoryPageViewModel. Stopping at the selected user
        /// means its own parent never receives the row. Entries are created on first visit.
        /// </summary>
        internal void SumNetFsItemToParents(long userId, FinancialStandingsReportItem netItem)
        {
            try
            {
                long parentId = -1;
                if (ApplicationManager.Users.ContainsKey(userId))
                {
                    parentId = ApplicationManager.Users[userId].ParentId;
                }
                else
                {
                    return;
                }
                // A self-parented user is the top of the tree. Reaching the selected user ends the
                // climb, because its entry already holds the totals for everything beneath it.
                if (userId == parentId | userId == ApplicationManager.viewModelLocator.FSHistoryPageViewModel.SelectedUser.Id)
                {
                    return;
                }
                NetFinancialStandingsReportItem item;
                if (!NetData.ContainsKey(parentId))
                {
                    item = new NetFinancialStandingsReportItem();
                    item.UserId = parentId;
                    NetData.Add(parentId, item);
                }
                else
                {
                    item = NetData[parentId];
                }
                item.Balance += netItem.Balance;
                item.MarginLevel += netItem.MarginLevel;
                item.OriginalCredit += netItem.OriginalCredit;
                item.OriginalEquity += netItem.OriginalEquity;
                item.UsedMargin += netItem.UsedMargin;
                item.CurrentPL += netItem.CurrentPL;
                item.TotalOpenCommission += netItem.TotalOpenCommission;
                item.TotalCloseCommission += netItem.TotalCloseCommission;
                item.TotalCloseProfit += netItem.TotalCloseProfit;
                item.FreeMargin += netItem.FreeMargin;
                item.Credit += netItem.Credit;
                item.CreditBR += netItem.CreditBR;
                item.CreditSB += netItem.CreditSB;
                item.Equity += netItem.Equity;
                item.EquityBR += netItem.EquityBR;
                item.EquitySB += netItem.EquitySB;
                item.AssetsValue += Convert.ToDecimal(netItem.AssetsValueString);
                item.AssetsValueBR += Convert.ToDecimal(netItem.AssetsValueBRString);
                item.AssetsValueSB += Convert.ToDecimal(netItem.AssetsValueSBString);
                item.PercentageValue += netItem.PercentageValue;
                ++item.Count;
                // Climbs one more level with the same client row, so the row's figures reach every
                // ancestor between its parent and the stop condition.
                SumNetFsItemToParents(parentId, netItem);
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }

        }
        /// <summary>
        /// Only text typed by the user rebuilds suggestions. Text set in code, as in
        /// SuggestionChosen, does not clear the chosen user.
        /// </summary>
        internal void AutoSuggestBox_TextChanged(AutoSuggestBox sender, AutoSuggestBoxTextChangedEventArgs args)
        {
            try
            {
                if (args.Reason == AutoSuggestionBoxTextChangeReason.UserInput)
                {
                    // The previous choice is dropped on every keystroke, so submitting needs a
                    // suggestion to be picked again.
                    sender.ItemsSource = null;
                    SelectedUser = null;
                    // Blank or whitespace-only text leaves the suggestion list empty.
                    if (String.IsNullOrEmpty(sender.Text.Trim()))
                    {
                        return;
                    }
                    // Matches the account id as a substring, and user, first and last name
                    // case-insensitively. Null names are skipped. Example: typing "12" matches
                    // account 3124 or a user name such as "Trader12".
                    var suggestionList = ApplicationManager.Users.Values.Where(user => user.AccountId.ToString().Contains(sender.Text.Trim()) || (user.UserName != null && user.UserName.ToLower().Contains(sender.Text.Trim().ToLower())) || (user.FirstName != null && user.FirstName.ToLower().Contains(sender.Text.Trim().ToLower())) || (user.LastName != null && user.LastName.ToLower().Contains(sender.Text.Trim().ToLower())));
                    if (suggestionList != null && suggestionList.Count() > 0)
                    {
                        // Suggestions are sorted by NodeText and materialized; when nothing
                        // matches, ItemsSource stays null.
                        sender.ItemsSource = suggestionList.OrderBy(x => x.NodeText).ToList();
                    }
                }
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }
        }

        /// <summary>
        /// Stores the picked user for submission and shows its NodeText in the box; the text change
        /// this causes is not user input, so the selection is kept.
        /// </summary>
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
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }

        }
        /// <summary>
        /// Reads ChosenSuggestion and discards it; the selection itself is handled in
        /// SuggestionChosen.
        /// </summary>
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
