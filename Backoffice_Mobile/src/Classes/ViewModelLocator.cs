/*
 * Creates each page view model the first time its property is read and returns that same instance
 * on every later read, so a page gets back the state it left. Each property is backed by a private
 * field that stays null until then. Dispose works on those fields directly rather than through the
 * properties, so it only touches view models that were actually created and never builds new ones.
 * It clears their collections and selections but keeps the instances cached for reuse.
 */
using Backoffice_Mobile.ViewsModels;

namespace Backoffice_Mobile.Classes
{
    public class ViewModelLocator
    {
        /// <summary>
        /// Backing field; it stays null until the property below is first read.
        /// </summary>
        AppShellViewModel _AppShellViewModel;
        /// <summary>
        /// Created on first read and cached. Dispose leaves this view model as it is, so the same
        /// shell view model and its state survive.
        /// </summary>
        public AppShellViewModel AppShellViewModel
        {
            get
            {
                if (_AppShellViewModel == null)
                {
                    _AppShellViewModel = new AppShellViewModel();
                }

                return _AppShellViewModel;
            }
        }

        QuotesPageViewModel _QuotesViewModel;
        /// <summary>
        /// The property is named QuotesViewModel although its type is QuotesPageViewModel, so
        /// bindings must use this name. Dispose empties its ScriptItems and VisibleScriptItems.
        /// </summary>
        public QuotesPageViewModel QuotesViewModel
        {
            get
            {
                if (_QuotesViewModel == null)
                {
                    _QuotesViewModel = new QuotesPageViewModel();
                }

                return _QuotesViewModel;
            }
        }

        AboutPageViewModel _AboutViewModel;
        /// <summary>
        /// Created on first read; Dispose does not touch it.
        /// </summary>
        public AboutPageViewModel AboutViewModel
        {
            get
            {
                if (_AboutViewModel == null)
                {
                    _AboutViewModel = new AboutPageViewModel();
                }

                return _AboutViewModel;
            }
        }

        AccountsPageViewModel _AccountsViewModel;
        /// <summary>
        /// Dispose empties both its ClientsDictionary and its DealersDictionary, but keeps the
        /// instance.
        /// </summary>
        public AccountsPageViewModel AccountsViewModel
        {
            get
            {
                if (_AccountsViewModel == null)
                {
                    _AccountsViewModel = new AccountsPageViewModel();
                }

                return _AccountsViewModel;
            }
        }

        ClosedSummaryPageViewModel _ClosedSummaryViewModel;
        /// <summary>
        /// Dispose empties ClosedSummaryDictionary and sets ClosedSummaryTotals to null.
        /// </summary>
        public ClosedSummaryPageViewModel ClosedSummaryViewModel
        {
            get
            {
                if (_ClosedSummaryViewModel == null)
                {
                    _ClosedSummaryViewModel = new ClosedSummaryPageViewModel();
                }

                return _ClosedSummaryViewModel;
            }
        }


        LiveTransactionsPageViewModel _LiveTransactionsViewModel;
        /// <summary>
        /// Dispose empties its LiveTransactionsDictionary.
        /// </summary>
        public LiveTransactionsPageViewModel LiveTransactionsViewModel
        {
            get
            {
                if (_LiveTransactionsViewModel == null)
                {
                    _LiveTransactionsViewModel = new LiveTransactionsPageViewModel();
                }

                return _LiveTransactionsViewModel;
            }
        }

        LiveUsersPageViewModel _LiveUsersViewModel;
        /// <summary>
        /// Dispose empties its LiveUsersDictionary.
        /// </summary>
        public LiveUsersPageViewModel LiveUsersViewModel
        {
            get
            {
                if (_LiveUsersViewModel == null)
                {
                    _LiveUsersViewModel = new LiveUsersPageViewModel();
                }

                return _LiveUsersViewModel;
            }
        }

        LoginPageViewModel _LoginViewModel;
        /// <summary>
        /// Created on first read; Dispose leaves the login view model's state as it is.
        /// </summary>
        public LoginPageViewModel LoginViewModel
        {
            get
            {
                if (_LoginViewModel == null)
                {
                    _LoginViewModel = new LoginPageViewModel();
                }

                return _LoginViewModel;
            }
        }

