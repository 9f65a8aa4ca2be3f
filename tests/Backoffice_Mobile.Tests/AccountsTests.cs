/*
 * Drives the signed-in app through its accounts trees, user reflections, the dealer's own policy,
 * notes, liquidation alerts, the amount-scale setting and live users. Each test signs in with
 * Head.LogIn. It then either works the UI on the UI thread through Head.Ui, or publishes a JSON
 * reflection on the "dealers_reflection" Redis channel through Send. After a publish it polls with
 * Head.WaitFor until the app's dictionaries or alerts show the change. The assertions rest on the
 * users the login loads, such as ids 111, 112, 120, 122 and 123, held in the app's static
 * ApplicationManager and view model locator.
 */
using System.Linq;
using Backoffice_Mobile.Classes;
using Backoffice_Mobile.Items;
using Backoffice_Mobile.Views;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Platform.StandIn;
using Xunit;
using static Backoffice_Mobile.Classes.Enums;

namespace Backoffice_Mobile.Tests
{
    /// <summary>
    /// Accounts and live users, with the user, session and policy reflections.
    /// </summary>
    public class AccountsTests
    {
        /// <summary>
        /// Read through the locator on every use, so it always gives the view models that
        /// ApplicationManager holds after the latest login.
        /// </summary>
        static ViewModelLocator Vm => ApplicationManager.viewModelLocator;

        /// <summary>
        /// The anonymous type's property names become the JSON keys, so functionToken, affectedId
        /// and data are sent exactly as spelled here; data is serialized as null when omitted.
        /// </summary>
        static void Send(Reflections_Enum token, long affectedId, object data = null) => Head.Publish("dealers_reflection", new { functionToken = token, affectedId, data });

        static AccountsPage Accounts()
        {
            Head.Menu("Accounts");
            // After the menu tap the shown page is either the AccountsPage itself or a child whose
            // Parent is; in any other case the cast throws InvalidCastException.
            return (AccountsPage)(Head.Page as AccountsPage ?? Head.Page.Parent);
        }

        [Fact]
        public void Accounts_show_both_trees_and_one_search_filters_each_tab()
        {
            Head.LogIn();
            var page = Accounts();
            var clients = page.FindByName<ListView>("ClientsListView");
            var dealers = page.FindByName<ListView>("DealersListView");
            // The client tree's text is expected to include the first name held in
            // ApplicationManager.Users, so both views must come from the same loaded user.
            Assert.Contains(Vm.AccountsViewModel.ClientsDictionary.Values, u => u.Id == 120 && u.DisplayText.Contains(ApplicationManager.Users[120].FirstName));
            // Assert.All also passes on an empty dictionary, so this checks only that no client or
            // other type slipped into the dealers tree.
            Assert.All(Vm.AccountsViewModel.DealersDictionary.Values, u => Assert.True(u.UserType == Enums.UsersTypes_Enum.Dealer || u.UserType == Enums.UsersTypes_Enum.Department));

            var search = Shell.GetSearchHandler(page);
            // The query is cleared and then typed step by step, so the handler sees each change;
            // one query filters both tabs.
            Head.Ui(() => { search.Query = ""; search.Query = "b"; search.Query = "branch"; });

            // Among clients only offices 111 and 112 match "branch"; the ids are sorted so the
            // check does not depend on list order.
            Assert.Equal(new long[] { 111, 112 }, clients.ItemsSource.Cast<UserItem>().Select(u => u.Id).OrderBy(x => x));
            Assert.Empty(dealers.ItemsSource);
        }

