/*
 * Drives the session lifecycle end to end through the Head test helper, then reads the static
 * ApplicationManager and its view model locator to see what login, broker choice and logout left
 * behind. Each test either logs in itself or starts from the login page. Any test that changes
 * shared static state, such as the selected broker, restores it before it ends. Pushes from the
 * back office are simulated by publishing a reflection message and then polling with WaitFor,
 * because the app handles them off the test thread.
 */
using System.Linq;
using Backoffice_Mobile.Classes;
using Backoffice_Mobile.Views;
using Backoffice_Mobile.ViewsModels;
using Xamarin.Forms;
using Xamarin.Forms.Platform.StandIn;
using Xunit;
using static Backoffice_Mobile.Classes.Enums;

namespace Backoffice_Mobile.Tests
{
    /// <summary>
    /// Login, choosing a broker, logout: the session's start and end.
    /// </summary>
    public class SessionTests
    {
        [Fact]
        public void A_dealer_logs_in_to_quotes_with_the_tree_the_policy_and_the_live_feed()
        {
            // Logs in with the helper's default dealer credentials; the remember-me test shows
            // them as dealer and dealer123.
            Head.LogIn();

            Assert.IsType<QuotesPage>(Head.Page);
            // The shell view model holds the header texts and the menu visibility flags that the
            // user's rights set; all three being true means this user sees reports, live users and
            // money transactions.
            var shell = ApplicationManager.viewModelLocator.AppShellViewModel;
            Assert.Equal("Ark Technologies Demo", shell.CompnayName);
            Assert.Equal("Daniel Dealer", shell.UserDescription);
            Assert.True(shell.ReportsVisibility && shell.LiveUsersVisibility && shell.MoneyTransactionsVisibility);
            // Login also loads the user tree, the scripts, the clients and the summaries, so each
            // must already hold data when LogIn returns.
            Assert.Equal(110, ApplicationManager.RootNode.Id);
            Assert.NotEmpty(ApplicationManager.Scripts);
            Assert.NotEmpty(ApplicationManager.viewModelLocator.AccountsViewModel.ClientsDictionary.Values);
            Assert.NotEmpty(Head.LiveUsers(live => live.ToList()));
            Assert.NotEmpty(ApplicationManager.viewModelLocator.ClosedSummaryViewModel.ClosedSummaryDictionary.Values);
            Assert.NotEmpty(ApplicationManager.viewModelLocator.OpenedSummaryViewModel.OpenedSummaryDictionary.Values);
            Assert.NotEmpty(ApplicationManager.viewModelLocator.LiveTransactionsViewModel.LiveTransactionsDictionary);
            // The two policy dictionaries fill after LogIn returns, so they are polled rather than
            // read once.
            Assert.True(Head.WaitFor(() => ApplicationManager.appUser.ClientScriptsPoliciesDicc.Count > 0 && ApplicationManager.appUser.AgentCommissionPoliciesDicc.Count > 0));

            // Subscribed: a client's login published by the back office reaches Live Users.
            Head.Publish("dealers_reflection", new { functionToken = Reflections_Enum.Login_Client_Office, affectedId = 121, data = new { userId = 121, redisKey = "session-of-121", ipAddress = "10.0.0.9", deviceType = "web", loginTime = "2024-03-09 10:00:00" } });
            // The push is handled asynchronously, so the new session is awaited by its redis key.
            Assert.True(Head.WaitFor(() => Head.LiveUsers(live => live.Any(u => u.RedisKey == "session-of-121"))));
        }

        [Fact]
        public void A_second_login_offers_only_the_reports_of_the_new_dealers_policy()
        {
            Head.LogIn();
            Head.Menu("Reports");
            // The first dealer's policy allows 15 report types.
            Assert.Equal(15, ApplicationManager.viewModelLocator.ReportsViewModel.ReportsTypes.Count);

            // Logging in again as another user must rebuild the report list rather than keep the
            // first login's 15 entries.
            Head.LogIn("cashier", "cashier123");
            Head.Menu("Reports");

            // The new page's own binding context is read, so the check covers what that page
            // shows.
            var reports = (ReportsPageViewModel)Head.Page.BindingContext;
            Assert.Equal(new[] { "Transactions", "Money Transactions", "Detailed Financial Standing", "Net Financial Standing" }, reports.ReportsTypes.Select(r => r.Description));
        }

