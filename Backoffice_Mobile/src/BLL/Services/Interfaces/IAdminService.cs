/*
 * Contract for the admin back-office calls: a heartbeat, live users and transactions, user and
 * script lists, policy lists for each kind, posting a money transaction, and a set of history
 * reports. Each data call is asynchronous and returns its records wrapped in MultiRows, or in Row
 * for single policy details. Dispose and UpdateToken are plain members with the same signatures as
 * IRestClient's. Because the interface does not extend IDisposable, a variable of this type can't
 * go in a using statement.
 */
using Backoffice_Mobile.BLL.Generices;
using Backoffice_Mobile.BLL.Models;
using Backoffice_Mobile.BLL.Results;
using Backoffice_Mobile.BLL.Util;
using System;
using System.Threading.Tasks;

namespace Backoffice_Mobile.BLL.Services.Interfaces
{
    public interface IAdminService
    {
        void Dispose();
        /// <summary>
        /// Takes a new token string; the login service, trading service and REST client declare the
        /// same member.
        /// </summary>
        void UpdateToken(string value);
        Task<MultiRows<Dummy>> HeartbeatAsync();
        Task<MultiRows<LiveUser>> GetLiveUsersAsync();
        Task<MultiRows<LiveTransaction>> GetLiveTransactionsAsync(long userId, DateTime fromDate, DateTime toDate, long numberOfRecordsLimit);
        Task<MultiRows<User>> GetUsersAsync();
        Task<MultiRows<Script>> GetScriptsAsync();
        /// <summary>
        /// The caller picks the detail type, which must implement IDisposable.
        /// </summary>
        Task<Row<T>> GetGenericPolicyDetailsAsync<T>(long policyId) where T : IDisposable;
        Task<MultiRows<NewMoneyTransactionResult>> NewMoneyTransactionAsync(NewMoneyTransactionModel model);
        /// <summary>
        /// Unlike the other report calls, most filters here are strings, and currencies come as a
        /// list of ids.
        /// </summary>
        Task<MultiRows<LiveTransaction>> GetLiveTransactionsReportAsync(long userId, DateTime fromDate, DateTime toDate, string ticketOrderId, string trxLogActionTypeId, string trxLogTransTypeId, string trxSubTypeId, System.Collections.Generic.List<long> currencyId, string ipAddress, string createdById, bool withDemo, string method);
        Task<MultiRows<MoneyTransactionReportResult>> GetMoneyTransactionsReportAsync(long userId, DateTime fromDate, DateTime toDate, bool withDemo);
        Task<MultiRows<UserDetails>> GetUsersDetailsReportAsync(long userId);
        /// <summary>
        /// Only the generic policy lists take a WithDetails flag; the script, robo, copier and
        /// agent lists take no arguments.
        /// </summary>
        Task<MultiRows<BasePolicy>> GetDealerGenericPoliciesAsync(bool WithDetails);
        Task<MultiRows<BasePolicy>> GetDealerScriptsPoliciesAsync();
        Task<MultiRows<BasePolicy>> GetClientGenericPoliciesAsync(bool WithDetails);
        Task<MultiRows<BasePolicy>> GetClientScriptsPoliciesAsync();
        Task<MultiRows<BasePolicy>> GetRoboDealerPoliciesAsync();
        Task<MultiRows<BasePolicy>> GetAccountCopierPoliciesAsync();
        Task<MultiRows<BasePolicy>> GetAgentCommissionPoliciesAsync();
        Task<MultiRows<ClosePositionHistoryResult>> GetClosedPositionsReportAsync(long userId, System.Collections.Generic.List<long> currencyId, DateTime fromDate, DateTime toDate, bool withDemo);
        Task<MultiRows<OpenPositionHistoryResult>> GetOpenHistoryReportAsync(long userId, System.Collections.Generic.List<long> currencyId, string posType, DateTime fromDate, DateTime toDate, bool withDemo);
        Task<MultiRows<PendingOrdersHistoryResult>> GetPendingOrdersReportAsync(long userId, DateTime fromDate, DateTime toDate, System.Collections.Generic.List<long> currencyIds, string orderType, bool withDemo);
        Task<MultiRows<LoginHistoryResult>> GetLoginHistoryReportAsync(long userId, DateTime fromDate, DateTime toDate, string ip, bool withDemo);
        Task<MultiRows<OpenRoboHistoryResult>> GetOpenRoboReportAsync(long userId, DateTime fromDate, DateTime toDate, bool withDemo);
        Task<MultiRows<CloseRoboHistoryResult>> GetCloseRoboReportAsync(long userId, DateTime fromDate, DateTime toDate, bool withDemo);
    }
}
