/*
 * Exercises the trading screens after a login by driving their real controls and view models:
 * money transactions, manual open positions, live transactions and the opened summary. Values
 * typed into AutoSuggestBoxes and set on pickers pass through the same bindings as user input.
 * Each submit is checked first by its toast and then by its effect on live transactions or the
 * opened summary. Those lists update asynchronously, so WaitFor polls them. Published reflection
 * messages play the part of the server's pushes.
 */
using System.Collections.Concurrent;
using System.Linq;
using Backoffice_Mobile.BLL.Results;
using Backoffice_Mobile.Classes;
using Backoffice_Mobile.Items;
using Backoffice_Mobile.Views;
using Backoffice_Mobile.ViewsModels;
using dotMorten.Xamarin.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Platform.StandIn;
using Xunit;
using static Backoffice_Mobile.Classes.Enums;

namespace Backoffice_Mobile.Tests
{
    /// <summary>
    /// Money transaction, manual open position, and what they reach: live transactions and the
    /// opened summary.
    /// </summary>
    public class TradingTests
    {
        /// <summary>
        /// Read on every use, so it always returns the locator current after the latest login.
        /// </summary>
        static ViewModelLocator Vm => ApplicationManager.viewModelLocator;

        /// <summary>
        /// Types into an AutoSuggestBox and picks the suggestion shown as the given text.
        /// </summary>
        static void Choose(string box, string typed, string shown)
        {
            // The box is looked up by name on the current page.
            var control = Head.Find<AutoSuggestBox>(box);
            Head.Ui(() => control.Type(typed));
            // Picking by display text makes the choice independent of suggestion order; First
            // throws if the wanted text is not offered, so the test fails at that point.
            Head.Ui(() => control.Choose(control.ItemsSource.Cast<object>().First(i => control.DisplayText(i) == shown)));
        }

        [Fact]
        public void A_money_transaction_is_processed_and_arrives_at_the_top_of_live_transactions()
        {
            Head.LogIn();
            Head.Menu("Money Transactions");
            var money = (MoneyTransactionsPageViewModel)Head.Page.BindingContext;
            // With CommissionAsPremium false the standard five types are offered; setting it true
            // and refilling renames four of them, and only Adjustment stays.
            Assert.Equal(new[] { "Credit In", "Credit Out", "Deposit", "Withdrawal", "Adjustment" }, money.TransactionTypes.Select(t => t.Description));
            ApplicationManager.SelectedBroker.CommissionAsPremium = true;
            money.FillMoneyTypesAccordingToGenericPolicy();
            Assert.Equal(new[] { "Trust In", "Trust Out", "Advance", "Refund", "Adjustment" }, money.TransactionTypes.Select(t => t.Description));
            // The broker flag lives on static shared state, so it is set back and the list is
            // refilled before the test goes on.
            ApplicationManager.SelectedBroker.CommissionAsPremium = false;
            money.FillMoneyTypesAccordingToGenericPolicy();

            Head.Ui(() => Head.Find<AutoSuggestBox>("UserBox").Type("smith"));
            // Only client users are suggested as targets of a money transaction.
            Assert.All(Head.Find<AutoSuggestBox>("UserBox").ItemsSource.Cast<User>(), u => Assert.Equal(Enums.UsersTypes_Enum.Client, u.UserType));
            // Users is indexed by user id here, and user 120's entry is picked by its node text
            // after typing part of a name.
            Choose("UserBox", "jsm", ApplicationManager.Users[120].NodeText);
            Head.First<Picker>().SelectedItem = money.TransactionTypes.First(t => t.Description == "Deposit");
            money.TransAmountString = "250";
            money.TransComment = "top up";
            Head.Ui(() => money.SubmitCommand.Execute(null));

            Assert.Equal("Transaction processed successfully", Head.Messages.LastToast);
            // A success clears the selected user so the form is ready for the next entry.
            Assert.Null(money.SelectedUser);
            // The new transaction arrives by push and goes to the front of the list, which is kept
            // newest first.
            Assert.True(Head.WaitFor(() => Vm.LiveTransactionsViewModel.LiveTransactionsDictionary.First().UserId == 120));
            Assert.Equal(250, Vm.LiveTransactionsViewModel.LiveTransactionsDictionary.First().Amount);
        }

