/*
 * Takes each report from its filter on the Reports page to its result page. Run signs in, picks
 * the report by description in the picker and takes the filter view model from the single view in
 * InputsStackLayout. It sets whole-history flags where they exist, lets the test change the
 * filter, submits, and finds the result list. Shows checks the page type, the row count in the
 * title and that a tap expands the first row. Some tests also check the report view model's data
 * against rules of the report.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Backoffice_Mobile.Classes;
using Backoffice_Mobile.Items;
using Backoffice_Mobile.Views.ReportsViews.ResultsViews;
using Backoffice_Mobile.ViewsModels;
using dotMorten.Xamarin.Forms;
using Xamarin.Forms;
using Xunit;

namespace Backoffice_Mobile.Tests
{
    /// <summary>
    /// Each report from its filter view on the Reports page to its result page.
    /// </summary>
    public class ReportsTests
    {
        static ViewModelLocator Vm => ApplicationManager.viewModelLocator;

        /// <summary>
        /// Picks the report, lets the test set its filter (the whole history by default), submits,
        /// and returns the list of the result page shown.
        /// </summary>
        static ListView Run(string report, Action<dynamic> filter = null)
        {
            Head.LogIn();
            Head.Menu("Reports");
            var reports = (ReportsPageViewModel)Head.Page.BindingContext;
            Head.Ui(() => Head.Find<Picker>("ReportsTypesPicker").SelectedItem = reports.ReportsTypes.First(r => r.Description == report));
            // Single requires exactly one filter view; dynamic is used because each report has its
            // own view model type.
            dynamic vm = Head.Find<StackLayout>("InputsStackLayout").Children.Single().BindingContext;
            var type = ((object)vm).GetType();
            // The null-conditional skips a flag the report's view model lacks instead of throwing.
            type.GetProperty("FromBeginningChecked")?.SetValue(vm, true);
            type.GetProperty("TillNowChecked")?.SetValue(vm, true);
            type.GetProperty("WithDemoAccounts")?.SetValue(vm, true);
            // The test's changes run after the defaults, so they can turn a default off, as
            // WithDemoAccounts = false below.
            filter?.Invoke(vm);
            // SubmitCommand is cast to ICommand because the dynamic call gives an untyped value.
            Head.Ui(() => ((ICommand)vm.SubmitCommand).Execute(null));
            // Result pages built in code keep their list in a field rather than a name.
            return Head.Page.Descendants().OfType<ListView>().FirstOrDefault()
                ?? Head.Page.GetType().GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Select(f => f.GetValue(Head.Page)).OfType<ListView>().FirstOrDefault();
        }

        /// <summary>
        /// The result page shows the rows in its list and their count in its title, and a tap
        /// expands a row.
        /// </summary>
        static void Shows<TPage>(ListView list)
        {
            Assert.IsType<TPage>(Head.Page);
            var rows = list.ItemsSource.Cast<object>().ToList();
            Assert.NotEmpty(rows);
            // The title ends with the row count in parentheses; for 12 rows it ends with "(12)".
            Assert.EndsWith($"({rows.Count})", Head.Page.Title);
            Head.Ui(() => list.NotifyRowTapped(0, null));
            // Read dynamically because the row types differ between reports.
            Assert.True((bool)((dynamic)rows[0]).IsExpanded);
        }

        [Fact]
        public void Transactions_log() => Shows<TransactionsHistoryResultPage>(Run("Transactions"));

        [Fact]
        public void Money_transactions() => Shows<MoneyTransactionsHistoryResultPage>(Run("Money Transactions"));

        [Fact]
        public void Users_details_drop_demo_accounts_unless_asked()
        {
            Shows<UsersDetailsHistoryResultPage>(Run("Users Details"));
            Assert.Contains(Vm.UsersDetailsViewModel.Data, u => u.Demo);

            // Run sets WithDemoAccounts to true; the filter here turns it back off.
            Shows<UsersDetailsHistoryResultPage>(Run("Users Details", vm => vm.WithDemoAccounts = false));
            Assert.DoesNotContain(Vm.UsersDetailsViewModel.Data, u => u.Demo);
        }

        [Fact]
        public void Detailed_open_positions() => Shows<OpenPositionsHistoryResultPage>(Run("Detailed Open Positions"));

        [Fact]
        public void Net_open_positions_group_by_user_script_and_side_net_of_closes()
        {
            Shows<NetOpenPositionsHistoryResultPage>(Run("Net Open Positions"));
            var detailed = Vm.OpenPositionsHistoryViewModel.Data;
            foreach (var net in Vm.OpenPositionsHistoryViewModel.NetData.Values)
            {
                var deals = detailed.Where(d => d.UserId == net.UserId && d.PosCurrencyID == net.PosCurrencyID && d.PosType == net.PosType).ToList();
                // Each net row's amount is the sum of open minus close over its deals; deals of 5
                // opened with 2 closed and 3 opened with 0 closed give 6.
                Assert.Equal(deals.Sum(d => d.OpenAmount - d.CloseAmount), net.OpenAmount);
                // The price is compared only for a single deal, since several deals give a
                // combined price.
                if (deals.Count == 1)
                {
                    Assert.Equal(deals[0].PosPrice, net.PosPrice);
                }
            }
            // Exactly one net row per distinct user, script and side.
            Assert.Equal(detailed.Select(d => (d.UserId, d.PosCurrencyID, d.PosType)).Distinct().Count(), Vm.OpenPositionsHistoryViewModel.NetData.Count);
        }

        [Fact]
        public void Detailed_close_history_for_a_group_covers_its_scripts()
        {
            BLL.Results.Script forex = null;
            // forex is assigned inside the filter while Run executes, so it holds the Forex group
            // for the checks below.
            var list = Run("Detailed Close History", vm => vm.SelectedScript = forex = ApplicationManager.GetScriptByName("Forex"));
            Shows<CloseHistoryResultPage>(list);
            // Builds a cell from the list's template and binds the first row, to read the texts
            // the template produces.
            var cell = (ViewCell)list.ItemTemplate.CreateContent();
            var row = Vm.CloseHistoryViewModel.Data.First();
            cell.BindingContext = row;
            var texts = cell.View.Descendants().OfType<Label>().Select(l => l.Text).ToList();
            Assert.Contains(row.ScriptName, texts);
            Assert.Contains($"Account : {row.Account}", texts);
            // Picking a group covers its scripts: each row's script must be a child of the Forex
            // group.
            Assert.All(Vm.CloseHistoryViewModel.Data, row => Assert.True(ApplicationManager.CurrencyIsChild(row.PosCurrencyID, forex.Id)));
        }

        [Fact]
        public void Net_close_history() => Shows<NetCloseHistoryResultPage>(Run("Net Close History"));

        [Fact]
        public void Detailed_open_history() => Shows<OpenHistoryResultPage>(Run("Detailed Open History"));

        [Fact]
        public void Net_open_history() => Shows<NetOpenHistoryResultPage>(Run("Net Open History"));

        [Fact]
        public void Pending_orders() => Shows<PendingOrdersHistoryResultPage>(Run("Pending Orders"));

        [Fact]
        public void Detailed_financial_standing_lists_clients_only()
        {
            Shows<FSHistoryResultPage>(Run("Detailed Financial Standing"));
            // Every row's user, looked up in ApplicationManager.Users, must be a client.
            Assert.All(Vm.FSHistoryPageViewModel.Data, row => Assert.Equal(Enums.UsersTypes_Enum.Client, ApplicationManager.Users[row.UserId].UserType));
        }

        [Fact]
        public void Net_financial_standing() => Shows<NetFSHistoryResultPage>(Run("Net Financial Standing"));

        [Fact]
        public void Login_history() => Shows<LoginHistoryResultPage>(Run("Login History"));

        [Fact]
        public void Open_robo_orders() => Shows<OpenRoboHistoryResultPage>(Run("Open Robo Order History"));

        [Fact]
        public void Close_robo_orders() => Shows<CloseRoboHistoryResultPage>(Run("Close Robo Order History"));

        [Fact]
        public void A_report_needs_a_node_and_says_when_there_is_nothing()
        {
            // With both flags off, the two-day range in 2001 is expected to hold no data, so a
            // toast is shown instead of a result page.
            Run("Login History", vm => { vm.FromBeginningChecked = false; vm.TillNowChecked = false; vm.FromDate = new DateTime(2001, 1, 1); vm.ToDate = new DateTime(2001, 1, 2); });
            Assert.Equal("No data to display", Head.Messages.LastToast);

            var box = Head.Find<StackLayout>("InputsStackLayout").Descendants().OfType<AutoSuggestBox>().First(b => b.StyleId == "UserBox");
            // Typing "zz" leaves the user box without a chosen node, so submitting must show
            // "Select user please".
            Head.Ui(() => box.Type("zz"));
            Head.Ui(() => ((ICommand)((dynamic)box.BindingContext).SubmitCommand).Execute(null));
            Assert.Equal("Select user please", Head.Messages.LastToast);
        }
    }
}
