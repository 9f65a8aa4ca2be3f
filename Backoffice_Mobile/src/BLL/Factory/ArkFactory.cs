/*
 * Keeps the three service clients and a shared HttpClient for one base URL, and applies incoming
 * reflection messages (user, script, policy, session and position changes) to the client-side
 * state held in ApplicationManager and its view models. Each OnMessage overload takes a payload
 * type, so the caller's argument type picks the handler. Most handlers first check that the
 * affected id is present in ApplicationManager.Users or Scripts, then update the dictionaries, the
 * view models or both. Except for the quote handler, every handler catches its own exceptions and
 * passes them to ApplicationManager.HandleException, so a bad message never reaches the caller. UI
 * work such as navigation and alerts is queued to the main thread with
 * Device.BeginInvokeOnMainThread. Dispose cancels HTTP work, disposes and nulls the client and
 * services, and then disposes the RedisClient base.
 */
using Backoffice_Mobile.BLL.Generices;
using Backoffice_Mobile.BLL.Reflections;
using StackExchange.Redis;
using System;
using System.Collections.Generic;
using Backoffice_Mobile.BLL.Extensions;
using Backoffice_Mobile.BLL.Results;
using Backoffice_Mobile.BLL.Services;
using Backoffice_Mobile.BLL.Services.Interfaces;
using Backoffice_Mobile.Classes;
using static Backoffice_Mobile.Classes.Enums;
using Backoffice_Mobile.Redis;
using Backoffice_Mobile.ToastMessage;
using Newtonsoft.Json;
using System.Linq;
using Xamarin.Forms;
using System.Net.Http;

namespace Backoffice_Mobile.BLL.Factory
{
    /// <summary>
    /// Combines the HTTP service layer with the RedisClient base, so one instance both sends
    /// requests and receives reflections.
    /// </summary>
    public class ArkFactory : RedisClient, IDisposable
    {
        /// <summary>
        /// All three services get the same base URL. The five-minute timeout applies to every
        /// request sent through HttpClient, and HttpClient allows it to be set only before the
        /// first request.
        /// </summary>
        public ArkFactory(string baseUrl)
        {
            LoginService = new LoginService(baseUrl);
            AdminService = new AdminService(baseUrl);
            TradingService = new TradingService(baseUrl);
            _HttpClient = new HttpClient();
            _HttpClient.Timeout = TimeSpan.FromMinutes(5);
        }
        
        /// <summary>
        /// Sends the same token to all three services so their requests stay in step. A service
        /// added to this class must also be added here, or it will keep sending an old token.
        /// </summary>
        public void UpdateToken(string value)
        {
            LoginService.UpdateToken(value);
            AdminService.UpdateToken(value);
            TradingService.UpdateToken(value);
        }
        
        /// <summary>
        /// Owned by this instance. It becomes null after Dispose, so readers of HttpClient must
        /// expect null from then on.
        /// </summary>
        private HttpClient _HttpClient;
        public HttpClient HttpClient { get => _HttpClient; }

        /// <summary>
        /// Set on the first Dispose call so that later calls, including the finalizer's, do
        /// nothing.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Releases managed resources now. SuppressFinalize stops the finalizer from running again
        /// after an explicit dispose.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Managed objects are touched only when disposing is true. On the finalizer path
        /// (disposing false) they may already have been finalized, so only the flag is set and the
        /// base Dispose is not called.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (_disposed) return;

            if (disposing)
            {
                // Must come before the client is nulled: once _HttpClient is null,
                // CancelPendingRequests does nothing because of its null-conditional call.
                CancelPendingRequests();

                _HttpClient?.Dispose();
                _HttpClient = null;

                // Each service is disposed and then set to null. After this, the LoginService,
                // AdminService and TradingService properties return null.
                LoginService?.Dispose();
                AdminService?.Dispose();
                TradingService?.Dispose();

                LoginService = null;
                AdminService = null;
                TradingService = null;

                base.Dispose();
            }

            _disposed = true;
        }


        /// <summary>
        /// Cancels every request still in flight on the shared client. It is safe to call after
        /// Dispose, where the null field makes it a no-op.
        /// </summary>
        public void CancelPendingRequests()
        {
            _HttpClient?.CancelPendingRequests();
        }

        #region Properties

        /// <summary>
        /// Public setters let the service be replaced from outside. Dispose sets all three to null.
        /// </summary>
        public ILoginService LoginService { get; set; }

        public IAdminService AdminService { get; set; }