        [Fact]
        public void A_money_transaction_needs_user_type_and_amount_and_shows_the_servers_refusal()
        {
            Head.LogIn();
            Head.Menu("Money Transactions");
            var money = (MoneyTransactionsPageViewModel)Head.Page.BindingContext;

            Choose("UserBox", "jsm", ApplicationManager.Users[120].NodeText);
            // A Withdrawal is chosen but no amount is entered, so the local check refuses before
            // any server call.
            money.TransType = money.TransactionTypes.First(t => t.Type == Enums.MoneyTransaction_Enum.Withdrawal);
            Head.Ui(() => money.SubmitCommand.Execute(null));
            Assert.Equal("User, Type and amount fields are required !", Head.Messages.LastToast);

            // An amount far above the balance passes the local check and is refused by the server,
            // whose message becomes the toast.
            money.TransAmountString = "99999999";
            Head.Ui(() => money.SubmitCommand.Execute(null));
            Assert.Contains("balance", Head.Messages.LastToast);
            // Unlike a success, a refusal keeps the selected user.
            Assert.NotNull(money.SelectedUser);
        }

        [Fact]
        public void A_manual_position_from_quotes_opens_and_adds_to_the_opened_summary()
        {
            Head.LogIn();
            var eurusd = ApplicationManager.GetScriptByName("EURUSD");
            var opened = Vm.OpenedSummaryViewModel.OpenedSummaryDictionary;
            // The buy amount is read beforehand because EURUSD may already hold open positions;
            // zero is used when it has no row yet.
            var before = opened.ContainsKey(eurusd.Id) ? opened[eurusd.Id].BuyAmountsFirst : 0;
            var list = Head.Find<ListView>("QoutesListView");
            // The row index of EURUSD in the quotes list is needed to simulate a tap on it.
            var row = list.ItemsSource.Cast<ScriptItem>().ToList().FindIndex(x => x.Id == eurusd.Id);
            // The feed keeps moving the ask: every ask the script holds from here on is kept.
            var asks = new ConcurrentQueue<string>();
            eurusd.AskChanged += (s, e) => asks.Enqueue(eurusd.Ask.ToString());
            asks.Enqueue(eurusd.Ask.ToString());
            // The answer is queued before the tap, so the action sheet the tap opens picks Manual
            // New Position.
            HeadlessPlatform.ActionSheetAnswers.Enqueue("Manual New Position");
            Head.Ui(() => list.NotifyRowTapped(row, null));

            Assert.IsType<ManualPositionPage>(Head.Page);
            var manual = (ManualPositionPageViewModel)Head.Page.BindingContext;
            Assert.Same(eurusd, manual.SelectedScript);
            // The page opens with the tapped script and a default amount of 0.1; its price must
            // equal one of the asks recorded since the tap, because the feed can move the ask
            // meanwhile.
            Assert.Equal("0.1", manual.AmountString);
            Assert.Contains(manual.PriceString, asks);

            Choose("UserBox", "garcia", ApplicationManager.Users[121].NodeText);
            manual.AmountString = "2";
            Head.Ui(() => manual.SubmitCommand.Execute(null));

            Assert.Equal("Transaction processed successfully", Head.Messages.LastToast);
            // Opening an amount of 2 must add exactly 2 to the buy amount, so a script holding 0.5
            // before would show 2.5.
            Assert.True(Head.WaitFor(() => opened.ContainsKey(eurusd.Id) && opened[eurusd.Id].BuyAmountsFirst == before + 2));
            Assert.True(Head.WaitFor(() => Vm.LiveTransactionsViewModel.LiveTransactionsDictionary.First().UserId == 121));
        }

        [Fact]
        public void A_manual_position_needs_user_script_amount_and_price()
        {
            Head.LogIn();
            Head.Menu("Manual Open Position");
            var manual = (ManualPositionPageViewModel)Head.Page.BindingContext;

            // Typing XAU narrows the script suggestions to one name; user, amount and price stay
            // unset, so submit is refused locally.
            Head.Ui(() => Head.Find<AutoSuggestBox>("ScriptBox").Type("XAU"));
            Assert.Equal(new[] { "XAUUSD" }, Head.Find<AutoSuggestBox>("ScriptBox").ItemsSource.Cast<Script>().Select(s => s.Name));
            Head.Ui(() => manual.SubmitCommand.Execute(null));

            Assert.Equal("User, script, amount, and price fields are required !", Head.Messages.LastToast);
        }