        MoneyTransactionsPageViewModel _MoneyTransactionsViewModel;
        /// <summary>
        /// Dispose sets SelectedUser to null and UserName to empty, but keeps the instance.
        /// </summary>
        public MoneyTransactionsPageViewModel MoneyTransactionsViewModel
        {
            get
            {
                if (_MoneyTransactionsViewModel == null)
                {
                    _MoneyTransactionsViewModel = new MoneyTransactionsPageViewModel();
                }

                return _MoneyTransactionsViewModel;
            }
        }

        ManualPositionPageViewModel _ManualPositionViewModel;
        /// <summary>
        /// Dispose resets SelectedUser and SelectedScript to null and UserName and ScriptName to
        /// empty.
        /// </summary>
        public ManualPositionPageViewModel ManualPositionViewModel
        {
            get
            {
                if (_ManualPositionViewModel == null)
                {
                    _ManualPositionViewModel = new ManualPositionPageViewModel();
                }

                return _ManualPositionViewModel;
            }
        }

        SpeceficPeriodPageViewModel _SpeceficPeriodViewModel;
        /// <summary>
        /// The property and its type keep the spelling SpeceficPeriod; Dispose does not touch this
        /// view model.
        /// </summary>
        public SpeceficPeriodPageViewModel SpeceficPeriodViewModel
        {
            get
            {
                if (_SpeceficPeriodViewModel == null)
                {
                    _SpeceficPeriodViewModel = new SpeceficPeriodPageViewModel();
                }

                return _SpeceficPeriodViewModel;
            }
        }

        ScriptDetailsPageViewModel _ScriptDetailsViewModel;
        /// <summary>
        /// Created on first read; Dispose does not reset it, so it keeps whatever it last held.
        /// </summary>
        public ScriptDetailsPageViewModel ScriptDetailsViewModel
        {
            get
            {
                if (_ScriptDetailsViewModel == null)
                {
                    _ScriptDetailsViewModel = new ScriptDetailsPageViewModel();
                }

                return _ScriptDetailsViewModel;
            }
        }

        OpenedSummaryPageViewModel _OpenedSummaryViewModel;
        /// <summary>
        /// Dispose empties OpenedSummaryDictionary and sets OpenedSummaryTotals to null.
        /// </summary>
        public OpenedSummaryPageViewModel OpenedSummaryViewModel
        {
            get
            {
                if (_OpenedSummaryViewModel == null)
                {
                    _OpenedSummaryViewModel = new OpenedSummaryPageViewModel();
                }

                return _OpenedSummaryViewModel;
            }
        }

        ServersPageViewModel _ServersViewModel;
        /// <summary>
        /// Created on first read; Dispose does not reset it.
        /// </summary>
        public ServersPageViewModel ServersViewModel
        {
            get
            {
                if (_ServersViewModel == null)
                {
                    _ServersViewModel = new ServersPageViewModel();
                }

                return _ServersViewModel;
            }
        }


        ReportsPageViewModel _ReportsViewModel;
        /// <summary>
        /// Dispose does not reset it, so its state carries over after a Dispose call.
        /// </summary>
        public ReportsPageViewModel ReportsViewModel
        {
            get
            {
                if (_ReportsViewModel == null)
                {
                    _ReportsViewModel = new ReportsPageViewModel();
                }

                return _ReportsViewModel;
            }
        }

        TransactionsHistoryPageViewModel _TransactionsHistoryViewModel;
        /// <summary>
        /// This history page view model and the ones after it are not reset by Dispose, so each
        /// keeps its state across a Dispose call.
        /// </summary>
        public TransactionsHistoryPageViewModel TransactionsHistoryViewModel
        {
            get
            {
                if (_TransactionsHistoryViewModel == null)
                {
                    _TransactionsHistoryViewModel = new TransactionsHistoryPageViewModel();
                }

                return _TransactionsHistoryViewModel;
            }
        }