        public ITradingService TradingService { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Turns a JSON string into a T with Json.NET. A null or empty message skips
        /// deserialisation and returns null. If parsing fails or the cast to T fails, the exception
        /// is reported and null is returned, so callers must check for null.
        /// </summary>
        public T ExctractReflection<T>(string message) where T : class
        {
            //convert redis value to ref
            T _ref = default(T);
            try
            {
                if (!string.IsNullOrEmpty(message))
                    _ref = (T)JsonConvert.DeserializeObject(message, typeof(T), new JsonSerializerSettings { Formatting = Formatting.Indented });
            }
            catch (Exception e)
            {

                ApplicationManager.HandleException(e, "Empty");
            }

            return _ref;
        }

        /// <summary>
        /// The finalizer path only marks the instance disposed (see Dispose(bool)).
        /// </summary>
        ~ArkFactory()
        {
            Dispose(false);
        }

        #endregion

        #region Reflections Listener

        /// <summary>
        /// Passes every quote to the quotes view model without checking affectedId. Unlike the
        /// other handlers, it has no try/catch, so any exception goes back to the caller.
        /// </summary>
        public void OnMessage(long affectedId, QuoteRef _ref)
        {
            ApplicationManager.viewModelLocator.QuotesViewModel.NewQuote(_ref);
        }

        /// <summary>
        /// Catch transactions ref
        /// </summary>
        /// <param name="affectedId">affected user id</param>
        /// <param name="_ref">LiveTransaction ref value</param>
        public void OnMessage(long affectedId, LiveTransaction _ref)
        {
            try
            {
                // Drops the transaction when there is no logged-in user, no dealer policy, or the
                // policy denies the transaction log screen.
                if (ApplicationManager.appUser == null || ApplicationManager.appUser.DealerGenericPolicy == null ||
                    !ApplicationManager.appUser.DealerGenericPolicy.CanSeeTransactionLogScreen)
                    return;

                // Only transactions of users in the visible user dictionary are shown. The check
                // uses _ref.UserId rather than affectedId.
                if (ApplicationManager.Users != null && ApplicationManager.Users.ContainsKey(_ref.UserId))
                {
                    // A positive CurrencyId must be a known script, or the row is dropped. A
                    // CurrencyId of 0 or less skips the check, so a row with CurrencyId 0 is
                    // always added. A null Scripts leaves the nullable without a value, and the
                    // resulting exception goes to the catch below.
                    if (_ref.CurrencyId > 0 && !(ApplicationManager.Scripts?.ContainsKey(_ref.CurrencyId)).Value)
                        return;
                    ApplicationManager.viewModelLocator.LiveTransactionsViewModel.AddNewTransaction(_ref);
                }
            }
            catch (Exception e)
            {

                ApplicationManager.HandleException(e, "Empty");
            }
        }

        public void OnMessage(long affectedId, Results.LiveUser _ref)
        {
            try
            {
                if (ApplicationManager.appUser == null)
                    return;

                // A live-user record for the logged-in account ends this session when
                // multi-session is off. Navigation and the alert are queued to the UI thread, and
                // UserDisconnected runs at once without waiting for them.
                if (_ref.UserId == ApplicationManager.appUser.Id && !ApplicationManager.appUser.isMultiSession)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        try

                        {

                            await Shell.Current.GoToAsync("//LoginPage");

                            DependencyService.Get<IMessage>().LongAlert("Session Has Expired");
                        }
                        catch (Exception e)
                        {
                            
                            ApplicationManager.HandleException(e, "Empty");
                        }
                    });

                    ApplicationManager.UserDisconnected();
                    return;
                }

                // A null policy lets the message through here, unlike the transaction handler,
                // where a null policy stops it.
                if (ApplicationManager.appUser.DealerGenericPolicy != null &&
                    !ApplicationManager.appUser.DealerGenericPolicy.CanSeeLiveUsersScreen)
                    return;