        [Fact]
        public void User_reflections_create_update_transfer_and_delete_accounts()
        {
            Head.LogIn();
            var clients = Vm.AccountsViewModel.ClientsDictionary;

            // affectedId is the parent office, 111, and matches the payload's parentId.
            Send(Reflections_Enum.Create_Client_Office, 111, new { id = 130, parentId = 111, userType = UsersTypes_Enum.Client, firstName = "Nina", lastName = "New", accountId = 130 });
            Assert.True(Head.WaitFor(() => clients.ContainsKey(130) && clients[130].DisplayText.Contains("Nina New")));
            // The payload carries only firstName, and the next check expects the stored last name
            // "New" to survive the update.
            Send(Reflections_Enum.Update_Client_Office, 130, new { id = 130, userType = UsersTypes_Enum.Client, firstName = "Nora" });
            Assert.True(Head.WaitFor(() => clients[130].DisplayText.Contains("Nora New")));
            Send(Reflections_Enum.Transfer_Client_Office, 130, new { newParentId = 112 });
            // A transfer is checked in ApplicationManager.Users, where ParentId changes from 111
            // to 112.
            Assert.True(Head.WaitFor(() => ApplicationManager.Users[130].ParentId == 112));
            Send(Reflections_Enum.Delete_Client_Office, 130);
            // A delete must remove the user from both the client tree and the global users
            // dictionary.
            Assert.True(Head.WaitFor(() => !clients.ContainsKey(130) && !ApplicationManager.Users.ContainsKey(130)));

            // Moved under a parent outside the tree: the office and its clients leave it.
            Send(Reflections_Enum.Transfer_Client_Office, 112, new { newParentId = 9999 });
            // Client 122 is expected to leave the tree along with its office 112, because parent
            // 9999 is not part of the tree.
            Assert.True(Head.WaitFor(() => !clients.ContainsKey(112) && !clients.ContainsKey(122)));
        }

        [Fact]
        public void A_change_of_the_dealers_own_policy_masks_names_and_reapplies_the_menus()
        {
            Head.LogIn();
            // Waits until the cached policies hold the dealer's own policy id, the one the update
            // below targets.
            Assert.True(Head.WaitFor(() => ApplicationManager.appUser.DealerGenericPoliciesDicc.ContainsKey(ApplicationManager.appUser.DealerGenericPolicy.Id)));
            var original = JObject.FromObject(ApplicationManager.appUser.DealerGenericPolicy);
            // Two separate snapshots: original stays untouched for the restore at the end, while
            // policy is edited.
            var policy = JObject.FromObject(ApplicationManager.appUser.DealerGenericPolicy);
            policy["canSeeClientNames"] = false;
            policy["canSeeOnlineSessionScreen"] = false;
            policy["canSeeReportLoginHistory"] = false;

            Send(Reflections_Enum.Update_Dealer_Generic_Policy, ApplicationManager.appUser.DealerGenericPolicy.Id, policy);

            // LiveUsersVisibility is expected to follow canSeeOnlineSessionScreen turning false.
            Assert.True(Head.WaitFor(() => !Vm.AppShellViewModel.LiveUsersVisibility));
            // With canSeeClientNames off, both the first and the last name of client 120 are
            // replaced by ApplicationManager.Stars.
            Assert.EndsWith($": {ApplicationManager.Stars} {ApplicationManager.Stars}", Vm.AccountsViewModel.ClientsDictionary[120].DisplayText);
            Assert.DoesNotContain(Shell.Current.Items, i => i.Title == "Live Users" && i.IsVisible);
            Assert.DoesNotContain(Vm.ReportsViewModel.ReportsTypes, r => r.Type == Enums.Reports_Enum.Login_History);

            // Given back, the policy brings the report back.
            Send(Reflections_Enum.Update_Dealer_Generic_Policy, ApplicationManager.appUser.DealerGenericPolicy.Id, original);
            // The same policy id is sent again with the first snapshot, and the Login History
            // report must reappear.
            Assert.True(Head.WaitFor(() => Vm.ReportsViewModel.ReportsTypes.Any(r => r.Type == Enums.Reports_Enum.Login_History)));
        }