        MoneyTransactionsHistoryPageViewModel _MoneyTransactionsHistoryViewModel;
        /// <summary>
        /// Created on first read and kept for the locator's lifetime.
        /// </summary>
        public MoneyTransactionsHistoryPageViewModel MoneyTransactionsHistoryViewModel
        {
            get
            {
                if (_MoneyTransactionsHistoryViewModel == null)
                {
                    _MoneyTransactionsHistoryViewModel = new MoneyTransactionsHistoryPageViewModel();
                }

                return _MoneyTransactionsHistoryViewModel;
            }
        }

        OpenPositionsHistoryPageViewModel _OpenPositionsHistoryViewModel;
        /// <summary>
        /// Created on first read and kept for the locator's lifetime.
        /// </summary>
        public OpenPositionsHistoryPageViewModel OpenPositionsHistoryViewModel
        {
            get
            {
                if (_OpenPositionsHistoryViewModel == null)
                {
                    _OpenPositionsHistoryViewModel = new OpenPositionsHistoryPageViewModel();
                }

                return _OpenPositionsHistoryViewModel;
            }
        }

        UsersDetailsHistoryPageViewModel _UsersDetailsViewModel;
        /// <summary>
        /// The property is named UsersDetailsViewModel although its type is
        /// UsersDetailsHistoryPageViewModel, so bindings must use the property name.
        /// </summary>
        public UsersDetailsHistoryPageViewModel UsersDetailsViewModel
        {
            get
            {
                if (_UsersDetailsViewModel == null)
                {
                    _UsersDetailsViewModel = new UsersDetailsHistoryPageViewModel();
                }

                return _UsersDetailsViewModel;
            }
        }

        FSHistoryPageViewModel _FSHistoryPageViewModel;
        /// <summary>
        /// Here the property has the same name as its type, unlike most of the properties in this
        /// class.
        /// </summary>
        public FSHistoryPageViewModel FSHistoryPageViewModel
        {
            get
            {
                if (_FSHistoryPageViewModel == null)
                {
                    _FSHistoryPageViewModel = new FSHistoryPageViewModel();
                }

                return _FSHistoryPageViewModel;
            }
        }

        CloseHistoryPageViewModel _CloseHistoryViewModel;
        /// <summary>
        /// Created on first read; Dispose does not reset it.
        /// </summary>
        public CloseHistoryPageViewModel CloseHistoryViewModel
        {
            get
            {
                if (_CloseHistoryViewModel == null)
                {
                    _CloseHistoryViewModel = new CloseHistoryPageViewModel();
                }

                return _CloseHistoryViewModel;
            }
        }

        OpenHistoryPageViewModel _OpenHistoryViewModel;
        /// <summary>
        /// Created on first read; Dispose does not reset it.
        /// </summary>
        public OpenHistoryPageViewModel OpenHistoryViewModel
        {
            get
            {
                if (_OpenHistoryViewModel == null)
                {
                    _OpenHistoryViewModel = new OpenHistoryPageViewModel();
                }

                return _OpenHistoryViewModel;
            }
        }

        PendingOrdersHistoryPageViewModel _PendingOrdersHistoryViewModel;
        /// <summary>
        /// Created on first read; Dispose does not reset it.
        /// </summary>
        public PendingOrdersHistoryPageViewModel PendingOrdersHistoryViewModel
        {
            get
            {
                if (_PendingOrdersHistoryViewModel == null)
                {
                    _PendingOrdersHistoryViewModel = new PendingOrdersHistoryPageViewModel();
                }

                return _PendingOrdersHistoryViewModel;
            }
        }

        LoginHistoryPageViewModel _LoginHistoryViewModel;
        /// <summary>
        /// Created on first read; Dispose does not reset it.
        /// </summary>
        public LoginHistoryPageViewModel LoginHistoryViewModel
        {
            get
            {
                if (_LoginHistoryViewModel == null)
                {
                    _LoginHistoryViewModel = new LoginHistoryPageViewModel();
                }

                return _LoginHistoryViewModel;
            }
        }

