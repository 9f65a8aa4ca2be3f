/*
 * Builds the list of report types the signed-in user may open, selects the first one, and tells
 * the app shell whether the reports entry should appear at all. The constructor calls
 * FillReportTypesAccordingToGenericPolicy, which clears the selection and asks GetTypes for a
 * fresh list derived from the user's DealerGenericPolicy flags. It then selects the first item and
 * sets the shell's ReportsVisibility from the count. The same method can be called again later to
 * rebuild the list and selection from the current user.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using Backoffice_Mobile.Classes;
using Backoffice_Mobile.BLL.Results;
using static Backoffice_Mobile.Classes.Enums;
using Xamarin.Forms;

namespace Backoffice_Mobile.ViewsModels
{
    public class ReportsPageViewModel : BasePageViewModel
    {
        /// <summary>
        /// Replaced as a whole on each rebuild rather than edited in place.
        /// </summary>
        private ObservableCollection<ReportType> _ReportsTypes;
        private ReportType _SelectedReportType;

        public ReportsPageViewModel()
        {
            Title = "Reports";
            // If ApplicationManager.appUser is not set yet at construction, the list comes back
            // empty and ReportsVisibility is set to false.
            FillReportTypesAccordingToGenericPolicy();
        }

        internal void FillReportTypesAccordingToGenericPolicy()
        {
            try
            {
                // Clearing first means an empty new list leaves the selection null rather than
                // pointing at an item of the old list.
                SelectedReportType = null;
                ReportsTypes = GetTypes();
                if (ReportsTypes.Count > 0)
                {
                    // The default selection follows GetTypes' fixed order; for example, a user
                    // allowed only orders and login history gets Pending Orders preselected.
                    SelectedReportType = ReportsTypes.First();
                }
                // The shell's reports entry is shown only when at least one type is allowed, so a
                // null user or a failed GetTypes both give false here.
                ApplicationManager.viewModelLocator.AppShellViewModel.ReportsVisibility = ReportsTypes.Count > 0;
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
            }
        }

        /// <summary>
        /// Each policy flag adds its types in a fixed order, and that order decides the default
        /// selection. Four flags (open positions, close history, open history, financial standings)
        /// each add a Detailed/Net pair, so a user with every flag gets 15 entries.
        /// </summary>
        private ObservableCollection<ReportType> GetTypes()
        {
            try
            {
                ObservableCollection <ReportType> reportTypes = new ObservableCollection<ReportType>();
                // No user means no permissions, so an empty list is returned before any policy is
                // read.
                if (ApplicationManager.appUser == null)
                {
                    return reportTypes;
                }

                if (ApplicationManager.appUser.DealerGenericPolicy.canSeeReportTransactionsLog)
                {
                    reportTypes.Add(new ReportType(Reports_Enum.Transactions, "Transactions"));
                }
                if (ApplicationManager.appUser.DealerGenericPolicy.canSeeReportMoneyTransactions)
                {
                    reportTypes.Add(new ReportType(Reports_Enum.Money_Transactions, "Money Transactions"));
                }
                if (ApplicationManager.appUser.DealerGenericPolicy.canSeeReportUserDetails)
                {
                    reportTypes.Add(new ReportType(Reports_Enum.Users_Details, "Users Details"));
                }
                if (ApplicationManager.appUser.DealerGenericPolicy.canSeeReportOpenPositions)
                {
                    // One flag covers both the detailed and the net view of open positions; the
                    // same holds for the other paired entries below.
                    reportTypes.Add(new ReportType(Reports_Enum.Detailed_Open_Positions, "Detailed Open Positions"));
                    reportTypes.Add(new ReportType(Reports_Enum.Net_Open_Positions, "Net Open Positions"));
                }
                if (ApplicationManager.appUser.DealerGenericPolicy.canSeeReportCloseHistory)
                {
                    reportTypes.Add(new ReportType(Reports_Enum.Detailed_Close_History, "Detailed Close History"));
                    reportTypes.Add(new ReportType(Reports_Enum.Net_Close_History, "Net Close History"));
                }
                if (ApplicationManager.appUser.DealerGenericPolicy.canSeeReportOpenHistory)
                {
                    reportTypes.Add(new ReportType(Reports_Enum.Detailed_Open_History, "Detailed Open History"));
                    reportTypes.Add(new ReportType(Reports_Enum.Net_Open_History, "Net Open History"));
                }
                if (ApplicationManager.appUser.DealerGenericPolicy.canSeeReportOrders)
                {
                    reportTypes.Add(new ReportType(Reports_Enum.Pending_Orders, "Pending Orders"));
                }
                if (ApplicationManager.appUser.DealerGenericPolicy.canSeeReportFinancialStandings)
                {
                    reportTypes.Add(new ReportType(Reports_Enum.Detailed_FS, "Detailed Financial Standing"));
                    reportTypes.Add(new ReportType(Reports_Enum.Net_FS, "Net Financial Standing"));
                }
                if (ApplicationManager.appUser.DealerGenericPolicy.canSeeReportLoginHistory)
                {
                    reportTypes.Add(new ReportType(Reports_Enum.Login_History, "Login History"));
                }
                if (ApplicationManager.appUser.DealerGenericPolicy.canSeeReportOpenRoboOrders)
                {
                    reportTypes.Add(new ReportType(Reports_Enum.Open_Robo_Order_History, "Open Robo Order History"));
                }
                if (ApplicationManager.appUser.DealerGenericPolicy.canSeeReportCloseRoboOrders)
                {
                    reportTypes.Add(new ReportType(Reports_Enum.Close_Robo_Order_History, "Close Robo Order History"));
                }
                return reportTypes;
            }
            catch (Exception ex)
            {
                // If reading the policy throws partway, the partly filled list is discarded; the
                // empty list returned below makes FillReportTypesAccordingToGenericPolicy hide
                // reports.
                ApplicationManager.HandleException(ex, "Empty");
            }
            return new ObservableCollection<ReportType>();
        }

        public ObservableCollection<ReportType> ReportsTypes
        {
            get
            {
                return _ReportsTypes;
            }

            set
            {
                if (_ReportsTypes != value)
                {
                    SetProperty(ref _ReportsTypes, value);
                }
            }
        }

        public ReportType SelectedReportType
        {
            get
            {
                return _SelectedReportType;
            }

            set
            {
                if (_SelectedReportType != value)
                {
                    SetProperty(ref _SelectedReportType, value);
                }
            }
        }
    }

    

}
