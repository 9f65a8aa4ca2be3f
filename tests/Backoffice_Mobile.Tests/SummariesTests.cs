/*
 * Drives the app end to end through the Head helper, which logs in, navigates, runs actions on the
 * UI thread and publishes messages, then checks the closed and opened summary view models held by
 * the shared locator. The first two tests search, expand and reload the closed summary for a
 * chosen or a custom period. The third publishes a sequence of dealer reflections for one currency
 * and tracks buy amounts moving between the two summaries. Each test logs in first, because they
 * all read the same view models through the locator.
 */
using System;
using System.Linq;
using Backoffice_Mobile.Classes;
using Backoffice_Mobile.Items;
using Backoffice_Mobile.Views;
using Backoffice_Mobile.ViewsModels;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xunit;
using static Backoffice_Mobile.Classes.Enums;

namespace Backoffice_Mobile.Tests
{
    /// <summary>
    /// The closed summary and its period, and the position reflections that move amounts
    /// between the opened and the closed summary.
    /// </summary>
    public class SummariesTests
    {
        /// <summary>
        /// Read from the locator on every access, so each use sees whatever instance the app
        /// currently holds.
        /// </summary>
        static ClosedSummaryPageViewModel Closed => ApplicationManager.viewModelLocator.ClosedSummaryViewModel;

        static OpenedSummaryPageViewModel Opened => ApplicationManager.viewModelLocator.OpenedSummaryViewModel;

        /// <summary>
        /// Total deal count over all rows, used to show that a wider period loaded more deals.
        /// </summary>
        static long Deals => Closed.ClosedSummaryDictionary.Values.Sum(x => x.Deals);

