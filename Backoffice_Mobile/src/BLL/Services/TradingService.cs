/*
 * Wraps the trading REST endpoints under the service's base address. Each call builds a URL from
 * _url, sends it through the inherited RestClient and converts the response with Get<T>. On any
 * exception it calls HandleException and returns null, so callers must treat null as a failed
 * request. UpdateToken changes the token that RestClient uses for later calls. Dispose clears the
 * URL and then hands over to the base service.
 */
using Backoffice_Mobile.BLL.Generices;
using Backoffice_Mobile.BLL.Models;
using Backoffice_Mobile.BLL.Results;
using Backoffice_Mobile.BLL.Services.Interfaces;
using Backoffice_Mobile.Classes;
using static Backoffice_Mobile.Classes.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Backoffice_Mobile.BLL.Services
{
   public class TradingService : BaseService, ITradingService
   {
      /// <summary>
      /// The prefix is fixed once in the constructor. If BaseUrl is "H", every request path starts
      /// with "H/trading/api/v1".
      /// </summary>
      private string _url;
      private bool _disposed = false;

      #region Ctor
      public TradingService(string baseUrl)
         : base(baseUrl)
      {
         _url = BaseUrl + "/trading/api/v1";
      }

      public override void Dispose()
      {
         Dispose(true);
         GC.SuppressFinalize(this);
      }

      /// <summary>
      /// The flag is set before base.Dispose runs, so a repeated call skips both this cleanup and
      /// the base cleanup. The URL is cleared only when disposing is true, not from the finalizer.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (_disposed)
            return;

         if (disposing)
         {
            _url = null;
         }

         _disposed = true;

         base.Dispose(disposing);
      }
      ~TradingService()
      {
         Dispose(false);
      }
      #endregion

      #region Methods
      public void UpdateToken(string value)
      {
         // Only requests sent through RestClient after this call use the new token.
         RestClient.UpdateToken(value);
      }

      public async Task<Row<GetFinancialStandingsResult>> GetFinancialStandingsAsync(long userId)
      {
         try
         {

            // For a userId of 42 the path ends in "/userFinancials/42".
            string url = _url + $"/userFinancials/{userId}";

            Row<GetFinancialStandingsResult> result = (await RestClient.Get(url)).Get<Row<GetFinancialStandingsResult>>();
            return result;
         }

         catch (Exception ex)
         {
            ApplicationManager.HandleException(ex, "Empty");
            // The null return is the only sign of failure the caller gets, since the exception
            // stops here.
            return null;
         }
      }

      public async Task<MultiRows<ClosedSummary>> GetClosedSummaryAsync(long userId, DateTime fromDate, DateTime toDate)
      {
         try
         {

            // Both dates go through FormatSystemDateTime with the ToServer format before
            // GetQueryParameters turns the name/value pairs into the query string.
            string url = _url + $"/user/{userId}/closedSummary"+ GetQueryParameters("fromDate", ApplicationManager.FormatSystemDateTime(fromDate, DateTimeFormat_Enum.DateTime, Format_Enum.ToServer, false), "toDate", ApplicationManager.FormatSystemDateTime(toDate, DateTimeFormat_Enum.DateTime, Format_Enum.ToServer, false));

            MultiRows<ClosedSummary> result = (await RestClient.Get(url)).Get<MultiRows<ClosedSummary>>();
            return result;
         }

         catch (Exception ex)
         {
            ApplicationManager.HandleException(ex, "Empty");
            return null;
         }
      }

      public async Task<MultiRows<OpenedSummary>> GetOpenedSummaryAsync(long userId)
      {
         try
         {

            string url = _url + $"/user/{userId}/openedSummary";

            MultiRows<OpenedSummary> result = (await RestClient.Get(url)).Get<MultiRows<OpenedSummary>>();
            return result;
         }

         catch (Exception ex)
         {
            ApplicationManager.HandleException(ex, "Empty");
            return null;
         }
      }

      public async Task<MultiRows<NewManualPositionResult>> NewManualOpenPositionAsync(NewManualPositionModel model)
      {
         try
         {

            // Appended to _url, the full path becomes
            // ".../trading/api/v1/trading/manual/new/market".
            string url = _url + "/trading/manual/new/market";

            // The model is serialized with Json.NET defaults and sent as the POST body.
            MultiRows<NewManualPositionResult> result = (await RestClient.Post(url, JsonConvert.SerializeObject(model))).Get<MultiRows<NewManualPositionResult>>();
            return result;
         }

         catch (Exception ex)
         {
            ApplicationManager.HandleException(ex, "Empty");
            return null;
         }
      }

      public async Task<MultiRows<OpenPositionsReportResult>> GetOpenPositionsReportAsync
         (long userId, List<long> currencyIds, string posType, DateTime fromDate, DateTime toDate, bool withDemo)
      {
         try
         {

            // posType is placed in the path as given. A null or empty currencyIds list sends null
            // for that parameter, while [3, 5] becomes "3,5".
            string url = _url + $"/report/open/positions/{userId}/{posType}" +
               GetQueryParameters("fromDate", ApplicationManager.FormatSystemDateTime(fromDate, DateTimeFormat_Enum.DateTime, Format_Enum.ToServer, false), 
               "toDate", ApplicationManager.FormatSystemDateTime(toDate, DateTimeFormat_Enum.DateTime, Format_Enum.ToServer, false),
               "currencyIds", (currencyIds == null || currencyIds.Count == 0) ? null : string.Join(",", currencyIds),
               "withDemo", withDemo);

            MultiRows<OpenPositionsReportResult> result = (await RestClient.Get(url)).Get<MultiRows<OpenPositionsReportResult>>();
            return result;
         }

         catch (Exception ex)
         {
            ApplicationManager.HandleException(ex, "Empty");
            return null;
         }
      }

      public async Task<MultiRows<FinancialStandingsHistoryResult>> GetFinancialStandingsReportAsync(
         List<long> userId, bool withDemo, bool withTotals)
      {
         try
         {
            // A null userId list throws on Count, and the catch below turns that into a null
            // result. An empty list sends null for userIds.
            string url = _url + "/report/finance" +
               GetQueryParameters("withDemo", withDemo, "withTotals", withTotals, 
               "userIds", (userId.Count == 0) ? null : string.Join(",", userId));

            MultiRows<FinancialStandingsHistoryResult> result = (await RestClient.Get(url)).Get<MultiRows<FinancialStandingsHistoryResult>>();
            return result;
         }

         catch (Exception ex)
         {
            ApplicationManager.HandleException(ex, "Empty");
            return null;
         }
      }
      #endregion
   }
}
