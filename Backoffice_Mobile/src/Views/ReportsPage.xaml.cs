/*
 * Binds the page to the reports view model and, when the user picks a report type, shows that
 * report's view in a single input area. The selection handler maps each report type to one view
 * class, with detailed and net variants sharing a view, then replaces whatever view was shown
 * before. Failures during the swap go to the application's exception handler instead of escaping
 * the event.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Backoffice_Mobile.Classes;
using static Backoffice_Mobile.Classes.Enums;
using Backoffice_Mobile.Views.ReportsViews;

namespace Backoffice_Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportsPage : ContentPage
    {
        public ReportsPage()
        {
            InitializeComponent();
            // The view model comes from the application's locator, so bindings on this page
            // resolve against that object.
            BindingContext = ApplicationManager.viewModelLocator.ReportsViewModel;
        }

        private void ReportsTypesPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // A null selection, such as after the picker is cleared, changes nothing and
                // leaves the current report view in place.
                if (ReportsTypesPicker.SelectedItem != null)
                {
                    // A direct cast, so an item that is not a ReportType throws and ends up in the
                    // catch block below.
                    ReportType reportType = (ReportType)ReportsTypesPicker.SelectedItem;
                    if (reportType != null)
                    {
                        View view = null;

                        // Report types without a case leave view null, so the previously shown
                        // view stays.
                        switch (reportType.Type)
                        {
                            case Reports_Enum.Transactions:
                                view = new TransactionsHistoryPage();
                                break;
                            case Reports_Enum.Money_Transactions:
                                view = new MoneyTransactionsHistoryPage();
                                break;
                            case Reports_Enum.Users_Details:
                                view = new UsersDetailsHistoryPage();
                                break;
                            // Detailed and net variants of a report map to the same view class.
                            case Reports_Enum.Detailed_Open_Positions:
                            case Reports_Enum.Net_Open_Positions:
                                view = new OpenPositionsHistoryPage();
                                break;
                            case Reports_Enum.Detailed_Close_History:
                            case Reports_Enum.Net_Close_History:
                                view = new CloseHistoryPage();
                                break;
                            case Reports_Enum.Detailed_Open_History:
                            case Reports_Enum.Net_Open_History:
                                view = new OpenHistoryPage();
                                break;
                            case Reports_Enum.Pending_Orders:
                                view = new PendingOrdersHistoryPage();
                                break;
                            case Reports_Enum.Detailed_FS:
                            case Reports_Enum.Net_FS:
                                view = new FSHistoryPage();
                                break;
                            case Reports_Enum.Login_History:
                                view = new LoginHistoryPage();
                                break;
                            case Reports_Enum.Open_Robo_Order_History:
                                view = new OpenRoboHistoryPage();
                                break;
                            case Reports_Enum.Close_Robo_Order_History:
                                view = new CloseRoboHistoryPage();
                                break;
                        }
                        if (view != null)
                        {
                            // Clearing before adding keeps at most one report view in the area;
                            // without it, each selection would stack another view below the last.
                            InputsStackLayout.Children.Clear();
                            InputsStackLayout.Children.Add(view);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failed cast or view construction is reported with a fixed label rather than
                // crashing the page.
                ApplicationManager.HandleException(ex, "Empty");
            }
        }
    }
}
