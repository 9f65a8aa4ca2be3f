/*
 * Builds the four tabs of a closed-report pager in the fixed order S1, S2, D1, D2, and refreshes
 * them together. For each tab the dealer policy value SummaryClosedReportWillBeOpen picks the
 * view: when it equals that tab's title the tab gets ClosedSummaryView or ClosedDetailedView,
 * otherwise the matching Open variant. Since the policy is one string, at most one tab gets the
 * non-Open view. The constructor reads ApplicationManager.appUser, so a user must already be set
 * when the pager is created.
 */
using Backoffice_Mobile.Classes;

namespace Backoffice_Mobile.ViewsModels
{
    public class ClosedSummaryPagerPageViewModel : BasePageViewModel
    {

        public ClosedSummaryPagerPageViewModel()
        {
            // Example: a policy value of "S2" gives S1 a ClosedSummaryOpenView, S2 a
            // ClosedSummaryView, and both D tabs a ClosedDetailedOpenView.
            if (ApplicationManager.appUser.DealerGenericPolicy.SummaryClosedReportWillBeOpen == "S1")
            {
                // Each tab carries the same flag in both branches: S1 IsEur, S2 and D1 IsNis, D2
                // IsDev.
                Pages.Add(new PagerMenuItem()
                {
                    Title = "S1",
                    View = new ClosedSummaryView() { IsEur = true },
                });
            }
            else
            {
                Pages.Add(new PagerMenuItem()
                {
                    Title = "S1",
                    View = new ClosedSummaryOpenView() { IsEur = true },
                });
            }
            if (ApplicationManager.appUser.DealerGenericPolicy.SummaryClosedReportWillBeOpen == "S2")
            {
                Pages.Add(new PagerMenuItem()
                {
                    Title = "S2",
                    View = new ClosedSummaryView() { IsNis = true },
                });
            }
            else
            {
                Pages.Add(new PagerMenuItem()
                {
                    Title = "S2",
                    View = new ClosedSummaryOpenView() { IsNis = true },
                });
            }
            if (ApplicationManager.appUser.DealerGenericPolicy.SummaryClosedReportWillBeOpen == "D1")
            {
                Pages.Add(new PagerMenuItem()
                {
                    Title = "D1",
                    View = new ClosedDetailedView() { IsNis = true },
                });
            }
            else
            {
                Pages.Add(new PagerMenuItem()
                {
                    Title = "D1",
                    View = new ClosedDetailedOpenView() { IsNis = true },
                });
            }
            if (ApplicationManager.appUser.DealerGenericPolicy.SummaryClosedReportWillBeOpen == "D2")
            {
                Pages.Add(new PagerMenuItem()
                {
                    Title = "D2",
                    View = new ClosedDetailedView() { IsDev = true },
                });
            }
            else
            {
                Pages.Add(new PagerMenuItem()
                {
                    Title = "D2",
                    View = new ClosedDetailedOpenView() { IsDev = true },
                });
            }

        }

        /// <summary>
        /// Passes the same open flag to all four shared view-model instances, in tab order,
        /// whichever view type each tab was given.
        /// </summary>
        public void RefreshData(bool open)
        {
            ClosedSummaryViewModel.Instace.SyncClosedSummary(open);
            ClosedSummaryOpenViewModel.Instace.SyncClosedSummary(open);
            ClosedDetailedViewModel.Instace.SyncClosedSummary(open);
            ClosedDetailedOpenViewModel.Instace.SyncClosedSummary(open);
        }
    }
}
