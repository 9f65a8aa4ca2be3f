/*
 * Drives the login screen. It restores remembered credentials from preferences and secure storage,
 * then checks the entered fields and calls the login service. On success it builds the shared app
 * user, saves or clears the remembered data, and loads the data the shell needs. All three
 * commands share the CanExecuteCommands flag from the base view model, which is cleared while a
 * login or navigation is awaited, so CanExecute returns false for that whole time. Auto-login
 * takes two calls: DoAutoLogin arms a flag and ExecuteDoAutoLogin later fires the login command
 * once. Most results are written to ApplicationManager, where other view models read them.
 */
using Backoffice_Mobile.BLL.Extensions;
using Backoffice_Mobile.Classes;
using static Backoffice_Mobile.Classes.Enums;
using Backoffice_Mobile.ToastMessage;
using Backoffice_Mobile.ViewsModels;
using Backoffice_Mobile.Views;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Backoffice_Mobile.ViewsModels
{
    public class LoginPageViewModel : BasePageViewModel
    {
        #region PRIVATE MEMBERS

        /// <summary>
        /// Set by DoAutoLogin and consumed by ExecuteDoAutoLogin; it is reset before the command
        /// runs, so a second ExecuteDoAutoLogin call does nothing.
        /// </summary>
        private bool _DoAutoLogin = false;
        /// <summary>
        /// Backing fields for the bound properties below; IsSubmitEnable and LoginActionAsync read
        /// _username and _password directly rather than through the properties.
        /// </summary>
        string _SelectedServer;
        string _username;
        string _password;
        bool _RememberMe;

        /// <summary>
        /// Only records that a login should happen; nothing is sent here. RememberMe is already
        /// filled by LoadSavedInfo in the constructor, so calling this after construction arms
        /// auto-login exactly when the saved preference was "Yes".
        /// </summary>
        internal void DoAutoLogin()
        {
            try
            {
                if (this.RememberMe)
                {
                    _DoAutoLogin = true;
                }

            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }
        }
        /// <summary>
        /// Fires the login command once if DoAutoLogin armed it, clearing the flag first so the
        /// flow cannot start twice from repeated calls.
        /// </summary>
        internal void ExecuteDoAutoLogin()
        {
            try
            {
                if (_DoAutoLogin)
                {
                    _DoAutoLogin = false;
                    this.LoginCommand.Execute(null);

                }

            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }
        }
        #endregion

        #region COMMANDS

        #region Properties

        /// <summary>
        /// Bound from the view; all three use the same CanExecute, so they are enabled and disabled
        /// together.
        /// </summary>
        public ICommand LoginCommand { get; private set; }
        public ICommand ServersEntryTapGestureRecognizerCommand { get; private set; }
        public ICommand RememberMeTapGestureRecognizerCommand { get; private set; }
        #endregion

        #endregion

        #region CONSTRUCTOR
        /// <summary>
        /// Commands are created before LoadSavedInfo runs. LoadSavedInfo may call
        /// InitializeSelectedBroker, which is why SelectedServer is read from SelectedBroker only
        /// after it.
        /// </summary>
        public LoginPageViewModel()
        {

            this.LoginCommand = new Command(HandleLoginCommand, CanExecute);
            this.ServersEntryTapGestureRecognizerCommand = new Command(HandleServersEntryTapGestureRecognizerCommand, CanExecute);
            this.RememberMeTapGestureRecognizerCommand = new Command(HandleRememberMeTapGestureRecognizerCommand, CanExecute);

            LoadSavedInfo();

            // The null-conditional leaves SelectedServer null when no broker was chosen or
            // restored, and a null server keeps IsSubmitEnable false until the user picks one.
            this.SelectedServer = ApplicationManager.SelectedBroker?.CompanyName;
        }

        #endregion

        #region METHODS
        /// <summary>
        /// RememberMe is true only when the stored preference is exactly "Yes"; any other value,
        /// including null, turns it off and blanks both fields. The password preference is tried
        /// first and secure storage second; because LoginActionAsync blanks that preference when
        /// remembering, the secure-storage read is the usual path. GetResult blocks on the async
        /// read, so this method finishes synchronously.
        /// </summary>
        public void LoadSavedInfo()
        {
            try
            {
                RememberMe = ApplicationManager.GetPreference(PreferenceKeys.RememberMeKey) == "Yes" ? true : false;
                if (RememberMe)
                {

                    Username = ApplicationManager.GetPreference(PreferenceKeys.UsernameKey);
                    Password = ApplicationManager.GetPreference(PreferenceKeys.PasswordKey);
                    if (string.IsNullOrEmpty(Password))
                        Password = Xamarin.Essentials.SecureStorage.GetAsync(PreferenceKeys.PasswordKey).GetAwaiter().GetResult();
                    // A saved company name selects that broker again; when it is empty the current
                    // broker is left unchanged.
                    var brokerCompanyName = ApplicationManager.GetPreference(PreferenceKeys.CompanyNameKey);
                    if (!string.IsNullOrEmpty(brokerCompanyName))
                    {
                        ApplicationManager.InitializeSelectedBroker(brokerCompanyName);
                    }
                }
                else
                {
                    Username = "";
                    Password = "";
                }

            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }
        }

        #endregion

        #region Protected
        /// <summary>
        /// Only flips the flag; the choice is saved or erased by LoginActionAsync after a
        /// successful login, not here.
        /// </summary>
        void HandleRememberMeTapGestureRecognizerCommand(object obj)
        {


            try
            {

                RememberMe = !RememberMe;


            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }


        }

        /// <summary>
        /// Disables all commands while the server list page is pushed, so repeated taps cannot
        /// start a second navigation, and enables them again once GoToAsync completes.
        /// </summary>
        async void HandleServersEntryTapGestureRecognizerCommand(object obj)
        {

            this.CanExecuteCommands = false;
            await Shell.Current.GoToAsync(nameof(ServersPage));
            this.CanExecuteCommands = true;

        }

        /// <summary>
        /// When the value changes, SelectedBroker must already be set, because its CompanyName, not
        /// the assigned value, is what gets copied to the shell view model. Assigning the same
        /// value again skips that copy.
        /// </summary>
        public string SelectedServer
        {
            get => _SelectedServer;
            set
            {
                if (_SelectedServer != value)
                {
                    SetProperty(ref _SelectedServer, value);

                    ApplicationManager.viewModelLocator.AppShellViewModel.CompnayName = ApplicationManager.SelectedBroker.CompanyName;

                }
            }
        }


        /// <summary>
        /// Username, Password and RememberMe are plain bound properties. None of them refreshes
        /// command state, because the commands depend only on CanExecuteCommands; field validation
        /// happens later, in IsSubmitEnable.
        /// </summary>
        public string Username
        {
            get => _username;
            set
            {
                if (_username != value)
                {
                    SetProperty(ref _username, value);

                }
            }
        }

        public string Password
        {
            get => _password;
            set
            {
                if (_password != value)
                {
                    SetProperty(ref _password, value);

                }
            }
        }

        public bool RememberMe
        {
            get => _RememberMe;
            set
            {
                if (_RememberMe != value)
                {
                    SetProperty(ref _RememberMe, value);

                }
            }
        }

        /// <summary>
        /// True only when username, password and server name are all non-empty. Input is not
        /// trimmed, so a username of a single space passes this check and is sent to the server.
        /// </summary>
        bool IsSubmitEnable
        {
            get
            {
                if (!string.IsNullOrEmpty(_username)
                    && !string.IsNullOrEmpty(_password)
                    && !string.IsNullOrEmpty(SelectedServer)
                    && _username?.Length > 0 && _password?.Length > 0
                    && SelectedServer.Length > 0)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Commands stay disabled for the whole login, including the data loading after navigation,
        /// and are enabled again only when LoginActionAsync returns. LoginActionAsync catches
        /// exceptions from its body, so the enable line is reached after failures too.
        /// </summary>
        private async void HandleLoginCommand(object obj)
        {
            this.CanExecuteCommands = false;
            await LoginActionAsync();
            this.CanExecuteCommands = true;
        }

        /// <summary>
        /// Shared predicate for all three commands.
        /// </summary>
        bool CanExecute(object arg)
        {
            return this.CanExecuteCommands;
        }


        /// <summary>
        /// Order of steps: check the fields, show loading, reset the token, log in, install the new
        /// token, and reject disallowed user types and brokers without the admin license. It then
        /// saves or clears the remembered data, builds appUser, moves to the quotes page, and loads
        /// users, policies, live data and the Redis connection. Each failure path shows an alert
        /// and hides the loading overlay.
        /// </summary>
        async Task LoginActionAsync()
        {
            try
            {
                if (IsSubmitEnable)
                {
                    DependencyService.Get<IMessage>().ShowLoading();
                    // Resets the factory token to null before the request; a new token is
                    // installed only from a successful result.
                    ApplicationManager._ArkFactory.UpdateToken(null);
                    var LoginResult = await ApplicationManager._ArkFactory.LoginService.LoginAsync(new BLL.Models.LoginModel
                    {
                        CompanyName = ApplicationManager.SelectedBroker.CompanyName,
                        UserName = _username,
                        Password = _password,
                        DeviceType = GetDeviceType()
                    });
                    // A null result is treated as a connection failure, while a non-null
                    // unsuccessful result shows the server's own message.
                    if (LoginResult != null)
                    {
                        if (LoginResult.Success)
                        {
                            // The token is installed before the user-type and license checks, so
                            // the LogoutAsync calls below run against this new session.
                            ApplicationManager._ArkFactory.UpdateToken(LoginResult.Data.Token);
                            // Only Dealer and Department users may continue; any other type is
                            // logged out and shown the same message as bad credentials.
                            // HideLoading is called before return because the shared HideLoading
                            // after the if/else is skipped.
                            if (LoginResult.Data.UserTypeId != UsersTypes_Enum.Dealer && LoginResult.Data.UserTypeId != UsersTypes_Enum.Department)
                            {
                                await ApplicationManager.LogoutAsync();
                                ApplicationManager.ShowAlert("Login", "Invalid username or password");
                                DependencyService.Get<IMessage>().HideLoading();
                                return;
                            }
                            // The license is read from the selected broker, not from the login
                            // result.
                            if (!ApplicationManager.SelectedBroker.HasAdminLicense)
                            {
                                await ApplicationManager.LogoutAsync();
                                ApplicationManager.ShowAlert($"{ApplicationManager.SelectedBroker?.CompanyName}", "You don't have the license to use Ark Administrator application, please contact your system provider for more information.");
                                DependencyService.Get<IMessage>().HideLoading();
                                return;
                            }
                            // Username, company name and the flag go to preferences, and the
                            // password goes only to secure storage while its preference is
                            // blanked. LoadSavedInfo compares the flag with "Yes", so the flag
                            // restores RememberMe only if GetBooleanString(true) yields that
                            // string.
                            if (RememberMe)
                            {
                                ApplicationManager.SetPreference(PreferenceKeys.UsernameKey, _username);
                                await Xamarin.Essentials.SecureStorage.SetAsync(PreferenceKeys.PasswordKey, _password);
                                ApplicationManager.SetPreference(PreferenceKeys.PasswordKey, "");
                                ApplicationManager.SetPreference(PreferenceKeys.CompanyNameKey, ApplicationManager.SelectedBroker.CompanyName);
                                ApplicationManager.SetPreference(PreferenceKeys.RememberMeKey, ApplicationManager.GetBooleanString(RememberMe));
                            }
                            else
                            {
                                // All saved fields are blanked and the secure-storage password
                                // removed, so the next LoadSavedInfo starts with empty fields and
                                // RememberMe off.
                                ApplicationManager.SetPreference(PreferenceKeys.UsernameKey, "");
                                ApplicationManager.SetPreference(PreferenceKeys.PasswordKey, "");
                                Xamarin.Essentials.SecureStorage.Remove(PreferenceKeys.PasswordKey);
                                ApplicationManager.SetPreference(PreferenceKeys.CompanyNameKey, "");
                                ApplicationManager.SetPreference(PreferenceKeys.RememberMeKey, "");
                            }
                            {
                                // Null policy id lists from the server are replaced with empty
                                // lists, so these lists on appUser are never null after a
                                // successful login.
                                ApplicationManager.appUser = new AppUser
                                {
                                    Id = LoginResult.Data.Id,
                                    FirstName = LoginResult.Data.FirstName,
                                    LastName = LoginResult.Data.LastName,
                                    UserName = LoginResult.Data.UserName,
                                    UserTypeId = LoginResult.Data.UserTypeId,
                                    ParentId = LoginResult.Data.ParentId,
                                    ForceChangePw = LoginResult.Data.ForceChangePw,
                                    CanTransferMoney = LoginResult.Data.CanTransferMoney,
                                    GmtOffset = LoginResult.Data.GmtOffset,
                                    ServerGmtOffset = LoginResult.Data.ServerGmtOffset,
                                    isMultiSession = LoginResult.Data.IsMultiSession,
                                    RedisKey = LoginResult.Data.RedisKey,
                                    AmountScaleValue = LoginResult.Data.AmountScaleValue,
                                    CanControlClientGenericPoliciesIds = LoginResult.Data.ClientGenericPolicyIdNodes ?? new List<long>(),
                                    CanControlDealerGenericPoliciesIds = LoginResult.Data.DealerGenericPolicyIdNodes ?? new List<long>(),
                                    CanControlClientScriptsPoliciesIds = LoginResult.Data.ClientCurrencyPolicyIdNodes ?? new List<long>(),
                                    CanControlDealerScriptsPoliciesIds = LoginResult.Data.DealerCurrencyPolicyIdNodes ?? new List<long>(),
                                    CanControlAccountCopierPoliciesIds = LoginResult.Data.AccountMirroringPolicyIdNodes ?? new List<long>(),
                                    CanControlAgentCommissionPoliciesIds = LoginResult.Data.AgentCommissionPolicyIdNodes ?? new List<long>(),
                                    CanControlRoboDealerPoliciesIds = LoginResult.Data.RoboDealerPolicyIdNodes ?? new List<long>()
                                };

                                // SetUserDescription is called only after appUser has been
                                // assigned.
                                ApplicationManager.TrackEvent("Success Login");
                                ApplicationManager.viewModelLocator.AppShellViewModel.SetUserDescription();
                                //--- Start HeartBeat

                                ApplicationManager.StartHearBeat();
                                //--- Read scripts
                                await ApplicationManager.GetScripts();
                                // The route starts with "//", so the quotes page is reached by an
                                // absolute route. The overlay is hidden here, so the loading that
                                // follows runs while the user already sees that page and commands
                                // are still disabled.
                                await Shell.Current.GoToAsync("//" + nameof(QuotesPage));
                                DependencyService.Get<IMessage>().HideLoading();
                                // Started without awaiting, so the policy requests run alongside
                                // the users request and the steps below. GetPolicies catches its
                                // own exceptions, and the policy dictionaries may fill in after
                                // this method has finished.
                                _ = GetPolicies(false);
                                // If the users request fails or returns null, the users
                                // dictionary, menu visibility, account binding and root node are
                                // all skipped, but the live data below is still requested.
                                var UsersResult = await ApplicationManager._ArkFactory.AdminService.GetUsersAsync();
                                if (UsersResult != null && UsersResult.Success)
                                {
                                    ApplicationManager.Users = UsersResult.Data.ToObservableConcurrentDictionary(x => x.Id);
                                    await ApplicationManager.GetLoggedInUserGenericPolicyDetailsAsync();
                                    // Menu visibility is computed after the logged-in user's
                                    // generic policy details are fetched; if DealerGenericPolicy
                                    // is still null at that point, the menus are left unchanged.
                                    this.ShowHideShellMenuItems();
                                    ApplicationManager.viewModelLocator.AccountsViewModel.BindUsers();
                                    // Get root node
                                    ApplicationManager.RootNode = ApplicationManager.GetRootNode(UsersTypes_Enum.Office);
                                }
                                // Live users, live transactions and the close and open summaries
                                // load one after another; an exception in any of them skips the
                                // rest, including the Redis start.
                                await ApplicationManager.GetLoggedInUserLiveUsersAsync();
                                await ApplicationManager.GetLoggedInUserLiveTransactionsAsync();
                                await ApplicationManager.GetLoggedInUserCloseSummaryAsync();
                                await ApplicationManager.GetLoggedInUserOpenSummaryAsync();
                                // The Redis connection starts last, with the broker's stored
                                // password passed through Decrypt first.
                                await ApplicationManager._ArkFactory.StartRedis(ApplicationManager.SelectedBroker.RedisURL, BLL.Util.Encryption.Decrypt(ApplicationManager.SelectedBroker.RedisPW));
                            }

                        }
                        else
                        {
                            ApplicationManager.ShowAlert("Login", LoginResult.Message);
                        }


                    }
                    else
                    {
                        ApplicationManager.ShowAlert("Login", "Unable to connect to the server now.");
                    }
                    // Reached after a completed login and after an unsuccessful or null result;
                    // the early-return branches hide the overlay themselves.
                    DependencyService.Get<IMessage>().HideLoading();




                }
                else
                    ApplicationManager.ShowAlert("Login", "Please fill all fields");
            }
            catch (Exception ex)
            {
                // Any exception, from the login request or from the later loading steps, is shown
                // as a connection problem, so the alert can appear after the user has already
                // reached the quotes page.
                ApplicationManager.ShowAlert("Login", "Unable to connect to the server now.");
                DependencyService.Get<IMessage>().HideLoading();
                ApplicationManager.HandleException(ex);
            }
        }

        /// <summary>
        /// Builds the DeviceType string sent with the login: a platform prefix, then the app
        /// version and build, then "@" and an identifier. For version 1.4 and build 7 on Android
        /// this gives "aAdmin v1.4.7@" followed by the MAC address; iOS uses the device identifier
        /// instead. Other platforms, or any exception, fall back to "Admin".
        /// </summary>
        string GetDeviceType()
        {
            try
            {
                if (Device.RuntimePlatform == Device.iOS)
                {
                    return $"iAdmin v{ApplicationManager.GetAppVersion()}.{ApplicationManager.GetAppBuild()}@{DependencyService.Get<Services.IDeviceInfo>().GetIdentifier()}";

                }
                if (Device.RuntimePlatform == Device.Android)
                {
                    return $"aAdmin v{ApplicationManager.GetAppVersion()}.{ApplicationManager.GetAppBuild()}@{ApplicationManager.GetMacAddress()}";
                }
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }
            return "Admin";
        }

        /// <summary>
        /// Maps DealerGenericPolicy flags onto shell menu visibility. The money and reports menus
        /// show when any one of their flags is set; for example, CanDeposit alone is enough to show
        /// money transactions. If appUser or its policy is null, nothing changes and earlier
        /// visibility stays.
        /// </summary>
        void ShowHideShellMenuItems()
        {
            try
            {
                if (ApplicationManager.appUser == null || ApplicationManager.appUser.DealerGenericPolicy == null)
                    return;

                //--- Money Transactions Menu
                ApplicationManager.viewModelLocator.AppShellViewModel.MoneyTransactionsVisibility = (
                                                                                                            ApplicationManager.appUser.DealerGenericPolicy.CanCreditIn ||
                                                                                                            ApplicationManager.appUser.DealerGenericPolicy.CanCreditOut ||
                                                                                                            ApplicationManager.appUser.DealerGenericPolicy.CanDeposit ||
                                                                                                            ApplicationManager.appUser.DealerGenericPolicy.CanWithdraw ||
                                                                                                            ApplicationManager.appUser.DealerGenericPolicy.CanAdjustment
                                                                                                            );

                //--- Manual Open
                ApplicationManager.viewModelLocator.AppShellViewModel.ManualOpenVisibility =
                    ApplicationManager.appUser.DealerGenericPolicy.CanOpenCloseMannualPosition;

                //--- Open Summary
                ApplicationManager.viewModelLocator.AppShellViewModel.OpenSummaryVisibility =
                    ApplicationManager.appUser.DealerGenericPolicy.CanSeeFloatingScreen;

                //--- Close Summary
                ApplicationManager.viewModelLocator.AppShellViewModel.CloseSummaryVisibility =
                    ApplicationManager.appUser.DealerGenericPolicy.CanSeeSettledScreen;

                //--- Live Transactions
                ApplicationManager.viewModelLocator.AppShellViewModel.LiveTransactionsVisibility =
                    ApplicationManager.appUser.DealerGenericPolicy.CanSeeTransactionLogScreen;

                //--- Live Users
                ApplicationManager.viewModelLocator.AppShellViewModel.LiveUsersVisibility =
                    ApplicationManager.appUser.DealerGenericPolicy.CanSeeLiveUsersScreen;

                //--- Reports
                ApplicationManager.viewModelLocator.AppShellViewModel.ReportsVisibility = (
                                                                                                    ApplicationManager.appUser.DealerGenericPolicy.canSeeReportTransactionsLog ||
                                                                                                    ApplicationManager.appUser.DealerGenericPolicy.canSeeReportUserDetails ||
                                                                                                    ApplicationManager.appUser.DealerGenericPolicy.canSeeReportMoneyTransactions ||
                                                                                                    ApplicationManager.appUser.DealerGenericPolicy.canSeeReportOpenPositions ||
                                                                                                    ApplicationManager.appUser.DealerGenericPolicy.canSeeReportOpenHistory ||
                                                                                                    ApplicationManager.appUser.DealerGenericPolicy.canSeeReportCloseHistory ||
                                                                                                    ApplicationManager.appUser.DealerGenericPolicy.canSeeReportOrders ||
                                                                                                    ApplicationManager.appUser.DealerGenericPolicy.canSeeReportFinancialStandings ||
                                                                                                    ApplicationManager.appUser.DealerGenericPolicy.canSeeReportLoginHistory ||
                                                                                                    ApplicationManager.appUser.DealerGenericPolicy.canSeeReportOpenRoboOrders ||
                                                                                                    ApplicationManager.appUser.DealerGenericPolicy.canSeeReportCloseRoboOrders
                                                                                                    );

                //--- Report list and money transaction types of this dealer
                ApplicationManager.viewModelLocator.ReportsViewModel.FillReportTypesAccordingToGenericPolicy();
                ApplicationManager.viewModelLocator.MoneyTransactionsViewModel.FillMoneyTypesAccordingToGenericPolicy();

            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }
        }


        /// <summary>
        /// Fetches seven policy sets one after another: dealer generic and scripts, client generic
        /// and scripts, robo dealer, account copier and agent commission. Each is stored on appUser
        /// as a dictionary keyed by policy Id. WithDetails is passed only to the two generic
        /// requests. Each response is disposed before the variable is reused, and an exception
        /// stops the remaining fetches.
        /// </summary>
        private async Task GetPolicies(bool WithDetails)
        {
            try
            {
                var InitializePolicy = await ApplicationManager._ArkFactory.AdminService.GetDealerGenericPoliciesAsync(WithDetails);
                // A set is stored only when the call succeeded with data and appUser still exists.
                // Because this runs unawaited after login, a result that arrives while appUser is
                // null is dropped and the earlier dictionary stays.
                if (InitializePolicy != null && InitializePolicy.Success && InitializePolicy.Data != null && ApplicationManager.appUser != null)
                {
                    ApplicationManager.appUser.DealerGenericPoliciesDicc = InitializePolicy.Data.ToObservableConcurrentDictionary(policy => policy.Id);
                }
                InitializePolicy?.Dispose();
                InitializePolicy = null;


                InitializePolicy = await ApplicationManager._ArkFactory.AdminService.GetDealerScriptsPoliciesAsync();
                if (InitializePolicy != null && InitializePolicy.Success && InitializePolicy.Data != null && ApplicationManager.appUser != null)
                {
                    ApplicationManager.appUser.DealerScriptsPoliciesDicc = InitializePolicy.Data.ToObservableConcurrentDictionary(policy => policy.Id);
                }
                InitializePolicy?.Dispose();
                InitializePolicy = null;

                InitializePolicy = await ApplicationManager._ArkFactory.AdminService.GetClientGenericPoliciesAsync(WithDetails);
                if (InitializePolicy != null && InitializePolicy.Success && InitializePolicy.Data != null && ApplicationManager.appUser != null)
                {
                    ApplicationManager.appUser.ClientGenericPoliciesDicc = InitializePolicy.Data.ToObservableConcurrentDictionary(policy => policy.Id);
                }
                InitializePolicy?.Dispose();
                InitializePolicy = null;

                InitializePolicy = await ApplicationManager._ArkFactory.AdminService.GetClientScriptsPoliciesAsync();
                if (InitializePolicy != null && InitializePolicy.Success && InitializePolicy.Data != null && ApplicationManager.appUser != null)
                {
                    ApplicationManager.appUser.ClientScriptsPoliciesDicc = InitializePolicy.Data.ToObservableConcurrentDictionary(policy => policy.Id);
                }
                InitializePolicy?.Dispose();
                InitializePolicy = null;


                InitializePolicy = await ApplicationManager._ArkFactory.AdminService.GetRoboDealerPoliciesAsync();
                if (InitializePolicy != null && InitializePolicy.Success && InitializePolicy.Data != null && ApplicationManager.appUser != null)
                {
                    ApplicationManager.appUser.RoboDealerPoliciesDicc =
                        InitializePolicy.Data.ToObservableConcurrentDictionary(policy => policy.Id);
                }
                InitializePolicy?.Dispose();
                InitializePolicy = null;


                InitializePolicy = await ApplicationManager._ArkFactory.AdminService.GetAccountCopierPoliciesAsync();
                if (InitializePolicy != null && InitializePolicy.Success && InitializePolicy.Data != null && ApplicationManager.appUser != null)
                {
                    ApplicationManager.appUser.AccountCopierPoliciesDicc = InitializePolicy.Data.ToObservableConcurrentDictionary(policy => policy.Id);
                }
                InitializePolicy?.Dispose();
                InitializePolicy = null;


                InitializePolicy = await ApplicationManager._ArkFactory.AdminService.GetAgentCommissionPoliciesAsync();
                if (InitializePolicy != null && InitializePolicy.Success && InitializePolicy.Data != null && ApplicationManager.appUser != null)
                {
                    ApplicationManager.appUser.AgentCommissionPoliciesDicc = InitializePolicy.Data.ToObservableConcurrentDictionary(policy => policy.Id);
                }
                InitializePolicy?.Dispose();
                InitializePolicy = null;
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }
        }


        #endregion

    }
}
