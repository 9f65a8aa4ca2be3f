/*
 * Covers the quotes list, hiding and showing scripts, script details, and the script reflections
 * and price ticks that arrive over Redis. Row finds a script by name in the quotes view model.
 * Ticks are published as JSON arrays on "messageQueue" and reflections on "dealers_reflection",
 * and each is awaited with Head.WaitFor. The last test starts its own redis-server on port 6390
 * after login, to show that quotes still arrive when Redis comes up late.
 */
using System.Diagnostics;
using System.Linq;
using Backoffice_Mobile.Classes;
using Backoffice_Mobile.Items;
using Backoffice_Mobile.Views;
using Backoffice_Mobile.ViewsModels;
using Newtonsoft.Json;
using StackExchange.Redis;
using Xamarin.Forms;
using Xamarin.Forms.Platform.StandIn;
using Xunit;
using static Backoffice_Mobile.Classes.Enums;

namespace Backoffice_Mobile.Tests
{
    /// <summary>
    /// Quotes, show/hide scripts, script details, and the script reflections.
    /// </summary>
    public class QuotesTests
    {
        static QuotesPageViewModel Quotes => ApplicationManager.viewModelLocator.QuotesViewModel;

        /// <summary>
        /// First throws if no script has that name.
        /// </summary>
        static ScriptItem Row(string name) => Quotes.ScriptItems.Values.First(x => x.Name == name);

        [Fact]
        public void Quotes_move_with_the_feed_filter_by_name_and_open_a_script_from_its_action_sheet()
        {
            Head.LogIn();
            var page = (QuotesPage)Head.Page;
            var list = page.FindByName<ListView>("QoutesListView");
            var eurusd = Row("EURUSD");
            var bid = eurusd.Bid;

            // The bid captured before waiting must be changed by the live feed within ten seconds,
            // and the colour must then be the up or the down colour.
            Assert.True(Head.WaitFor(() => eurusd.Bid != bid));
            Assert.Contains(eurusd.BidColor, new[] { AppColors.UpColor, AppColors.DownColor });

            var search = Shell.GetSearchHandler(page);
            Head.Ui(() => { search.Query = ""; search.Query = "E"; search.Query = "eur"; });
            var shown = list.ItemsSource.Cast<ScriptItem>().ToList();
            // Both EUR scripts are expected for "eur"; the names are sorted so list order does not
            // matter.
            Assert.Equal(new[] { "EURJPY", "EURUSD" }, shown.Select(x => x.Name).OrderBy(x => x));

            // The answer is queued before the tap, so the action sheet the tap raises picks
            // "Details".
            HeadlessPlatform.ActionSheetAnswers.Enqueue("Details");
            Head.Ui(() => list.NotifyRowTapped(shown.IndexOf(eurusd), null));

            Assert.Equal(new[] { "Manual New Position", "Details" }, HeadlessPlatform.ActionSheets.Last().Buttons);
            Assert.IsType<ScriptDetailsPage>(Head.Page);
            // The details page must receive the tapped script's Id, not just any script.
            Assert.Equal(eurusd.Id, ((ScriptDetailsPage)Head.Page).MWScriptId);
        }

        [Fact]
        public void Script_details_show_the_cached_script_named_by_the_route()
        {
            Head.LogIn();

            // Opens the details route with the script id as a query parameter; the view model then
            // fills its fields from the cached script.
            Head.Ui(() => Shell.Current.GoToAsync($"ScriptDetailsPage?MWScriptId={Row("XAUUSD").Id}"));

            var details = (ScriptDetailsPageViewModel)Head.Page.BindingContext;
            Assert.Equal("XAUUSD", details.Title);
            Assert.Equal("Gold / US Dollar", details.Description);
            Assert.Equal("Metals (Group)", details.Parent);
            // DecimalDigits is shown as a step, "0.01", and ContractSize as text.
            Assert.Equal("0.01", details.DecimalDigits);
            Assert.Equal("100", details.ContractSize);
        }

        [Fact]
        public void Hidden_scripts_leave_the_quotes_and_stay_hidden_when_the_app_starts_again()
        {
            Head.LogIn();
            var page = (QuotesPage)Head.Page;
            // The first toolbar item on the quotes page opens the show/hide page.
            Head.Ui(() => ((IMenuItemController)page.ToolbarItems[0]).Activate());
            var showHide = (ShowHideScriptsPageViewModel)Head.Page.BindingContext;
            var list = Head.Page.FindByName<ListView>("ShowHideScriptsListView");

            Head.Ui(() => Head.Page.FindByName<SearchBar>("ShowHideScriptsSearchBar").Text = "metals");
            // "metals" matches by group, and the two scripts come back in this order.
            Assert.Equal(new[] { "XAGUSD", "XAUUSD" }, list.ItemsSource.Cast<ShowHideScriptItem>().Select(x => x.Name));
            // The first toolbar item on the show/hide page checks every item of the Metals group.
            Head.Ui(() => ((IMenuItemController)Head.Page.ToolbarItems[0]).Activate());
            Assert.All(showHide.Items.Where(x => x.ParentName == "Metals"), x => Assert.True(x.Checked));
            // Row 0, XAGUSD, is tapped to clear its check before saving.
            Head.Ui(() => list.NotifyRowTapped(0, null));
            Head.Ui(() => showHide.SaveCommand.Execute(null));

            Assert.IsType<QuotesPage>(Head.Page);
            Assert.DoesNotContain(Quotes.VisibleScriptItems.Values, x => x.Name == "XAGUSD");
            Assert.Contains(Quotes.VisibleScriptItems.Values, x => x.Name == "XAUUSD");

            // A new view model reads the visible scripts back from preferences, so XAGUSD must
            // still be hidden after a restart.
            var restarted = new QuotesPageViewModel();
            restarted.BindQuotes();
            Assert.DoesNotContain(restarted.VisibleScriptItems.Values, x => x.Name == "XAGUSD");

            // Stores every script id as visible again, so later tests see all scripts.
            ApplicationManager.SetPreference(PreferenceKeys.VisibleScriptsKey, string.Join(",", Quotes.ScriptItems.Keys));
        }