        OpenRoboHistoryPageViewModel _OpenRoboHistoryViewModel;
        /// <summary>
        /// Created on first read; Dispose does not reset it.
        /// </summary>
        public OpenRoboHistoryPageViewModel OpenRoboHistoryViewModel
        {
            get
            {
                if (_OpenRoboHistoryViewModel == null)
                {
                    _OpenRoboHistoryViewModel = new OpenRoboHistoryPageViewModel();
                }

                return _OpenRoboHistoryViewModel;
            }
        }

        CloseRoboHistoryPageViewModel _CloseRoboHistoryViewModel;
        /// <summary>
        /// Created on first read; Dispose does not reset it.
        /// </summary>
        public CloseRoboHistoryPageViewModel CloseRoboHistoryViewModel
        {
            get
            {
                if (_CloseRoboHistoryViewModel == null)
                {
                    _CloseRoboHistoryViewModel = new CloseRoboHistoryPageViewModel();
                }

                return _CloseRoboHistoryViewModel;
            }
        }

        SettingsPageViewModel _SettingsViewModel;
        /// <summary>
        /// Created on first read; Dispose leaves the settings view model as it is.
        /// </summary>
        public SettingsPageViewModel SettingsViewModel
        {
            get
            {
                if (_SettingsViewModel == null)
                {
                    _SettingsViewModel = new SettingsPageViewModel();
                }

                return _SettingsViewModel;
            }
        }

        ShowHideScriptsPageViewModel _ShowHideScriptsViewModel;
        /// <summary>
        /// Dispose empties its Items.
        /// </summary>
        public ShowHideScriptsPageViewModel ShowHideScriptsViewModel
        {
            get
            {
                if (_ShowHideScriptsViewModel == null)
                {
                    _ShowHideScriptsViewModel = new ShowHideScriptsPageViewModel();
                }

                return _ShowHideScriptsViewModel;
            }
        }


        /// <summary>
        /// Resets the data held by view models that were already created; it is not an IDisposable
        /// implementation. Nothing is released, and the cached instances stay, so a later read
        /// returns the same objects with their contents emptied.
        /// </summary>
        internal void Dispose()
        {
            try
            {
                // Null-conditional access on the fields skips view models that were never created,
                // as well as collections that are null.
                _QuotesViewModel?.ScriptItems?.Clear();

                _QuotesViewModel?.VisibleScriptItems?.Clear();

                _AccountsViewModel?.ClientsDictionary?.Clear();

                _AccountsViewModel?.DealersDictionary?.Clear();

                // Selections are reset by plain assignments, which need the explicit null checks
                // that the collection calls get from the null-conditional operator.
                if (_MoneyTransactionsViewModel != null)
                {
                    _MoneyTransactionsViewModel.SelectedUser = null;

                    _MoneyTransactionsViewModel.UserName = "";
                }

                if (_ManualPositionViewModel != null)
                {
                    _ManualPositionViewModel.SelectedUser = null;

                    _ManualPositionViewModel.UserName = "";

                    _ManualPositionViewModel.SelectedScript = null;

                    _ManualPositionViewModel.ScriptName = "";
                }

                _OpenedSummaryViewModel?.OpenedSummaryDictionary?.Clear();

                _ClosedSummaryViewModel?.ClosedSummaryDictionary?.Clear();

                // Totals are set to null apart from the dictionary clears above, so no totals from
                // the earlier data remain.
                if (_OpenedSummaryViewModel != null)
                {
                    _OpenedSummaryViewModel.OpenedSummaryTotals = null;
                }

                if (_ClosedSummaryViewModel != null)
                {
                    _ClosedSummaryViewModel.ClosedSummaryTotals = null;
                }

                _LiveTransactionsViewModel?.LiveTransactionsDictionary?.Clear();

                _LiveUsersViewModel?.LiveUsersDictionary?.Clear();

                _ShowHideScriptsViewModel?.Items?.Clear();

            }
            catch (System.Exception ex)
            {
                // Any exception is reported and swallowed, so the steps after the failing one are
                // skipped and the caller is not told.
                ApplicationManager.HandleException(ex, "Empty");
            }
        }
    }
}
