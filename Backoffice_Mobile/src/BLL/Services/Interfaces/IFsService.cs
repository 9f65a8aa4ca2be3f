using Backoffice_Mobile.BLL.Generices;
using Backoffice_Mobile.BLL.Results;
using System;
using System.Threading.Tasks;

namespace Backoffice_Mobile.BLL.Services.Interfaces
{
    /// <summary>
    /// Service for the financial standings history report.
    /// </summary>
    public interface IFsService
    {
        // Dispose Object
        void Dispose();

        // Update the New Token
        void UpdateToken(string value);

        // Get Financial Standings History Report
        Task<MultiRows<FinancialStandingsHistoryHistoryResult>> GetFinancialStandingsHistoryReportAsync(long userId, DateTime fromDate, DateTime toDate);
    }
}