        [Fact]
        public void Live_transactions_search_by_ticket_expand_on_tap_and_ignore_users_outside_the_tree()
        {
            Head.LogIn();
            Head.Menu("Live Transactions");
            var live = Vm.LiveTransactionsViewModel.LiveTransactionsDictionary;
            var list = Head.Find<ListView>("LiveTransactionsListView");
            var newest = live.First();
            // Each id must be greater than the next one, so the list is ordered newest first by
            // id.
            Assert.True(live.Zip(live.Skip(1), (a, b) => a.Id > b.Id).All(x => x));

            var search = Shell.GetSearchHandler(Head.Page);
            // The query is cleared first, with null here and with an empty string below, so
            // setting the same ticket text registers as a change both times.
            Head.Ui(() => { search.Query = null; search.Query = newest.TicketOrderId.ToString(); });
            // Matching is by containment, so every ticket shown must contain the searched number.
            Assert.All(list.ItemsSource.Cast<LiveTransactionItem>(), x => Assert.Contains(newest.TicketOrderId.ToString(), x.TicketOrderId.ToString()));
            Head.Ui(() => { search.Query = ""; search.Query = newest.TicketOrderId.ToString(); });
            Assert.Contains(newest, list.ItemsSource.Cast<LiveTransactionItem>());
            // Tapping the first row toggles its IsExpanded flag.
            Head.Ui(() => list.NotifyRowTapped(0, null));
            Assert.True(list.ItemsSource.Cast<LiveTransactionItem>().First().IsExpanded);

            var count = live.Count;
            // User 999 is outside this dealer's tree, so its message is dropped; only the one for
            // user 120 adds a row, which is why the count grows by exactly one.
            Head.Publish("transactions_log_reflection", new { data = new { id = 999999, userId = 999, trxLogTransTypeId = TrxLogTransTypes_Enum._Money, trxLogActionTypeId = TrxLogAction_Enum._New, amount = 1 } });
            Head.Publish("transactions_log_reflection", new { data = new { id = 999998, userId = 120, trxLogTransTypeId = TrxLogTransTypes_Enum._Money, trxLogActionTypeId = TrxLogAction_Enum._New, amount = 1, openCommission = 2 } });
            Assert.True(Head.WaitFor(() => live.Count == count + 1));
            Assert.Equal(120, live.First().UserId);
            // A message with no creator shows Server, and an open commission of 2 is shown as a
            // negative value.
            Assert.Equal("Server", live.First().FormattedCreatedById);
            Assert.StartsWith("-2", live.First().FormattedOpenCommission);
        }

        [Fact]
        public void The_opened_summary_follows_quotes_and_filters_and_expands()
        {
            Head.LogIn();
            Head.Menu("Opened Summary");
            var summary = Vm.OpenedSummaryViewModel;
            var list = Head.Find<ListView>("OpenedSummaryListView");
            var row = summary.OpenedSummaryDictionary.Values.First(x => x.CurrencyName == "EURUSD");
            var pnl = row.PnLString;

            // PnL is recomputed as quotes arrive, so the test waits for its text to change.
            Assert.True(Head.WaitFor(() => row.PnLString != pnl));

            var search = Shell.GetSearchHandler(Head.Page);
            // The query is built up step by step; the final lower-case text must match the EURUSD
            // row alone, so case is ignored.
            Head.Ui(() => { search.Query = ""; search.Query = "E"; search.Query = "eurusd"; });
            Assert.Equal(new[] { row }, list.ItemsSource.Cast<OpenedSummaryItem>());
            Head.Ui(() => list.NotifyRowTapped(0, null));
            Assert.True(row.IsExpanded);
            var totalsShown = summary.TotalIsVisible;
            // The command toggles the totals panel, so its visibility must flip from whatever it
            // was before.
            Head.Ui(() => summary.IsExpandedTapGestureRecognizerCommand.Execute(null));
            Assert.NotEqual(totalsShown, summary.TotalIsVisible);
        }
    }
}
