/*
 * Holds one closed position handled by the robo dealer, as read from JSON. Each row keeps the
 * requested and the accepted close side by side, both the price and the creation time. The
 * requested-to-accepted gap can therefore be read from a single row. It also carries the policy
 * commission, the handling markup, value and mode, and the robo dealer parameter type that
 * applied. Disposal holds no resources and only sets a flag.
 */
using Backoffice_Mobile.BLL.Generices;
using static Backoffice_Mobile.Classes.Enums;
using Newtonsoft.Json;
using System;

namespace Backoffice_Mobile.BLL.Results
{
   public class CloseRoboHistoryResult : IDisposable
   {
      private bool _disposed = false;

      #region Properties
      [JsonProperty("id")]
      public long Id { get; set; }

      [JsonProperty("userId")]
      public long UserId { get; set; }

      [JsonProperty("marketOrderTypeId")]
      public NewPosition_Enum MarketOrderTypeId { get; set; }

      [JsonProperty("currencyId")]
      public long CurrencyId { get; set; }

      [JsonProperty("currencyName")]
      public string CurrencyName { get; set; }

      /// <summary>
      /// AcceptedClosedPositionId and OpenPositionId come from separate keys, linking the accepted
      /// close to the position it closed.
      /// </summary>
      [JsonProperty("acceptedClosedPositionId")]
      public long AcceptedClosedPositionId { get; set; }

      [JsonProperty("openPositionId")]
      public long OpenPositionId { get; set; }

      [JsonProperty("closeAmount")]
      public decimal CloseAmount { get; set; }

      /// <summary>
      /// The requested price is kept next to AcceptedClosePrice. For example, a request at 1.1000
      /// accepted at 1.1003 shows a 0.0003 difference.
      /// </summary>
      [JsonProperty("requestedClosePrice")]
      public decimal RequestedClosePrice { get; set; }

      [JsonProperty("acceptedClosePrice")]
      public decimal AcceptedClosePrice { get; set; }

      [JsonProperty("closeRefCurrencyPrice")]
      public decimal CloseRefCurrencyPrice { get; set; }

      [JsonProperty("closeComment")]
      public string CloseComment { get; set; }

      /// <summary>
      /// MethodType is a free string rather than an enum, so any value the server sends is kept
      /// as-is.
      /// </summary>
      [JsonProperty("methodType")]
      public string MethodType { get; set; }

      [JsonProperty("closeProfit")]
      public decimal CloseProfit { get; set; }

      [JsonProperty("closeCommission")]
      public decimal CloseCommission { get; set; }

      /// <summary>
      /// The commission value is read together with PolicyCommissionType, which decides how the
      /// value applies.
      /// </summary>
      [JsonProperty("policyCommissionValue")]
      public decimal PolicyCommissionValue { get; set; }

      [JsonProperty("policyCommissionType")]
      public CommissionType_Enum PolicyCommissionType { get; set; }

      [JsonProperty("requestedCreatedDate")]
      public DateTime RequestedCreatedDate { get; set; }

      [JsonProperty("acceptedCreatedDate")]
      public DateTime AcceptedCreatedDate { get; set; }

      [JsonProperty("handlingMarkup")]
      public decimal HandlingMarkup { get; set; }

      [JsonProperty("handlingValue")]
      public decimal HandlingValue { get; set; }

      [JsonProperty("handlingModeType")]
      public RoboHandling_Enum HandlingModeType { get; set; }

      /// <summary>
      /// The JSON key is set explicitly, so binding does not depend on this property's lower-case
      /// name.
      /// </summary>
      [JsonProperty("roboDealerParameterType")]
      public RoboDealerParametersTypes_Enum roboDealerParameterType { get; set; }

      [JsonProperty("ipAddress")]
      public string IpAddress { get; set; }
      #endregion

      public void Dispose()
      {
         Dispose(true);
         GC.SuppressFinalize(this);
      }

      /// <summary>
      /// The disposing argument is ignored. Only the flag changes.
      /// </summary>
      protected void Dispose(bool disposing)
      {
         if (_disposed)
            return;

         _disposed = true;
      }
      ~CloseRoboHistoryResult()
      {
         Dispose(false);
      }
   }
}
