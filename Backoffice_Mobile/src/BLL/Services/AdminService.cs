/*
 * Wraps the admin REST endpoints in async methods. Each one builds a URL under the admin API root
 * and sends one request through the RestClient inherited from BaseService. The reply is then
 * passed through response.Get into the declared result type. Query strings come from
 * BaseService.GetQueryParameters, which drops null values, so optional filters are set to null
 * when empty, and dates are first formatted by ApplicationManager.FormatSystemDateTime. Every
 * method catches any exception, hands it to ApplicationManager.HandleException and returns null,
 * so callers must treat null as failure. UpdateToken changes the token on this instance's own
 * client only.
 */
using Backoffice_Mobile.BLL.Generices;
using Backoffice_Mobile.BLL.Models;
using Backoffice_Mobile.BLL.Results;
using Backoffice_Mobile.BLL.Services.Interfaces;
using Backoffice_Mobile.BLL.Util;
using Backoffice_Mobile.Classes;
using static Backoffice_Mobile.Classes.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Backoffice_Mobile.BLL.Services
{
    /// <summary>
    /// Holds one RestClient per instance, created by BaseService, and the admin API root in _url;
    /// all request methods read both.
    /// </summary>
    public class AdminService : BaseService, IAdminService
    {
        /// <summary>
        /// Admin API root, BaseUrl plus "/admin/api/v1"; every endpoint path below is appended to
        /// it. Cleared to null when disposed.
        /// </summary>
        private string _url;

        /// <summary>
        /// Disposal flag for this class only; BaseService keeps its own private flag, so each level
        /// guards its own cleanup.
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// BaseUrl is already set by the base constructor when this body runs. Example: baseUrl
        /// "X/" gives BaseUrl "X/apigateway" and _url "X/apigateway/admin/api/v1".
        /// </summary>
        public AdminService(string baseUrl) : base(baseUrl)

        {
            _url = this.BaseUrl + "/admin/api/v1";
        }

        /// <summary>
        /// Runs the managed cleanup once and suppresses the finalizer, since nothing is left for it
        /// to do.
        /// </summary>
        public override void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// A second call returns at once, so base.Dispose is also reached only once through this
        /// override. With disposing false (the finalizer path) only the flags are set and managed
        /// objects are left alone, as they may already be finalized.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_disposed) return;

            if (disposing)
            {
                _url = null;
            }

            _disposed = true;
            // Called last, so the base class disposes RestClient after this level's state is
            // cleared.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Runs only if Dispose was never called, and then skips managed cleanup.
        /// </summary>
        ~AdminService()
        {
            Dispose(false);
        }

        /// <summary>
        /// Forwards the token to this instance's RestClient only; each service instance creates its
        /// own client in the BaseService constructor, so other services are not updated.
        /// </summary>
        public void UpdateToken(string value)
        {
            this.RestClient.UpdateToken(value);
        }

        /// <summary>
        /// Sends a GET to the currencyType endpoint and returns the reply as Dummy rows, or null if
        /// anything throws.
        /// </summary>
        public async Task<MultiRows<Dummy>> HeartbeatAsync()
        {
            try
            {
                var url = _url + "/currencyType";

                // Awaiting inside the try means a failed request task is rethrown here and caught
                // below, instead of escaping as a faulted task.
                var response = await this.RestClient.Get(url, false);
                var result = response.Get<MultiRows<Dummy>>();
                return result;

            }
            catch (Exception ex)
            {
                // Any exception, including one from response.Get, ends here: it goes to the shared
                // handler with the tag "Empty", and the method yields null rather than throwing.
                ApplicationManager.HandleException(ex, "Empty");
                return null;
            }

        }

        /// <summary>
        /// GETs /user/get/live/users with no parameters and returns the reply as LiveUser rows.
        /// </summary>
        public async Task<MultiRows<LiveUser>> GetLiveUsersAsync()
        {
            try
            {
                var url = _url + "/user/get/live/users";

                var response = await this.RestClient.Get(url, false);
                var result = response.Get<MultiRows<LiveUser>>();
                return result;

            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
                return null;
            }

        }

        /// <summary>
        /// Fetches a user's transaction logs in a date range, capped by numberOfRecordsLimit.
        /// </summary>
        public async Task<MultiRows<LiveTransaction>> GetLiveTransactionsAsync(long userId, DateTime fromDate, DateTime toDate, long numberOfRecordsLimit)
        {
            try
            {
                // Query order is fromDate, toDate, limit. None of the three can be null, so all
                // are always sent; the long limit becomes text through ToString, e.g. 50 gives
                // "&limit=50".
                var url = _url + $"/user/{userId}/transactionLogs" + GetQueryParameters("fromDate", ApplicationManager.FormatSystemDateTime(fromDate, DateTimeFormat_Enum.DateTime, Format_Enum.ToServer, false, false), "toDate", ApplicationManager.FormatSystemDateTime(toDate, DateTimeFormat_Enum.DateTime, Format_Enum.ToServer, false, false), "limit", numberOfRecordsLimit);

                var response = await this.RestClient.Get(url, false);
                var result = response.Get<MultiRows<LiveTransaction>>();
                return result;

            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
                return null;
            }
        }

        /// <summary>
        /// GETs /user and returns the reply as User rows.
        /// </summary>
        public async Task<MultiRows<User>> GetUsersAsync()
        {
            try
            {
                var url = _url + "/user";

                var response = await this.RestClient.Get(url, false);
                var result = response.Get<MultiRows<User>>();
                return result;

            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
                return null;
            }

        }

        /// <summary>
        /// Reads the /currency endpoint but types the rows as Script items.
        /// </summary>
        public async Task<MultiRows<Script>> GetScriptsAsync()
        {
            try
            {
                var url = _url + "/currency";

                var response = await this.RestClient.Get(url, false);
                var result = response.Get<MultiRows<Script>>();
                return result;

            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
                return null;
            }

        }

        /// <summary>
        /// Fetches one policy by id, choosing the platform segment from T: DealerGenericPolicy maps
        /// to the Dealer identifier and ClientGenericPolicy to the Client identifier, each cast to
        /// int in the path. The check is exact type equality, so any other T, including a subclass
        /// of either, leaves url empty and returns null without a request. Example: T =
        /// ClientGenericPolicy and policyId 42 give _url + "/dealer/policy/" + (int)Client + "/42".
        /// </summary>
        public async Task<Row<T>> GetGenericPolicyDetailsAsync<T>(long policyId) where T : IDisposable
        {
            try
            {
                string url="";
               
                if(typeof(T) == typeof(DealerGenericPolicy))
                {
                    url = _url + $"/dealer/policy/{(int)PolicyPlatformIdentifier_Enum.Dealer}/{policyId}";
                }
                else if(typeof(T) == typeof(ClientGenericPolicy))
                {
                    url = _url + $"/dealer/policy/{(int)PolicyPlatformIdentifier_Enum.Client}/{policyId}";
                }
                // An empty url marks an unsupported T; the else branch then returns null, the same
                // value a failed request gives.
                if (url != "")
                {
                    var response = await this.RestClient.Get(url, false);
                    var result = response.Get<Row<T>>();
                    return result;
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
                return null;
            }

        }

        /// <summary>
        /// Creates a money transaction by POSTing the model as JSON and returns the reply as
        /// NewMoneyTransactionResult rows.
        /// </summary>
        public async Task<MultiRows<NewMoneyTransactionResult>> NewMoneyTransactionAsync(NewMoneyTransactionModel model)
        {
            try
            {
                var url = _url + "/money/transaction";

                // JsonConvert runs with default settings here, so JSON property names follow the
                // model's own property names and attributes.
                var response = await this.RestClient.Post(url, JsonConvert.SerializeObject(model), false);
                var result = response.Get<MultiRows<NewMoneyTransactionResult>>();
                return result;

            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
                return null;
            }

        }

        /// <summary>
        /// Filtered form of GetLiveTransactionsAsync on the same path. String filters, currency
        /// ids, method and withDemo become optional query parameters, and no limit is sent.
        /// </summary>
        public async Task<MultiRows<LiveTransaction>> GetLiveTransactionsReportAsync(long userId, DateTime fromDate, DateTime toDate, string ticketOrderId, string trxLogActionTypeId, string trxLogTransTypeId, string trxSubTypeId, List<long> currencyId, string ipAddress, string createdById, bool withDemo, string method)
        {
            try
            {
                // Each string filter is mapped from "" to null so GetQueryParameters leaves it
                // out; a null argument passes through unchanged and is left out too. currencyId is
                // joined with commas and UrlEncode turns each comma into %2c, so [3, 7] is sent as
                // currencyIds=3%2c7; a null or empty list drops the parameter. withDemo is a bool
                // and is always sent as True or False.
                var url = _url + $"/user/{userId}/transactionLogs" + GetQueryParameters("fromDate", ApplicationManager.FormatSystemDateTime(fromDate, DateTimeFormat_Enum.DateTime, Format_Enum.ToServer, false, false), "toDate", ApplicationManager.FormatSystemDateTime(toDate, DateTimeFormat_Enum.DateTime, Format_Enum.ToServer, false, false), "ticketOrderId", ticketOrderId == "" ? null : ticketOrderId, "trxLogActionTypeId", trxLogActionTypeId == "" ? null : trxLogActionTypeId, "trxLogTransTypeId", trxLogTransTypeId == "" ? null : trxLogTransTypeId, "trxSubTypeId", trxSubTypeId == "" ? null : trxSubTypeId, "currencyIds", currencyId == null || currencyId.Count == 0 ? null : string.Join(",", currencyId), "ipAddress", ipAddress == "" ? null : ipAddress, "method", method == "" ? null : method, "createdById", createdById == "" ? null : createdById, "withDemo", withDemo);

                var response = await this.RestClient.Get(url, false);
                var result = response.Get<MultiRows<LiveTransaction>>();
                return result;

            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
                return null;
            }

        }

        /// <summary>
        /// Money transaction report for one user: userId goes in the path, and the dates and
        /// withDemo go in the query.
        /// </summary>
        public async Task<MultiRows<MoneyTransactionReportResult>> GetMoneyTransactionsReportAsync(long userId, DateTime fromDate, DateTime toDate, bool withDemo)
        {
            try
            {
                // Both dates pass through FormatSystemDateTime with the same options as every
                // other report, so all date filters reach the server in one text format.
                var url = _url + $"/report/money/transaction/{userId}" + GetQueryParameters("fromDate", ApplicationManager.FormatSystemDateTime(fromDate, DateTimeFormat_Enum.DateTime, Format_Enum.ToServer, false, false), "toDate", ApplicationManager.FormatSystemDateTime(toDate, DateTimeFormat_Enum.DateTime, Format_Enum.ToServer, false, false), "withDemo", withDemo);

                var response = await this.RestClient.Get(url, false);
                var result = response.Get<MultiRows<MoneyTransactionReportResult>>();
                return result;

            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
                return null;
            }
        }

        /// <summary>
        /// User details report for userId, with no query string.
        /// </summary>
        public async Task<MultiRows<UserDetails>> GetUsersDetailsReportAsync(long userId)
        {
            try
            {
                var url = _url + $"/report/users/details/{userId}";

                var response = await this.RestClient.Get(url, false);
                var result = response.Get<MultiRows<UserDetails>>();
                return result;

            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
                return null;
            }
        }

        /// <summary>
        /// Lists Dealer-platform generic policies; WithDetails is sent as withDetail=True or
        /// withDetail=False.
        /// </summary>
        public async Task<MultiRows<BasePolicy>> GetDealerGenericPoliciesAsync(bool WithDetails)
        {
            try
            {
                // The platform identifier goes into the path as its int value; the Client variant
                // below uses the same path with the Client identifier.
                var url = _url + $"/dealer/policy/{(int)PolicyPlatformIdentifier_Enum.Dealer}" + GetQueryParameters("withDetail", WithDetails);

                var response = await this.RestClient.Get(url, false);
                var result = response.Get<MultiRows<BasePolicy>>();
                return result;

            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
                return null;
            }
        }

        /// <summary>
        /// Script policies for the Dealer platform, read from /currency/policy rather than
        /// /dealer/policy, with no query.
        /// </summary>
        public async Task<MultiRows<BasePolicy>> GetDealerScriptsPoliciesAsync()
        {
            try
            {
                var url = _url + $"/currency/policy/{(int)PolicyPlatformIdentifier_Enum.Dealer}" ;

                var response = await this.RestClient.Get(url, false);
                var result = response.Get<MultiRows<BasePolicy>>();
                return result;

            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
                return null;
            }
        }

        /// <summary>
        /// Client-platform counterpart of GetDealerGenericPoliciesAsync, with the same withDetail
        /// handling.
        /// </summary>
        public async Task<MultiRows<BasePolicy>> GetClientGenericPoliciesAsync(bool WithDetails)
        {
            try
            {
                var url = _url + $"/dealer/policy/{(int)PolicyPlatformIdentifier_Enum.Client}" + GetQueryParameters("withDetail", WithDetails);

                var response = await this.RestClient.Get(url, false);
                var result = response.Get<MultiRows<BasePolicy>>();
                return result;

            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
                return null;
            }
        }

        /// <summary>
        /// Client-platform counterpart of GetDealerScriptsPoliciesAsync.
        /// </summary>
        public async Task<MultiRows<BasePolicy>> GetClientScriptsPoliciesAsync()
        {
            try
            {
                var url = _url + $"/currency/policy/{(int)PolicyPlatformIdentifier_Enum.Client}";

                var response = await this.RestClient.Get(url, false);
                var result = response.Get<MultiRows<BasePolicy>>();
                return result;

            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
                return null;
            }
        }

        /// <summary>
        /// Reads /roboDealerPolicy into BasePolicy rows; the $ prefix has nothing to interpolate,
        /// so the path is fixed.
        /// </summary>
        public async Task<MultiRows<BasePolicy>> GetRoboDealerPoliciesAsync()
        {
            try
            {
                var url = _url + $"/roboDealerPolicy";

                var response = await this.RestClient.Get(url, false);
                var result = response.Get<MultiRows<BasePolicy>>();
                return result;

            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
                return null;
            }
        }

        /// <summary>
        /// Reads /accountMirroringPolicy into BasePolicy rows.
        /// </summary>
        public async Task<MultiRows<BasePolicy>> GetAccountCopierPoliciesAsync()
        {
            try
            {
                var url = _url + $"/accountMirroringPolicy";

                var response = await this.RestClient.Get(url, false);
                var result = response.Get<MultiRows<BasePolicy>>();
                return result;

            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
                return null;
            }
        }

        /// <summary>
        /// Reads /agentCommissionPolicy into BasePolicy rows.
        /// </summary>
        public async Task<MultiRows<BasePolicy>> GetAgentCommissionPoliciesAsync()
        {
            try
            {
                var url = _url + $"/agentCommissionPolicy";

                var response = await this.RestClient.Get(url, false);
                var result = response.Get<MultiRows<BasePolicy>>();
                return result;

            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
                return null;
            }
        }

        /// <summary>
        /// Closed positions report for userId, filtered by date range, optional currency ids and
        /// withDemo.
        /// </summary>
        public async Task<MultiRows<ClosePositionHistoryResult>> GetClosedPositionsReportAsync(long userId, List<long> currencyId, DateTime fromDate, DateTime toDate, bool withDemo)
        {
            try
            {
                // Currency handling matches the transaction report: a null or empty list drops
                // currencyIds, otherwise the ids are comma-joined, e.g. [12] gives currencyIds=12.
                var url = _url + $"/report/closed/positions/{userId}" + GetQueryParameters("fromDate", ApplicationManager.FormatSystemDateTime(fromDate, DateTimeFormat_Enum.DateTime, Format_Enum.ToServer, false, false), "toDate", ApplicationManager.FormatSystemDateTime(toDate, DateTimeFormat_Enum.DateTime, Format_Enum.ToServer, false, false), "currencyIds", currencyId == null || currencyId.Count == 0 ? null : string.Join(",", currencyId), "withDemo", withDemo);

                var response = await this.RestClient.Get(url, false);
                var result = response.Get<MultiRows<ClosePositionHistoryResult>>();
                return result;

            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
                return null;
            }
        }

        /// <summary>
        /// Open positions history for userId; posType is a path segment, not a query parameter.
        /// </summary>
        public async Task<MultiRows<OpenPositionHistoryResult>> GetOpenHistoryReportAsync(long userId, List<long> currencyId,string posType, DateTime fromDate, DateTime toDate, bool withDemo)
        {
            try
            {
                // posType is inserted as-is without UrlEncode, so its text is used in the path
                // exactly as given; a null posType interpolates as empty text.
                var url = _url + $"/report/open/history/report/{userId}/{posType}" + GetQueryParameters("fromDate", ApplicationManager.FormatSystemDateTime(fromDate, DateTimeFormat_Enum.DateTime, Format_Enum.ToServer, false, false), "toDate", ApplicationManager.FormatSystemDateTime(toDate, DateTimeFormat_Enum.DateTime, Format_Enum.ToServer, false, false), "currencyIds", currencyId == null || currencyId.Count == 0 ? null : string.Join(",", currencyId), "withDemo", withDemo);

                var response = await this.RestClient.Get(url, false);
                var result = response.Get<MultiRows<OpenPositionHistoryResult>>();
                return result;

            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
                return null;
            }
        }

        /// <summary>
        /// Pending orders report; orderType is a path segment after userId, and currencyIds follows
        /// the same null-or-empty rule.
        /// </summary>
        public async Task<MultiRows<PendingOrdersHistoryResult>> GetPendingOrdersReportAsync(long userId, DateTime fromDate, DateTime toDate, List<long> currencyIds, string orderType, bool withDemo)
        {
            try
            {
                var url = _url + $"/report/orders/{userId}/{orderType}" + GetQueryParameters("fromDate", ApplicationManager.FormatSystemDateTime(fromDate, DateTimeFormat_Enum.DateTime, Format_Enum.ToServer, false, false), "toDate", ApplicationManager.FormatSystemDateTime(toDate, DateTimeFormat_Enum.DateTime, Format_Enum.ToServer, false, false), "currencyIds", currencyIds == null || currencyIds.Count == 0 ? null : string.Join(",", currencyIds), "withDemo", withDemo);

                var response = await this.RestClient.Get(url, false);
                var result = response.Get<MultiRows<PendingOrdersHistoryResult>>();
                return result;

            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
                return null;
            }
        }

        /// <summary>
        /// Login history report; ip is optional and is dropped when it is empty or null.
        /// </summary>
        public async Task<MultiRows<LoginHistoryResult>> GetLoginHistoryReportAsync(long userId, DateTime fromDate, DateTime toDate,string ip, bool withDemo)
        {
            try
            {
                // ipAddress comes after withDemo. GetQueryParameters keeps argument order, so the
                // query reads fromDate, toDate, withDemo, then ipAddress when present.
                var url = _url + $"/report/login/history/{userId}" + GetQueryParameters("fromDate", ApplicationManager.FormatSystemDateTime(fromDate, DateTimeFormat_Enum.DateTime, Format_Enum.ToServer, false, false), "toDate", ApplicationManager.FormatSystemDateTime(toDate, DateTimeFormat_Enum.DateTime, Format_Enum.ToServer, false, false), "withDemo", withDemo, "ipAddress", ip == "" ? null : ip);

                var response = await this.RestClient.Get(url, false);
                var result = response.Get<MultiRows<LoginHistoryResult>>();
                return result;

            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
                return null;
            }
        }

        /// <summary>
        /// Open robo positions report, read from /report/pending/open/positions with the standard
        /// date and withDemo query.
        /// </summary>
        public async Task<MultiRows<OpenRoboHistoryResult>> GetOpenRoboReportAsync(long userId, DateTime fromDate, DateTime toDate, bool withDemo)
        {
            try
            {
                var url = _url + $"/report/pending/open/positions/{userId}" + GetQueryParameters("fromDate", ApplicationManager.FormatSystemDateTime(fromDate, DateTimeFormat_Enum.DateTime, Format_Enum.ToServer, false, false), "toDate", ApplicationManager.FormatSystemDateTime(toDate, DateTimeFormat_Enum.DateTime, Format_Enum.ToServer, false, false), "withDemo", withDemo);

                var response = await this.RestClient.Get(url, false);
                var result = response.Get<MultiRows<OpenRoboHistoryResult>>();
                return result;

            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
                return null;
            }
        }

        /// <summary>
        /// Closed robo positions report from /report/pending/closed/positions; the query matches
        /// the open variant.
        /// </summary>
        public async Task<MultiRows<CloseRoboHistoryResult>> GetCloseRoboReportAsync(long userId, DateTime fromDate, DateTime toDate, bool withDemo)
        {
            try
            {
                var url = _url + $"/report/pending/closed/positions/{userId}" + GetQueryParameters("fromDate", ApplicationManager.FormatSystemDateTime(fromDate, DateTimeFormat_Enum.DateTime, Format_Enum.ToServer, false, false), "toDate", ApplicationManager.FormatSystemDateTime(toDate, DateTimeFormat_Enum.DateTime, Format_Enum.ToServer, false, false), "withDemo", withDemo);

                var response = await this.RestClient.Get(url, false);
                var result = response.Get<MultiRows<CloseRoboHistoryResult>>();
                return result;

            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
                return null;
            }
        }
    }
}