        [Fact]
        public void Script_reflections_add_update_and_delete_scripts_and_zero_prices_are_ignored()
        {
            Head.LogIn();
            var forex = ApplicationManager.GetScriptByName("Forex").Id;
            // With no stored list of visible scripts, the new script 901 is expected to be visible
            // once BindVisibleQuotes runs.
            ApplicationManager.SetPreference(PreferenceKeys.VisibleScriptsKey, null);

            // affectedId is the Forex group, which is also the new script's parent.
            Head.Publish("dealers_reflection", new { functionToken = Reflections_Enum.New_Currency, affectedId = forex, data = new { id = 901, name = "NZDUSD", currencyTypeId = ScriptType_Enum.Script, parentId = forex, decimalDigits = 5 } });
            Assert.True(Head.WaitFor(() => Quotes.ScriptItems.ContainsKey(901)));
            Head.Ui(Quotes.BindVisibleQuotes);
            Assert.True(Quotes.VisibleScriptItems.ContainsKey(901));

            Head.Publish("messageQueue", new[] { new { ID = 901, Bid = 0.61m, Ask = 0.62m, High = 0.63m, Low = 0.6m } });
            Assert.True(Head.WaitFor(() => Quotes.ScriptItems[901].Ask == 0.62m));
            // Zero Bid, High and Low must be ignored, keeping 0.61 and 0.63, while Ask moves to
            // 0.64.
            Head.Publish("messageQueue", new[] { new { ID = 901, Bid = 0m, Ask = 0.64m, High = 0m, Low = 0m } });
            Assert.True(Head.WaitFor(() => Quotes.ScriptItems[901].Ask == 0.64m));
            Assert.Equal(0.61m, Quotes.ScriptItems[901].Bid);
            Assert.Equal(0.63m, Quotes.ScriptItems[901].High);
            // Spread is expected in steps of the fifth decimal: Ask 0.6101 minus the kept Bid 0.61
            // is 0.0001, which is 10 steps of 0.00001.
            Head.Publish("messageQueue", new[] { new { ID = 901, Bid = 0m, Ask = 0.6101m, High = 0m, Low = 0m } });
            Assert.True(Head.WaitFor(() => Quotes.ScriptItems[901].Spread == 10));

            Head.Publish("dealers_reflection", new { functionToken = Reflections_Enum.Update_Currency, affectedId = 901, data = new { id = 901, name = "NZDUSD", currencyTypeId = ScriptType_Enum.Script, parentId = forex, decimalDigits = 4, description = "Kiwi" } });
            // The update also changes decimalDigits to 4, but only the new description is checked.
            Assert.True(Head.WaitFor(() => ApplicationManager.Scripts[901].Description == "Kiwi"));

            Head.Publish("dealers_reflection", new { functionToken = Reflections_Enum.Delete_Currency, affectedId = 901 });
            Assert.True(Head.WaitFor(() => !ApplicationManager.Scripts.ContainsKey(901) && !Quotes.ScriptItems.ContainsKey(901)));
        }

        [Fact]
        public void Quotes_arrive_when_redis_comes_up_after_the_login()
        {
            // The login page is opened first so SelectedBroker is loaded before its RedisURL is
            // changed.
            Head.LoginPage();
            var broker = ApplicationManager.SelectedBroker;
            var redisUrl = broker.RedisURL;
            // Nothing listens on port 6390 yet, so the login below runs without Redis.
            broker.RedisURL = "127.0.0.1:6390";
            Process redis = null;
            try
            {
                Head.LogIn();
                // An empty --save and appendonly no keep this server from writing data files.
                redis = Process.Start(new ProcessStartInfo("redis-server") { ArgumentList = { "--bind", "127.0.0.1", "--port", "6390", "--save", "", "--appendonly", "no" }, RedirectStandardOutput = true });
                // abortConnect=false makes Connect return while the server is still starting;
                // IsConnected is checked in the loop instead.
                using var late = ConnectionMultiplexer.Connect("127.0.0.1:6390,abortConnect=false");
                var eurusd = Row("EURUSD");
                var quote = JsonConvert.SerializeObject(new[] { new { ID = eurusd.Id, Bid = 0m, Ask = 7.5m, High = 0m, Low = 0m } });

                // The tick is republished on every poll, for up to 30 seconds, because a message
                // sent before the app has subscribed would be lost.
                Assert.True(Head.WaitFor(() =>
                {
                    if (late.IsConnected)
                    {
                        late.GetSubscriber().Publish(RedisChannel.Literal("messageQueue"), quote);
                    }
                    return eurusd.Ask == 7.5m;
                }, 30));
            }
            finally
            {
                // The broker URL is restored and the server killed even when the wait fails.
                broker.RedisURL = redisUrl;
                redis?.Kill();
            }
        }
    }
}
