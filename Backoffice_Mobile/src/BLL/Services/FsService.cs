/*
 * Requests a user's financial standings history for a date range and wraps the outcome in a
 * MultiRows result. The report method posts through the inherited PostContent to the stored URL
 * and branches on the response's Status flag. On success the result has Success true and a newly
 * created ConcurrentBag. On failure the error code and message are copied into the result.
 * Disposal marks this instance and then hands off to the base class.
 */
using Backoffice_Mobile.BLL.Enums;
using Backoffice_Mobile.BLL.Generices;
using Backoffice_Mobile.BLL.Models.Common;
using Backoffice_Mobile.BLL.Results;
using Backoffice_Mobile.BLL.Services.Interfaces;
using Backoffice_Mobile.BLL.Util;
using Backoffice_Mobile.Classes;
using System;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Backoffice_Mobile.Common;
using Xamarin.Essentials;

namespace Backoffice_Mobile.BLL.Services
{
    public class FsService : BaseService, IFsService
    {
        #region Instances

        private string _url;
        private bool _disposed;

        #endregion

        #region Methods

        #region Constructor

        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The flag is checked first and set before the base call, so repeated Dispose calls reach
        /// base.Dispose(false) only once through this override.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
            }

            _disposed = true;
            base.Dispose(false);
        }
        #endregion

        #region Supporting

        /// <summary>
        /// Used To Refresh Token
        /// </summary>
        /// <param name="value"></param>
        public void UpdateToken(string value)
        {
        }

        public async Task<MultiRows<FinancialStandingsHistoryHistoryResult>>
            GetFinancialStandingsHistoryReportAsync(long userId, DateTime fromDate, DateTime toDate)
        {
            // The anonymous object takes its member names userId, fromDate and toDate from the
            // parameters, so renaming a parameter renames that member of the posted object.
            RawApiResponse response = await PostContent(_url, new
            {
                userId,
                fromDate,
                toDate
            });

            if (response.Status)
            {
                return new MultiRows<FinancialStandingsHistoryHistoryResult>
                {
                    Models = new System.Collections.Concurrent.ConcurrentBag<FinancialStandingsHistoryHistoryResult>(),
                    Success = true
                };
            }

            return new MultiRows<FinancialStandingsHistoryHistoryResult>
            {
                StatusCode = response.ErrorCode,
                ErrorMessage = response.ErrorMessage,
                Success = false
            };
        }
        #endregion

        #endregion
    }
}