        [Fact]
        public void Login_refusals_say_why_and_leave_nobody_signed_in()
        {
            // Empty fields are refused before any server call and wrong credentials by the server;
            // each refusal appears as an alert whose text begins with the page title.
            var login = Head.LoginPage();
            login.Username = "";
            login.Password = "";
            // The command runs through Head.Ui so the alert it raises is recorded before LastAlert
            // is read.
            Head.Ui(() => login.LoginCommand.Execute(null));
            Assert.Equal("Login: Please fill all fields", Head.LastAlert);

            login.Username = "dealer";
            login.Password = "wrong";
            Head.Ui(() => login.LoginCommand.Execute(null));
            Assert.Equal("Login: Invalid username or password", Head.LastAlert);

            // The licence check stays in force: a good login without it is logged out again.
            login.Password = "dealer123";
            Head.Ui(() => login.LoginCommand.Execute(null));
            Assert.StartsWith("Ark Technologies Demo: You don't have the license", Head.LastAlert);
            // A null user together with the login page shows that the session opened by the good
            // credentials was ended again.
            Assert.Null(ApplicationManager.appUser);
            Assert.IsType<LoginPage>(Head.Page);
        }

        [Fact]
        public void Remember_me_fills_the_login_again_when_the_app_starts_again()
        {
            Head.LogIn(rememberMe: true);
            Head.Menu("Logout");

            // A new view model acts as the restart: its constructor must read back the saved
            // credentials and server, which logout keeps when remember me was set.
            var restarted = new LoginPageViewModel();

            Assert.Equal("dealer", restarted.Username);
            Assert.Equal("dealer123", restarted.Password);
            Assert.Equal("Ark Technologies Demo", restarted.SelectedServer);
            Assert.True(restarted.RememberMe);
        }

        [Fact]
        public void Choosing_a_broker_searches_the_list_and_rebuilds_the_factory_on_its_server()
        {
            var login = Head.LoginPage();
            // Tapping the server entry opens the broker list page.
            Head.Ui(() => login.ServersEntryTapGestureRecognizerCommand.Execute(null));
            var servers = (ServersPageViewModel)Head.Page.BindingContext;
            // The current factory is kept so the test can later show that choosing a broker
            // replaces it.
            var factory = ApplicationManager._ArkFactory;

            Head.Ui(() => servers.RefreshServersCommand.Execute(null));
            // Refresh must have finished and cleared IsRefreshing by the time the command returns;
            // two brokers are listed afterwards.
            Assert.False(servers.IsRefreshing);
            Assert.Equal(2, ApplicationManager.Brokers.Count);
            // "nw" matches no broker, and no match leaves SearchResults null rather than empty;
            // "NORTH" still matches, so case is ignored.
            servers.SearchText = "nw";
            Assert.Null(servers.SearchResults);
            servers.SearchText = "NORTH";
            Assert.Equal(new[] { "Northwind Brokers" }, servers.SearchResults);

            // Setting the selection navigates back to login and makes the chosen broker current
            // for the whole app.
            Head.Ui(() => servers.SelectedItem = "Northwind Brokers");
            try
            {
                Assert.IsType<LoginPage>(Head.Page);
                Assert.Equal("Northwind Brokers", login.SelectedServer);
                Assert.Equal("Northwind Brokers", ApplicationManager.viewModelLocator.AppShellViewModel.CompnayName);
                Assert.NotSame(factory, ApplicationManager._ArkFactory);
            }
            finally
            {
                // ApplicationManager is static and shared by every test, so the default broker and
                // a factory for it are restored even when an assertion fails.
                Head.Ui(() => ApplicationManager.InitializeSelectedBroker("Ark Technologies Demo"));
                login.SelectedServer = "Ark Technologies Demo";
            }
        }

        [Fact]
        public async System.Threading.Tasks.Task Logout_from_the_flyout_ends_the_session_and_clears_the_app()
        {
            Head.LogIn();

            // Logout is chosen from the flyout menu, as a user would choose it.
            Head.Menu("Logout");

            Assert.IsType<LoginPage>(Head.Page);
            Assert.Null(ApplicationManager.appUser);
            Assert.Empty(Head.LiveUsers(live => live.ToList()));
            // A server call after logout must fail, which shows the server no longer accepts the
            // ended session as well as the local state being cleared.
            var afterLogout = await ApplicationManager._ArkFactory.AdminService.GetUsersAsync();
            Assert.False(afterLogout.Success);
        }

        [Fact]
        public void A_disconnect_for_this_session_sends_the_app_to_login_with_session_expired()
        {
            Head.LogIn();

            // The reflection carries this user's own id and redis key, which is what makes the app
            // treat it as its own session being disconnected.
            Head.Publish("dealers_reflection", new { functionToken = Reflections_Enum.Disconnect_Dealer_Department, affectedId = ApplicationManager.appUser.Id, data = new { redisKey = ApplicationManager.appUser.RedisKey } });

            Assert.True(Head.WaitFor(() => ApplicationManager.appUser == null && Head.Page is LoginPage));
            // The expiry toast is polled separately because it may appear after the navigation.
            Assert.True(Head.WaitFor(() => Head.Messages.LastToast == "Session Has Expired"));
        }
    }
}