        [Fact]
        public void Notes_liquidations_and_the_amount_scale_reach_the_dealer()
        {
            Head.LogIn();
            var me = ApplicationManager.appUser.Id;

            // The note for user 102 is published first on the same channel. The test expects it to
            // be handled, and dropped, by the time the dealer's own note raises its alert.
            Send(Reflections_Enum.Announce_Note, 102, new { noteSubject = "Not for me", noteBody = "-" });
            Send(Reflections_Enum.Announce_Note, me, new { noteSubject = "Desk", noteBody = "Close early today" });
            Assert.True(Head.WaitFor(() => HeadlessPlatform.Alerts.Any(a => a.Title == "Desk" && a.Message == "Close early today")));
            Assert.DoesNotContain(HeadlessPlatform.Alerts, a => a.Title == "Not for me");

            Send(Reflections_Enum.User_Liquidated, 120, new { userId = 120, userLiquidationPoint = 45.5m });
            // The point 45.5m is expected at the end of the message inside parentheses, as
            // "(45.5)".
            Assert.True(Head.WaitFor(() => HeadlessPlatform.Alerts.Any(a => a.Title == "User Liquidated" && a.Message.EndsWith("has been liquidated at point (45.5)"))));

            // The setting arrives with affectedId 0, and its value is the string "4", which must
            // end up as the number 4 in AmountScaleValue.
            Send(Reflections_Enum.Update_SpaceStation_Setting, 0, new { key = "amountscalevalue", value = "4" });
            Assert.True(Head.WaitFor(() => ApplicationManager.appUser.AmountScaleValue == 4));
        }

        [Fact]
        public void Live_users_follow_logins_logouts_and_disconnects_and_expand_on_tap()
        {
            Head.LogIn();
            // Opens Live Users first, so Head.Page is that page for the Find and search handler
            // used below.
            Head.Menu("Live Users");

            Send(Reflections_Enum.Login_Client_Office, 122, new { userId = 122, redisKey = "s-122", ipAddress = "10.1.1.1", deviceType = "web" });
            Send(Reflections_Enum.Login_Client_Office, 123, new { userId = 123, redisKey = "s-123", ipAddress = "10.1.1.2", deviceType = "web" });
            // User 999 is not among the loaded users; the check after the 122 update expects this
            // login to be ignored.
            Send(Reflections_Enum.Login_Client_Office, 999, new { userId = 999, redisKey = "s-999", ipAddress = "10.1.1.3", deviceType = "web" });
            // Head.LiveUsers reads under the view model's LockObj, because the Redis handler
            // changes the collection from another thread.
            Assert.True(Head.WaitFor(() => Head.LiveUsers(live => live.Any(u => u.RedisKey == "s-122") && live.Any(u => u.RedisKey == "s-123"))));
            Send(Reflections_Enum.Login_Client_Office, 122, new { userId = 122, redisKey = "s-122", ipAddress = "10.9.9.9", deviceType = "web" });
            // A second login with the same redis key must update the existing entry in place:
            // Single fails on a duplicate, and the IP must now be 10.9.9.9.
            Assert.True(Head.WaitFor(() => Head.LiveUsers(live => live.Single(u => u.RedisKey == "s-122").IpAddress == "10.9.9.9")));
            Assert.DoesNotContain(Head.LiveUsers(live => live.ToList()), u => u.RedisKey == "s-999");

            var list = Head.Find<ListView>("LiveUsersListView");
            var search = Shell.GetSearchHandler(Head.Page);
            var name = ApplicationManager.Users[123].FirstName;
            // Filters by the first name of user 123, typed step by step like the Accounts search.
            Head.Ui(() => { search.Query = ""; search.Query = name.Substring(0, 1); search.Query = name; });
            Assert.All(list.ItemsSource.Cast<LiveUserItem>(), u => Assert.Contains(name, u.DisplayText));
            // Tapping row 0 toggles IsExpanded on the first item of the filtered list.
            Head.Ui(() => list.NotifyRowTapped(0, null));
            Assert.True(list.ItemsSource.Cast<LiveUserItem>().First().IsExpanded);

            Send(Reflections_Enum.Logout_Client_Office, 122, new { redisKey = "s-122" });
            Send(Reflections_Enum.Disconnect_Client_Office, 123, new { redisKey = "s-123" });
            // Logout and disconnect each remove the entry whose redis key matches the payload.
            Assert.True(Head.WaitFor(() => Head.LiveUsers(live => !live.Any(u => u.RedisKey == "s-122" || u.RedisKey == "s-123"))));
        }
    }
}