        [Fact]
        public void The_closed_summary_searches_expands_and_reloads_for_a_chosen_period()
        {
            Head.LogIn();
            Head.Menu("Closed Summary");
            var page = (ClosedSummaryPage)Head.Page;
            // Falls back to reading the page's non-public field by reflection when the name lookup
            // returns null.
            var list = page.FindByName<ListView>("ClosedSummaryListView") ?? (ListView)typeof(ClosedSummaryPage).GetField("ClosedSummaryListView", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(page);
            var lastDay = Deals;
            var row = Closed.ClosedSummaryDictionary.Values.First();

            var search = Shell.GetSearchHandler(page);
            // Clearing the query, then typing a one-letter prefix, then the lowercase full name;
            // the assertion below expects the lowercase name to still match the row.
            Head.Ui(() => { search.Query = ""; search.Query = row.CurrencyName.Substring(0, 1); search.Query = row.CurrencyName.ToLower(); });
            Assert.Contains(row, list.ItemsSource.Cast<ClosedSummaryItem>());
            // Tapping the first row of the filtered list is expected to expand that same item.
            Head.Ui(() => list.NotifyRowTapped(0, null));
            Assert.True(list.ItemsSource.Cast<ClosedSummaryItem>().First().IsExpanded);

            // The first toolbar item opens the period page, whose binding context is the period
            // view model.
            Head.Ui(() => ((IMenuItemController)page.ToolbarItems[0]).Activate());
            var period = (SpeceficPeriodPageViewModel)Head.Page.BindingContext;
            period.SelectedPeriod = period.Periods.First(p => p.Type == Enums.Periods_Enum.AllHistory);
            Head.Ui(() => period.SubmitCommand.Execute(null));

            Assert.IsType<ClosedSummaryPage>(Head.Page);
            // All history must hold strictly more deals than the default period shown before.
            Assert.True(Deals > lastDay);
        }

        [Fact]
        public void A_custom_period_must_run_forward_and_reloads_that_range()
        {
            Head.LogIn();
            Head.Menu("Closed Summary");
            Head.Ui(() => Shell.Current.GoToAsync("SpeceficPeriodPage"));
            var period = (SpeceficPeriodPageViewModel)Head.Page.BindingContext;
            period.SelectedPeriod = period.Periods.First(p => p.Type == Enums.Periods_Enum.SpeceifecPeriod);
            Assert.True(period.IsCustomPeriod);

            period.FromDate = DateTime.Today;
            // A To date three days before the From date is expected to be rejected with a toast,
            // leaving the period page open.
            period.ToDate = DateTime.Today.AddDays(-3);
            Head.Ui(() => period.SubmitCommand.Execute(null));
            Assert.Equal("From date must be less than To date!", Head.Messages.LastToast);
            Assert.IsType<SpeceficPeriodPage>(Head.Page);

            // A one-year range from five to four years ago is expected to hold no deals, so the
            // reloaded dictionary is empty.
            period.FromDate = DateTime.Today.AddYears(-5);
            period.ToDate = DateTime.Today.AddYears(-4);
            Head.Ui(() => period.SubmitCommand.Execute(null));
            Assert.IsType<ClosedSummaryPage>(Head.Page);
            Assert.Empty(Closed.ClosedSummaryDictionary.Values);
        }

        [Fact]
        public void Position_reflections_move_amounts_between_the_opened_and_the_closed_summary()
        {
            Head.LogIn();
            var id = ApplicationManager.GetScriptByName("GBPUSD").Id;
            // Both readers return 0 when the currency has no row, so the baselines work even when
            // the currency is absent.
            decimal Open() => Opened.OpenedSummaryDictionary.ContainsKey(id) ? Opened.OpenedSummaryDictionary[id].BuyAmountsFirst : 0;
            decimal Shut() => Closed.ClosedSummaryDictionary.ContainsKey(id) ? Closed.ClosedSummaryDictionary[id].BuyAmountsFirst : 0;
            var open = Open();
            var shut = Shut();
            var avg = Closed.ClosedSummaryDictionary.ContainsKey(id) ? Closed.ClosedSummaryDictionary[id].BuyOpenAvgPrice : 0;
            // Every reflection is wrapped with its token and affected user 121, whose positions
            // the summaries track.
            void Send(Reflections_Enum token, object data) => Head.Publish("dealers_reflection", new { functionToken = token, affectedId = 121, data });
            // Builds the payload that closes part of buy ticket 1 into ticket 2 at 1.28, with an
            // open price of 1.27.
            object Close(decimal amount) => new { openTicketId = 1, closeTicketId = 2, closeAmount = amount, closePrice = 1.28m, refCurrencyClosePrice = 1m, userId = 121, currencyId = id, posType = NewPosition_Enum.Buy, openPrice = 1.27m };

            Send(Reflections_Enum.Manual_Open_Position, new { ticketId = 1, posCurrencyId = id, posAmount = 3m, posPrice = 1.27m, posType = NewPosition_Enum.Buy, userId = 121 });
            Assert.True(Head.WaitFor(() => Open() == open + 3));
            Send(Reflections_Enum.Update_Open_Position, new { ticketId = 1, posCurrencyId = id, oldPosAmount = 3m, newPosAmount = 5m, oldPosPrice = 1.27m, newPosPrice = 1.27m, oldPosType = NewPosition_Enum.Buy, newPosType = NewPosition_Enum.Buy, userId = 121 });
            Assert.True(Head.WaitFor(() => Open() == open + 5));
            Send(Reflections_Enum.Manual_Close_Position, Close(1));
            Assert.True(Head.WaitFor(() => Open() == open + 4 && Shut() == shut + 1));
            // The average is weighted by amount. For example, shut 3 at average 1.25 plus 1 at
            // 1.27 gives (3.75 + 1.27) / 4 = 1.255.
            Assert.Equal((shut * avg + 1.27m) / (shut + 1), Closed.ClosedSummaryDictionary[id].BuyOpenAvgPrice);
            Send(Reflections_Enum.Update_Close_Position, new { openTicketId = 1, closeTicketId = 2, oldCloseAmount = 1m, newCloseAmount = 2m, oldClosePrice = 1.28m, newClosePrice = 1.28m, userId = 121, currencyId = id, posType = NewPosition_Enum.Buy, openPrice = 1.27m });
            Assert.True(Head.WaitFor(() => Open() == open + 3 && Shut() == shut + 2));
            // Deleting the 2-unit close moves both units back to the open summary.
            Send(Reflections_Enum.Delete_Close_Position, Close(2));
            Assert.True(Head.WaitFor(() => Open() == open + 5 && Shut() == shut));
            // The hedge closes 1 unit on each side, but only the buy amounts are read here.
            Send(Reflections_Enum.Close_Market_By_Hedge, new { userId = 121, currencyId = id, posType1 = NewPosition_Enum.Buy, posType2 = NewPosition_Enum.Sell, closeAmountTicketId1 = 1m, closeAmountTicketId2 = 1m, openPrice1 = 1.27m, openPrice2 = 1.27m, closePriceTicketId1 = 1.28m, closePriceTicketId2 = 1.28m });
            Assert.True(Head.WaitFor(() => Open() == open + 4 && Shut() == shut + 1));
            var replayed = JsonConvert.SerializeObject(new { functionToken = Reflections_Enum.Manual_Close_Position, affectedId = 121, data = Close(1) });
            // Deleting the open position is expected to remove what remains open and to replay the
            // embedded 1-unit close, so the closed amount ends 2 above its baseline.
            Send(Reflections_Enum.Delete_Open_Position, new { ticketId = 1, currencyId = id, posType = NewPosition_Enum.Buy, posOpenAmount = 3m, openPrice = 1.27m, deleteCloseMarketingReflections = new[] { replayed } });
            Assert.True(Head.WaitFor(() => Open() == open && Shut() == shut + 2));

            // A position of a user outside the tree changes nothing.
            Head.Publish("dealers_reflection", new { functionToken = Reflections_Enum.Manual_Open_Position, affectedId = 999, data = new { posCurrencyId = id, posAmount = 7m, posPrice = 1.27m, posType = NewPosition_Enum.Buy, userId = 999 } });
            // A zero-amount close for user 121 is published after the outside user's message, so
            // the test has a later event to wait on before checking that the open amount is
            // unchanged.
            Head.Publish("dealers_reflection", new { functionToken = Reflections_Enum.Manual_Close_Position, affectedId = 121, data = Close(0) });
            Assert.True(Head.WaitFor(() => Closed.ClosedSummaryDictionary[id].Deals > 0));
            Assert.Equal(open, Open());
        }
    }
}