                if (ApplicationManager.Users != null)
                {
                    // This filter uses affectedId rather than _ref.UserId.
                    if (!ApplicationManager.Users.ContainsKey(affectedId))
                        return;
                    ApplicationManager.viewModelLocator.LiveUsersViewModel.AddNewLiveUser(_ref, true);
                }
            }
            catch (Exception e)
            {

                ApplicationManager.HandleException(e, "Empty");
            }
        }
        /// <summary>
        /// This is async void, so callers cannot await it. The code after the policy fetch at the
        /// end runs after this method has already returned to the caller. The surrounding try/catch
        /// still covers that awaited part.
        /// </summary>
        async public void OnMessage(long affectedId, UpdateUserRef _ref)
        {
            try
            {
                if (ApplicationManager.appUser != null && ApplicationManager.Users != null && ApplicationManager.Users.ContainsKey(affectedId))
                {
                    // Client and Office accounts also carry robo-dealer, mirroring, commission and
                    // percentage-level fields. Every other user type takes the shorter branch
                    // below.
                    if ((_ref.UserType == UsersTypes_Enum.Client) || (_ref.UserType == UsersTypes_Enum.Office))
                    {
                        // The old levels are saved before any field is overwritten, so the check
                        // after the tree update can tell whether any level changed.
                        var oldLv1 = ApplicationManager.Users[affectedId].PercentageLevel1;
                        var oldLv2 = ApplicationManager.Users[affectedId].PercentageLevel2;
                        var oldLv3 = ApplicationManager.Users[affectedId].PercentageLevel3;
                        var oldLv4 = ApplicationManager.Users[affectedId].PercentageLevel4;

                        // A null field in the message means "unchanged", so only the fields that
                        // were sent are copied onto the stored user.
                        if (_ref.CurrencyPolicyId != null)
                            ApplicationManager.Users[affectedId].CurrencyPolicyId = _ref.CurrencyPolicyId.Value;
                        if (_ref.RoboDealerPolicyId != null)
                            ApplicationManager.Users[affectedId].RoboDealerPolicyId = _ref.RoboDealerPolicyId.Value;
                        if (_ref.AccountMirroringPolicyId != null)
                            ApplicationManager.Users[affectedId].AccountMirroringPolicyId = _ref.AccountMirroringPolicyId.Value;
                        if (_ref.AgentCommissionPolicyId != null)
                            ApplicationManager.Users[affectedId].AgentCommissionPolicyId = _ref.AgentCommissionPolicyId.Value;
                        if (_ref.FirstName != null)
                            ApplicationManager.Users[affectedId].FirstName = _ref.FirstName;
                        if (_ref.GenericPolicyId != null)
                            ApplicationManager.Users[affectedId].GenericPolicyId = _ref.GenericPolicyId.Value;
                        if (_ref.LastName != null)
                            ApplicationManager.Users[affectedId].LastName = _ref.LastName;
                        if (_ref.Username != null)
                            ApplicationManager.Users[affectedId].UserName = _ref.Username;
                        if (_ref.WhiteLabel != null)
                            ApplicationManager.Users[affectedId].WhiteLabel = _ref.WhiteLabel.Value;
                        if (_ref.Demo != null)
                            ApplicationManager.Users[affectedId].Demo = _ref.Demo.Value;
                        if (_ref.Locked != null)
                            ApplicationManager.Users[affectedId].Locked = _ref.Locked.Value;
                        if (_ref.PercentageLevel1 != null)
                            ApplicationManager.Users[affectedId].PercentageLevel1 = _ref.PercentageLevel1.Value;
                        if (_ref.PercentageLevel2 != null)
                            ApplicationManager.Users[affectedId].PercentageLevel2 = _ref.PercentageLevel2.Value;
                        if (_ref.PercentageLevel3 != null)
                            ApplicationManager.Users[affectedId].PercentageLevel3 = _ref.PercentageLevel3.Value;
                        if (_ref.PercentageLevel4 != null)
                            ApplicationManager.Users[affectedId].PercentageLevel4 = _ref.PercentageLevel4.Value;

                        // Called after the dictionary fields are written, with the same partial
                        // message.
                        ApplicationManager.viewModelLocator.AccountsViewModel.UpdateUserNodeInUsersTree(_ref);

                        // This compares stored values with the message's nullable levels. If a
                        // level is null in the message and the stored level has a value, the
                        // lifted comparison counts it as changed, so a message without levels can
                        // still trigger the refresh.
                        if (oldLv1 != _ref.PercentageLevel1 || oldLv2 != _ref.PercentageLevel2 || oldLv3 != _ref.PercentageLevel3 || oldLv4 != _ref.PercentageLevel4)
                        {
                            // Neither summary reload is awaited, so both run alongside the rest of
                            // this handler.
                            ApplicationManager.GetLoggedInUserCloseSummaryAsync();
                            ApplicationManager.GetLoggedInUserOpenSummaryAsync();
                        }
                    }
                    else
                    {
                        if (_ref.CurrencyPolicyId != null)
                            ApplicationManager.Users[affectedId].CurrencyPolicyId = _ref.CurrencyPolicyId.Value;
                        if (_ref.FirstName != null)
                            ApplicationManager.Users[affectedId].FirstName = _ref.FirstName;
                        if (_ref.GenericPolicyId != null)
                            ApplicationManager.Users[affectedId].GenericPolicyId = _ref.GenericPolicyId.Value;
                        if (_ref.LastName != null)
                            ApplicationManager.Users[affectedId].LastName = _ref.LastName;
                        if (_ref.Username != null)
                            ApplicationManager.Users[affectedId].UserName = _ref.Username;
                        if (_ref.WhiteLabel != null)
                            ApplicationManager.Users[affectedId].WhiteLabel = _ref.WhiteLabel.Value;
                        if (_ref.Demo != null)
                            ApplicationManager.Users[affectedId].Demo = _ref.Demo.Value;
                        if (_ref.Locked != null)
                            ApplicationManager.Users[affectedId].Locked = _ref.Locked.Value;


                        ApplicationManager.viewModelLocator.AccountsViewModel.UpdateUserNodeInUsersTree(_ref);


                        // When the update is about the logged-in account, the names are also
                        // copied onto appUser and the shell's user description is rebuilt.
                        if (affectedId == ApplicationManager.appUser.Id)
                        {
                            if (_ref.FirstName != null)
                                ApplicationManager.appUser.FirstName = _ref.FirstName;
                            if (_ref.LastName != null)
                                ApplicationManager.appUser.LastName = _ref.LastName;
                            if (_ref.Username != null)
                                ApplicationManager.appUser.UserName = _ref.Username;
                            ApplicationManager.viewModelLocator.AppShellViewModel.SetUserDescription();


                            // Each control list is replaced whole. A missing list becomes an empty
                            // one, so a message without node lists removes every matching control
                            // right from appUser.
                            if (_ref.dealerGenericPolicyIdNodes != null)
                                ApplicationManager.appUser.CanControlDealerGenericPoliciesIds = _ref.dealerGenericPolicyIdNodes;
                            else
                                ApplicationManager.appUser.CanControlDealerGenericPoliciesIds = new System.Collections.Generic.List<long>();

                            if (_ref.dealerCurrencyPolicyIdNodes != null)
                                ApplicationManager.appUser.CanControlDealerScriptsPoliciesIds = _ref.dealerCurrencyPolicyIdNodes;
                            else
                                ApplicationManager.appUser.CanControlDealerScriptsPoliciesIds = new System.Collections.Generic.List<long>();

                            if (_ref.clientGenericPolicyIdNodes != null)
                                ApplicationManager.appUser.CanControlClientGenericPoliciesIds = _ref.clientGenericPolicyIdNodes;
                            else
                                ApplicationManager.appUser.CanControlClientGenericPoliciesIds = new System.Collections.Generic.List<long>();

                            if (_ref.ClientCurrencyPolicyIdNodes != null)
                                ApplicationManager.appUser.CanControlClientScriptsPoliciesIds = _ref.ClientCurrencyPolicyIdNodes;
                            else
                                ApplicationManager.appUser.CanControlClientScriptsPoliciesIds = new System.Collections.Generic.List<long>();


                            if (_ref.roboDealerPolicyIdNodes != null)
                                ApplicationManager.appUser.CanControlRoboDealerPoliciesIds = _ref.roboDealerPolicyIdNodes;
                            else
                                ApplicationManager.appUser.CanControlRoboDealerPoliciesIds = new System.Collections.Generic.List<long>();

                            if (_ref.accountMirroringPolicyIdNodes != null)
                                ApplicationManager.appUser.CanControlAccountCopierPoliciesIds = _ref.accountMirroringPolicyIdNodes;
                            else
                                ApplicationManager.appUser.CanControlAccountCopierPoliciesIds = new System.Collections.Generic.List<long>();

                            if (_ref.agentCommissionPolicyIdNodes != null)
                                ApplicationManager.appUser.CanControlAgentCommissionPoliciesIds = _ref.agentCommissionPolicyIdNodes;
                            else
                                ApplicationManager.appUser.CanControlAgentCommissionPoliciesIds = new System.Collections.Generic.List<long>();

                            

                            // A change of the account's generic policy loads the new one from the
                            // server. The old one is cloned first so
                            // ShowHideAccordingToGenericPolicy can compare old and new settings
                            // once the fetch finishes.
                            if (_ref.GenericPolicyId != null && _ref.GenericPolicyId != ApplicationManager.appUser.DealerGenericPolicy.Id)
                            {
                                var oldDealerGenericPolicy = ApplicationManager.appUser.DealerGenericPolicy.Clone();
                                await ApplicationManager.GetLoggedInUserGenericPolicyDetailsAsync();
                                ApplicationManager.ShowHideAccordingToGenericPolicy(oldDealerGenericPolicy);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {

                ApplicationManager.HandleException(e, "Empty");
            }
        }
        /// <summary>
        /// Handles changes to a dealer generic policy that appUser knows about; policy ids outside
        /// DealerGenericPoliciesDicc are ignored.
        /// </summary>
        public void OnMessage(long affectedId, DealerGenericPolicy _ref)
        {
            try
            {
                if (ApplicationManager.appUser == null)
                    return;
                if (ApplicationManager.appUser.DealerGenericPoliciesDicc.ContainsKey(affectedId))
                {
                    // The stored copy is always refreshed. The account's active policy is swapped
                    // only when affectedId is that policy's id.
                    ApplicationManager.FillDealerGenericPolicy(affectedId, _ref);
                    if (ApplicationManager.appUser.DealerGenericPolicy.Id == affectedId)
                    {
                        // The clone is taken before the assignment so the visibility update can
                        // compare the previous settings with _ref.
                        var oldDealerGenericPolicy = ApplicationManager.appUser.DealerGenericPolicy.Clone();
                        ApplicationManager.appUser.DealerGenericPolicy = _ref;
                        ApplicationManager.ShowHideAccordingToGenericPolicy(oldDealerGenericPolicy);
                    }
                }
            }
            catch (Exception e)
            {

                ApplicationManager.HandleException(e, "Empty");
            }
        }
        /// <summary>
        /// Adds a new user. affectedId must already be visible and _ref.Id must not be, so a
        /// repeated message adds nothing.
        /// </summary>
        public void OnMessage(long affectedId, User _ref)
        {
            try
            {
                if (ApplicationManager.Users != null)
                {
                    if (ApplicationManager.Users.ContainsKey(affectedId) && !ApplicationManager.Users.ContainsKey(_ref.Id))
                    {
                        ApplicationManager.AddUserToDictionary(_ref);
                        ApplicationManager.viewModelLocator.AccountsViewModel.AddUser(_ref);
                    }
                }
            }
            catch (Exception e)
            {

                ApplicationManager.HandleException(e, "Empty");
            }
        }
        /// <summary>
        /// Routes generic delete messages by their Reflection value. A null message, or a value not
        /// listed below, does nothing.
        /// </summary>
        public void OnMessage(long affectedId, Message _ref)
        {
            try
            {
                if (_ref != null)
                {
                    switch (_ref.Reflection)
                    {
                        case Reflections_Enum.Delete_Amount_Unit:
                        case Reflections_Enum.Delete_Robo_Dealer_Policy:
                        case Reflections_Enum.Delete_AccountCopier_Policy:
                        case Reflections_Enum.Delete_AgentCommission_Policy:
                            //no action
                            break;
                        case Reflections_Enum.Delete_Client_Office:
                        case Reflections_Enum.Delete_Dealer_Department:
                            DeleteUserReflection(affectedId);
                            break;
                        case Reflections_Enum.Delete_Currency:
                            DeleteScriptReflection(affectedId);
                            break;
                    }
                }

            }
            catch (Exception e)
            {

                ApplicationManager.HandleException(e, "Empty");
            }
        }

        /// <summary>
        /// Removes a script only if it is present. Unknown ids and a null Scripts dictionary are
        /// ignored.
        /// </summary>
        void DeleteScriptReflection(long affectedId)
        {
            try
            {
                if (ApplicationManager.Scripts != null)
                {
                    if (ApplicationManager.Scripts.ContainsKey(affectedId))
                    {
                        ApplicationManager.DeleteScriptFromDictionary(affectedId);
                    }
                }
            }
            catch (Exception e)
            {

                ApplicationManager.HandleException(e, "Empty");
            }
        }

        /// <summary>
        /// Removes a user from the accounts tree and from the dictionary, in that order.
        /// </summary>
        void DeleteUserReflection(long affectedId)
        {
            try
            {
                if (ApplicationManager.Users != null)
                {
                    if (ApplicationManager.Users.ContainsKey(affectedId))
                    {
                        // Must run before the delete below, because RemoveUser is given the user
                        // object read from the dictionary entry that the delete removes.
                        ApplicationManager.viewModelLocator.AccountsViewModel.RemoveUser(ApplicationManager.Users[affectedId]);
                        ApplicationManager.DeleteUserFromDictionary(affectedId);
                    }
                }
            }
            catch (Exception e)
            {

                ApplicationManager.HandleException(e, "Empty");
            }
        }

        /// <summary>
        /// Drops the live-user row whose key comes in the message, but only for users in the
        /// visible dictionary.
        /// </summary>
        public void OnMessage(long affectedId, UserLogoutRef _ref)
        {
            try
            {
                if (ApplicationManager.Users != null)
                {
                    if (ApplicationManager.Users.ContainsKey(affectedId))
                    {
                        ApplicationManager.viewModelLocator.LiveUsersViewModel.DeleteLiveUserFromDictionary(_ref.RedisKey);
                    }
                }
            }
            catch (Exception e)
            {

                ApplicationManager.HandleException(e, "Empty");
            }
        }

        /// <summary>
        /// Handles a disconnect for a visible user. For the logged-in account it decides between
        /// ending this session and removing one live-user row.
        /// </summary>
        public void OnMessage(long affectedId, UserDisconnectRef _ref)
        {
            try
            {
                if (ApplicationManager.appUser != null && ApplicationManager.Users != null && ApplicationManager.Users.ContainsKey(affectedId))
                {
                    if (affectedId == ApplicationManager.appUser.Id)
                    {
                        // The session ends when the message has no key or its key matches this
                        // session's key. For example, if appUser.RedisKey is "A" and the message
                        // carries "B", the session stays open and only row "B" is removed below.
                        if (_ref == null || _ref.RedisKey == null || ApplicationManager.appUser.RedisKey == _ref.RedisKey)
                        {
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                try

                                {

                                    await Shell.Current.GoToAsync("//LoginPage");
                                    DependencyService.Get<IMessage>().LongAlert("Session Has Expired");
                                }
                                catch (Exception e)
                                {
                                    
                                    ApplicationManager.HandleException(e, "Empty");
                                }
                            });
                            ApplicationManager.UserDisconnected();
                            return;
                        }
                    }

                    Items.LiveUserItem liveUserItem = null;
                    // The live-user collection is scanned under its lock. Only the first matching
                    // row is taken, and it is deleted after the lock is released. With no key in
                    // the message, the first row for that user is removed.
                    lock (ApplicationManager.viewModelLocator.LiveUsersViewModel.LockObj)
                    {
                        liveUserItem = ApplicationManager.viewModelLocator.LiveUsersViewModel.LiveUsersDictionary.Where(user => user != null && user.UserId == affectedId && (_ref == null || _ref.RedisKey == null || _ref.RedisKey == user.RedisKey)).FirstOrDefault();
                    }
                    if (liveUserItem != null)
                    {
                        ApplicationManager.viewModelLocator.LiveUsersViewModel.DeleteLiveUserFromDictionary(liveUserItem.RedisKey);
                    }
                }
            }
            catch (Exception e)
            {

                ApplicationManager.HandleException(e, "Empty");
            }
        }

        /// <summary>
        /// Only the "amountscalevalue" key is handled, matched case-sensitively. Values that do not
        /// parse as an int are ignored; for example, "3" sets 3 and "3.5" changes nothing.
        /// </summary>
        public void OnMessage(long affectedId, UpdateSpaceStationRef _ref)
        {
            try
            {
                if (_ref.Key == "amountscalevalue")
                {
                    if (ApplicationManager.appUser != null && int.TryParse(_ref.Value, out int amountScaleValue))
                        ApplicationManager.appUser.AmountScaleValue = amountScaleValue;
                }
            }
            catch (Exception e)
            {

                ApplicationManager.HandleException(e, "Empty");
            }
        }

        /// <summary>
        /// Shows a liquidation alert on the UI thread. The visibility check uses affectedId, while
        /// the alert text names _ref.userId.
        /// </summary>
        public void OnMessage(long affectedId, AccountLiquidatedRef _ref)
        {
            try
            {
                if (ApplicationManager.Users != null)
                {
                    if (ApplicationManager.Users.ContainsKey(affectedId))
                    {

                        Device.BeginInvokeOnMainThread(() =>
                        {
                            try
                            {

                                ApplicationManager.ShowAlert("User Liquidated", $"{ApplicationManager.GetUserNodeName(_ref.userId, true, true)} has been liquidated at point ({_ref.userLiquidationPoint})", "OK", "");
                            }
                            catch (Exception e)
                            {
                                
                                ApplicationManager.HandleException(e, "Empty");
                            }
                        });
                    }
                }

            }
            catch (Exception e)
            {

                ApplicationManager.HandleException(e, "Empty");
            }
        }

        /// <summary>
        /// Handles a user moving to a new parent, in three cases. If both are visible, only
        /// ParentId changes. If the user is visible but the new parent is not, the user's subtree
        /// leaves this view. If the new parent is visible but the user is not, the full user list
        /// is reloaded. If neither is visible, nothing happens.
        /// </summary>
        public void OnMessage(long affectedId, TransferRef _ref)
        {
            try
            {
                if (ApplicationManager.Users != null)
                {
                    if (ApplicationManager.Users.ContainsKey(affectedId) && ApplicationManager.Users.ContainsKey(_ref.NewParentId))
                    {
                        ApplicationManager.Users[affectedId].ParentId = _ref.NewParentId;
                    }
                    else if (ApplicationManager.Users.ContainsKey(affectedId) && !ApplicationManager.Users.ContainsKey(_ref.NewParentId))
                    {
                        // Each user that GetUserChilds returns is removed from the tree and the
                        // dictionary, and its live-user rows are deleted.
                        foreach (var child in ApplicationManager.GetUserChilds(ApplicationManager.Users[affectedId]))
                        {
                            ApplicationManager.viewModelLocator.AccountsViewModel.RemoveUser(child);
                            ApplicationManager.DeleteUserFromDictionary(child.Id);
                            //Disconnect Logged In Users
                            IEnumerable<Items.LiveUserItem> liveTempUsers;
                            lock (ApplicationManager.viewModelLocator.LiveUsersViewModel.LockObj)
                            {
                                // ToList copies the matches while the lock is held, so the deletes
                                // below work on a fixed snapshot.
                                liveTempUsers = ApplicationManager.viewModelLocator.LiveUsersViewModel.LiveUsersDictionary.Where(user => user != null && user.UserId == child.Id).ToList();
                            }
                            if (liveTempUsers != null)
                            {
                                foreach (var liveTempUser in liveTempUsers)
                                {
                                    ApplicationManager.viewModelLocator.LiveUsersViewModel.DeleteLiveUserFromDictionary(liveTempUser.RedisKey);
                                }
                            }
                        }
                    }
                    else if (!ApplicationManager.Users.ContainsKey(affectedId) && ApplicationManager.Users.ContainsKey(_ref.NewParentId))
                    {
                        ApplicationManager.GetUsers();
                    }
                }
            }
            catch (Exception e)
            {

                ApplicationManager.HandleException(e, "Empty");
            }
        }


        /// <summary>
        /// Adds a new script when affectedId is known and _ref.Id is not. Otherwise, if affectedId
        /// is known, every listed field of the stored script is overwritten from _ref.
        /// </summary>
        public void OnMessage(long affectedId, Script _ref)
        {
            try
            {
                if (ApplicationManager.Scripts != null)
                {
                    if (ApplicationManager.Scripts.ContainsKey(affectedId) && !ApplicationManager.Scripts.ContainsKey(_ref.Id))
                    {
                        ApplicationManager.AddScriptToDictionary(_ref, _ref.CopiedCurrencyId);
                        ApplicationManager.viewModelLocator.QuotesViewModel.NewScript(_ref);
                    }
                    else if (ApplicationManager.Scripts.ContainsKey(affectedId))
                    {
                        // The name change is worked out before Name is overwritten.
                        // UpdateScriptNameInSystem then runs only when the name really changed.
                        var updateName = ApplicationManager.Scripts[affectedId].Name != _ref.Name;
                        ApplicationManager.Scripts[affectedId].AmountUnitId = _ref.AmountUnitId;
                        ApplicationManager.Scripts[affectedId].AutoStopTrade = _ref.AutoStopTrade;
                        ApplicationManager.Scripts[affectedId].AutoStopTradeSeconds = _ref.AutoStopTradeSeconds;
                        ApplicationManager.Scripts[affectedId].BuyOnly = _ref.BuyOnly;
                        ApplicationManager.Scripts[affectedId].Closed = _ref.Closed;
                        ApplicationManager.Scripts[affectedId].CloseDay = _ref.CloseDay;
                        ApplicationManager.Scripts[affectedId].CloseTime = _ref.CloseTime;
                        ApplicationManager.Scripts[affectedId].ContractSize = _ref.ContractSize;
                        ApplicationManager.Scripts[affectedId].FeederName = _ref.FeederName;
                        ApplicationManager.Scripts[affectedId].Name = _ref.Name;
                        ApplicationManager.Scripts[affectedId].CurrencyTypeId = _ref.CurrencyTypeId;
                        ApplicationManager.Scripts[affectedId].DailyCloseTimeFrom1 = _ref.DailyCloseTimeFrom1;
                        ApplicationManager.Scripts[affectedId].DailyCloseTimeFrom2 = _ref.DailyCloseTimeFrom2;
                        ApplicationManager.Scripts[affectedId].DailyCloseTimeFrom3 = _ref.DailyCloseTimeFrom3;
                        ApplicationManager.Scripts[affectedId].DailyCloseTimeTo1 = _ref.DailyCloseTimeTo1;
                        ApplicationManager.Scripts[affectedId].DailyCloseTimeTo2 = _ref.DailyCloseTimeTo2;
                        ApplicationManager.Scripts[affectedId].DailyCloseTimeTo3 = _ref.DailyCloseTimeTo3;
                        ApplicationManager.Scripts[affectedId].DecimalDigits = _ref.DecimalDigits;
                        ApplicationManager.Scripts[affectedId].Description = _ref.Description;
                        ApplicationManager.Scripts[affectedId].DirectCalculation = _ref.DirectCalculation;
                        ApplicationManager.Scripts[affectedId].ExpiryDate = _ref.ExpiryDate;
                        ApplicationManager.Scripts[affectedId].MoveIfClosed = _ref.MoveIfClosed;
                        ApplicationManager.Scripts[affectedId].OpenDay = _ref.OpenDay;
                        ApplicationManager.Scripts[affectedId].OpenTime = _ref.OpenTime;
                        ApplicationManager.Scripts[affectedId].ParentId = _ref.ParentId;
                        ApplicationManager.Scripts[affectedId].RefDirectCalculation = _ref.RefDirectCalculation;
                        ApplicationManager.Scripts[affectedId].ReferenceCurrencyId = _ref.ReferenceCurrencyId;
                        ApplicationManager.Scripts[affectedId].Requotable = _ref.Requotable;
                        ApplicationManager.Scripts[affectedId].RowColor = _ref.RowColor;
                        ApplicationManager.Scripts[affectedId].SellOnly = _ref.SellOnly;
                        ApplicationManager.Scripts[affectedId].SpreadFromBid = _ref.SpreadFromBid;
                        ApplicationManager.Scripts[affectedId].TickDigits = _ref.TickDigits;
                        ApplicationManager.Scripts[affectedId].Used = _ref.Used;
                        if (updateName)
                            ApplicationManager.UpdateScriptNameInSystem(ApplicationManager.Scripts[affectedId]);
                    }
                }
            }
            catch (Exception e)
            {

                ApplicationManager.HandleException(e, "Empty");
            }
        }


        /// <summary>
        /// Uses the same three cases as the user transfer. When a script's new parent is not
        /// visible, the scripts from GetScriptChilds are removed only from the dictionary; no view
        /// model is called here.
        /// </summary>
        public void OnMessage(long affectedId, TransferScriptRef _ref)
        {
            try
            {
                if (ApplicationManager.Scripts != null)
                {

                    if (ApplicationManager.Scripts.ContainsKey(affectedId) && ApplicationManager.Scripts.ContainsKey(_ref.NewParentId))
                        ApplicationManager.Scripts[affectedId].ParentId = _ref.NewParentId;
                    else if (ApplicationManager.Scripts.ContainsKey(affectedId) && !ApplicationManager.Scripts.ContainsKey(_ref.NewParentId))
                    {
                        foreach (var child in ApplicationManager.GetScriptChilds(ApplicationManager.Scripts[affectedId]))
                        {
                            ApplicationManager.DeleteScriptFromDictionary(child.Id);
                        }
                    }
                    else if (!ApplicationManager.Scripts.ContainsKey(affectedId) && ApplicationManager.Scripts.ContainsKey(_ref.NewParentId))
                    {
                        ApplicationManager.GetScripts();
                    }
                }

            }
            catch (Exception e)
            {

                ApplicationManager.HandleException(e, "Empty");
            }
        }


        /// <summary>
        /// Shows a note alert on the UI thread only when the note targets the logged-in account.
        /// </summary>
        public void OnMessage(long affectedId, AnnounceNoteRef _ref)
        {
            try
            {
                if (ApplicationManager.appUser == null)
                    return;

                if (affectedId != ApplicationManager.appUser.Id)
                    return;

                Device.BeginInvokeOnMainThread(() =>
                {
                    try
                    {
                        ApplicationManager.ShowAlert(_ref.NoteSubject, _ref.NoteBody, "OK", "");
                    }
                    catch (Exception e)
                    {
                        
                        ApplicationManager.HandleException(e, "Empty");
                    }
                });

            }
            catch (Exception e)
            {

                ApplicationManager.HandleException(e, "Empty");
            }
        }

        /// <summary>
        /// Adds a newly opened position for a visible user to the open summary.
        /// </summary>
        public void OnMessage(long affectedId, NewMarketRef _ref)
        {
            try
            {
                if (ApplicationManager.Users == null)
                    return;

                if (!ApplicationManager.Users.ContainsKey(affectedId))
                    return;

                ApplicationManager.viewModelLocator?.OpenedSummaryViewModel?.AddUpdateOpenSummaryRecord(affectedId, _ref.PosType, _ref.PosCurrencyId, _ref.PosAmount, _ref.PosPrice, TrxLogAction_Enum._New);
            }
            catch (Exception e)
            {

                ApplicationManager.HandleException(e, "Empty");
            }
        }
        /// <summary>
        /// Works only when type, amount or price changed. The old position is taken off and the new
        /// one added. For example, an amount going from 5 to 8 takes off 5 and adds 8 at the new
        /// price.
        /// </summary>
        public void OnMessage(long affectedId, UpdateNewMarketRef _ref)
        {
            try
            {
                if (ApplicationManager.Users == null)
                    return;

                if (!ApplicationManager.Users.ContainsKey(affectedId))
                    return;

                if (_ref.OldPosType != _ref.NewPosType || _ref.OldPosAmount != _ref.NewPosAmount || _ref.OldPosPrice != _ref.NewPosPrice)
                {
                    ApplicationManager.viewModelLocator?.OpenedSummaryViewModel?.AddUpdateOpenSummaryRecord(affectedId, _ref.OldPosType, _ref.PosCurrencyId, _ref.OldPosAmount, _ref.OldPosPrice, TrxLogAction_Enum._Delete);
                    ApplicationManager.viewModelLocator?.OpenedSummaryViewModel?.AddUpdateOpenSummaryRecord(affectedId, _ref.NewPosType, _ref.PosCurrencyId, _ref.NewPosAmount, _ref.NewPosPrice, TrxLogAction_Enum._New);
                }
            }
            catch (Exception e)
            {

                ApplicationManager.HandleException(e, "Empty");
            }
        }
        /// <summary>
        /// For a deleted open position, each linked close reflection key is first passed to the
        /// DealersReflectionsAction of ApplicationManager._ArkFactory, but only when the logged-in
        /// account is a Dealer or Department. Then the position is taken off the open summary. A
        /// null or empty key list skips the first step.
        /// </summary>
        public void OnMessage(long affectedId, DeleteNewMarketRef _ref)
        {
            try
            {
                if (ApplicationManager.appUser == null || ApplicationManager.Users == null)
                    return;

                if (!ApplicationManager.Users.ContainsKey(affectedId))
                    return;

                if (_ref.DeleteCloseMarketingReflections != null && _ref.DeleteCloseMarketingReflections.Count() > 0)
                {
                    foreach (var redisKey in _ref.DeleteCloseMarketingReflections)
                    {
                        if (ApplicationManager.appUser.UserTypeId == UsersTypes_Enum.Dealer || ApplicationManager.appUser.UserTypeId == UsersTypes_Enum.Department)
                            ApplicationManager._ArkFactory.DealersReflectionsAction(redisKey);
                    }
                }
                ApplicationManager.viewModelLocator?.OpenedSummaryViewModel?.AddUpdateOpenSummaryRecord(affectedId, _ref.PosType, _ref.CurrencyId, _ref.PosOpenAmount, _ref.OpenPrice, TrxLogAction_Enum._Delete);
            }
            catch (Exception e)
            {

                ApplicationManager.HandleException(e, "Empty");
            }
        }

        /// <summary>
        /// Applies only to users in the visible dictionary.
        /// </summary>
        public void OnMessage(long affectedId, ManualCloseMarketRef _ref)
        {
            try
            {
                if (ApplicationManager.Users == null)
                    return;

                if (!ApplicationManager.Users.ContainsKey(affectedId))
                    return;

                // A manual close takes the amount off the open summary and adds the same amount to
                // the closed summary at the open price.
                ApplicationManager.viewModelLocator?.OpenedSummaryViewModel?.AddUpdateOpenSummaryRecord(affectedId, _ref.PosType, _ref.CurrencyId, _ref.CloseAmount, _ref.OpenPrice, TrxLogAction_Enum._Delete);
                ApplicationManager.viewModelLocator?.ClosedSummaryViewModel?.AddUpdateClosedSummaryRecord(affectedId, _ref.PosType, _ref.CurrencyId, _ref.CloseAmount, _ref.OpenPrice, _ref.ClosePrice, _ref.RefCurrencyClosePrice, TrxLogAction_Enum._New);
            }
            catch (Exception e)
            {

                ApplicationManager.HandleException(e, "Empty");
            }
        }

        /// <summary>
        /// When the close amount changes, the old amount goes back onto the open summary and the
        /// new one comes off. For example, 3 changed to 5 adds 3 and takes off 5, a net 2 more off
        /// the open side. The closed record is redone when the amount, close price or reference
        /// close price changes, so a price-only edit leaves the open summary as it is.
        /// </summary>
        public void OnMessage(long affectedId, UpdateCloseMarketRef _ref)
        {
            try
            {
                if (ApplicationManager.Users == null)
                    return;

                if (!ApplicationManager.Users.ContainsKey(affectedId))
                    return;

                if (_ref.OldCloseAmount != _ref.NewCloseAmount)
                {
                    ApplicationManager.viewModelLocator?.OpenedSummaryViewModel?.AddUpdateOpenSummaryRecord(affectedId, _ref.PosType, _ref.CurrencyId, _ref.OldCloseAmount, _ref.OpenPrice, TrxLogAction_Enum._New);
                    ApplicationManager.viewModelLocator?.OpenedSummaryViewModel?.AddUpdateOpenSummaryRecord(affectedId, _ref.PosType, _ref.CurrencyId, _ref.NewCloseAmount, _ref.OpenPrice, TrxLogAction_Enum._Delete);
                }
                if (_ref.OldCloseAmount != _ref.NewCloseAmount || _ref.OldClosePrice != _ref.NewClosePrice || _ref.OldRefCurrencyClosePrice != _ref.NewRefCurrencyClosePrice)
                {
                    ApplicationManager.viewModelLocator?.ClosedSummaryViewModel?.AddUpdateClosedSummaryRecord(affectedId, _ref.PosType, _ref.CurrencyId, _ref.OldCloseAmount, _ref.OpenPrice, _ref.OldClosePrice, _ref.OldRefCurrencyClosePrice, TrxLogAction_Enum._Delete);
                    ApplicationManager.viewModelLocator?.ClosedSummaryViewModel?.AddUpdateClosedSummaryRecord(affectedId, _ref.PosType, _ref.CurrencyId, _ref.NewCloseAmount, _ref.OpenPrice, _ref.NewClosePrice, _ref.NewRefCurrencyClosePrice, TrxLogAction_Enum._New);
                }
            }
            catch (Exception e)
            {

                ApplicationManager.HandleException(e, "Empty");
            }
        }

        /// <summary>
        /// Reverses a manual close: the amount goes back onto the open summary at its open price,
        /// and the matching closed record is removed.
        /// </summary>
        public void OnMessage(long affectedId, DeleteCloseMarketRef _ref)
        {
            try
            {
                if (ApplicationManager.Users == null)
                    return;

                if (!ApplicationManager.Users.ContainsKey(affectedId))
                    return;

                ApplicationManager.viewModelLocator?.OpenedSummaryViewModel?.AddUpdateOpenSummaryRecord(affectedId, _ref.PosType, _ref.CurrencyId, _ref.CloseAmount, _ref.OpenPrice, TrxLogAction_Enum._New);
                ApplicationManager.viewModelLocator?.ClosedSummaryViewModel?.AddUpdateClosedSummaryRecord(affectedId, _ref.PosType, _ref.CurrencyId, _ref.CloseAmount, _ref.OpenPrice, _ref.ClosePrice, _ref.RefCurrencyClosePrice, TrxLogAction_Enum._Delete);
            }
            catch (Exception e)
            {

                ApplicationManager.HandleException(e, "Empty");
            }
        }

        /// <summary>
        /// Closes two tickets of one currency against each other. Each ticket's amount comes off
        /// the open summary at its own open price and goes onto the closed summary with its own
        /// close prices.
        /// </summary>
        public void OnMessage(long affectedId, CloseMarketByHedgeRef _ref)
        {
            try
            {
                if (ApplicationManager.Users == null)
                    return;

                if (!ApplicationManager.Users.ContainsKey(affectedId))
                    return;

                ApplicationManager.viewModelLocator?.OpenedSummaryViewModel?.AddUpdateOpenSummaryRecord(affectedId, _ref.PosType1, _ref.CurrencyId, _ref.CloseAmountTicketId1, _ref.OpenPrice1, TrxLogAction_Enum._Delete);
                ApplicationManager.viewModelLocator?.OpenedSummaryViewModel?.AddUpdateOpenSummaryRecord(affectedId, _ref.PosType2, _ref.CurrencyId, _ref.CloseAmountTicketId2, _ref.OpenPrice2, TrxLogAction_Enum._Delete);
                ApplicationManager.viewModelLocator?.ClosedSummaryViewModel?.AddUpdateClosedSummaryRecord(affectedId, _ref.PosType1, _ref.CurrencyId, _ref.CloseAmountTicketId1, _ref.OpenPrice1, _ref.ClosePriceTicketId1, _ref.RefCurrencyClosePriceTicketId1, TrxLogAction_Enum._New);
                ApplicationManager.viewModelLocator?.ClosedSummaryViewModel?.AddUpdateClosedSummaryRecord(affectedId, _ref.PosType2, _ref.CurrencyId, _ref.CloseAmountTicketId2, _ref.OpenPrice2, _ref.ClosePriceTicketId2, _ref.RefCurrencyClosePriceTicketId2, TrxLogAction_Enum._New);
            }
            catch (Exception e)
            {

                ApplicationManager.HandleException(e, "Empty");
            }
        }
        #endregion
    }
}
