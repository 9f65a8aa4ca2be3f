/*
 * Sets up the app's Shell: it binds the shell to a shared view model and registers routes for
 * pages pushed by name, such as report result pages. Its menu handler logs the user out and
 * returns to the login route.
 */
using System;
using Xamarin.Forms;

namespace Backoffice_Mobile
{
    public partial class AppShell : Xamarin.Forms.Shell
    {
        public AppShell()
        {
            InitializeComponent();
            // The view model comes from the shared locator on ApplicationManager rather than a new
            // instance, so the shell's XAML bindings resolve against the same object other code
            // holds.
            BindingContext = Classes.ApplicationManager.viewModelLocator.AppShellViewModel;

            // These pages are not in the Shell's visual hierarchy, so they must be registered
            // before a relative GoToAsync can push them; each string must exactly match the name
            // callers navigate to, including the spelling "SpeceficPeriodPage".
            Routing.RegisterRoute("TransactionsHistoryResultPage", typeof(Views.ReportsViews.ResultsViews.TransactionsHistoryResultPage));
            Routing.RegisterRoute("MoneyTransactionsHistoryResultPage", typeof(Views.ReportsViews.ResultsViews.MoneyTransactionsHistoryResultPage));
            Routing.RegisterRoute("SpeceficPeriodPage", typeof(Views.SpeceficPeriodPage));
            Routing.RegisterRoute("ServersPage", typeof(Views.ServersPage));
            Routing.RegisterRoute("ScriptDetailsPage", typeof(Views.ScriptDetailsPage));
            Routing.RegisterRoute("UsersDetailsHistoryResultPage", typeof(Views.ReportsViews.ResultsViews.UsersDetailsHistoryResultPage));
            Routing.RegisterRoute("OpenPositionsHistoryResultPage", typeof(Views.ReportsViews.ResultsViews.OpenPositionsHistoryResultPage));
            Routing.RegisterRoute("NetOpenPositionsHistoryResultPage", typeof(Views.ReportsViews.ResultsViews.NetOpenPositionsHistoryResultPage));
            Routing.RegisterRoute("CloseHistoryResultPage", typeof(Views.ReportsViews.ResultsViews.CloseHistoryResultPage));
            Routing.RegisterRoute("NetCloseHistoryResultPage", typeof(Views.ReportsViews.ResultsViews.NetCloseHistoryResultPage));
            Routing.RegisterRoute("OpenHistoryResultPage", typeof(Views.ReportsViews.ResultsViews.OpenHistoryResultPage));
            Routing.RegisterRoute("NetOpenHistoryResultPage", typeof(Views.ReportsViews.ResultsViews.NetOpenHistoryResultPage));
            Routing.RegisterRoute("FSHistoryResultPage", typeof(Views.ReportsViews.ResultsViews.FSHistoryResultPage));
            Routing.RegisterRoute("NetFSHistoryResultPage", typeof(Views.ReportsViews.ResultsViews.NetFSHistoryResultPage));
            Routing.RegisterRoute("PendingOrdersHistoryResultPage", typeof(Views.ReportsViews.ResultsViews.PendingOrdersHistoryResultPage));
            Routing.RegisterRoute("LoginHistoryResultPage", typeof(Views.ReportsViews.ResultsViews.LoginHistoryResultPage));
            Routing.RegisterRoute("OpenRoboHistoryResultPage", typeof(Views.ReportsViews.ResultsViews.OpenRoboHistoryResultPage));
            Routing.RegisterRoute("CloseRoboHistoryResultPage", typeof(Views.ReportsViews.ResultsViews.CloseRoboHistoryResultPage));
            Routing.RegisterRoute("ShowHideScriptsPage", typeof(Views.ShowHideScriptsPage));
        }
        
        /// <summary>
        /// The handler is async void because it is an event handler; exceptions from the awaited
        /// navigation are not returned to a caller.
        /// </summary>
        private async void OnMenuItemClicked(object sender, EventArgs e)
        {
            Classes.ApplicationManager.LogoutAsync();
            // The leading "//" makes this an absolute route, so the Shell resets to LoginPage
            // instead of pushing it onto the current stack.
            await Current.GoToAsync("//LoginPage");
        }
    }
}
