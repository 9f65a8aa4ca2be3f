/*
 * Trading-side calls: a user's financial standings, summaries of positions closed in a date range
 * and of open positions, opening a position manually, and reports on open positions and on
 * financial standings history. Like the admin service, it carries its own Dispose and UpdateToken.
 */
using Backoffice_Mobile.BLL.Generices;
using Backoffice_Mobile.BLL.Models;
using Backoffice_Mobile.BLL.Results;
using Backoffice_Mobile.BLL.Util;
using System;
using System.Threading.Tasks;

namespace Backoffice_Mobile.BLL.Services.Interfaces
{
    public interface ITradingService
    {
        void Dispose();
        void UpdateToken(string value);
        Task<Row<GetFinancialStandingsResult>> GetFinancialStandingsAsync(long userId);
        Task<MultiRows<ClosedSummary>> GetClosedSummaryAsync(long userId, DateTime fromDate, DateTime toDate);
        Task<MultiRows<OpenedSummary>> GetOpenedSummaryAsync(long userId);
        Task<MultiRows<NewManualPositionResult>> NewManualOpenPositionAsync(NewManualPositionModel model);
        Task<MultiRows<OpenPositionsReportResult>> GetOpenPositionsReportAsync(long userId, System.Collections.Generic.List<long> currencyId, string posType, DateTime fromDate, DateTime toDate, bool withDemo);
        /// <summary>
        /// Takes a list of user ids rather than a single id, plus a totals flag.
        /// </summary>
        Task<MultiRows<FinancialStandingsHistoryResult>> GetFinancialStandingsReportAsync(System.Collections.Generic.List<long> userId, bool withDemo, bool withTotals);
    }
}
