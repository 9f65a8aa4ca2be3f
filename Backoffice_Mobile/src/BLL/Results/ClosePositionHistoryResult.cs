/*
 * Holds one row of closed-position history as read from JSON. Each property is bound to an
 * explicit key, so renaming a property does not change the wire format. A row records the closing
 * ticket next to the opening ticket id. It also carries open and close dates, amounts, prices,
 * commissions, the reference-currency price and the realised profit. Disposal holds no resources
 * and only sets a flag.
 */
using static Backoffice_Mobile.Classes.Enums;
using Newtonsoft.Json;
using System;

namespace Backoffice_Mobile.BLL.Results
{
   public class ClosePositionHistoryResult : IDisposable
   {
      private bool _disposed = false;

      #region Properties
      [JsonProperty("userID")]
      public long UserID { get; set; }

      [JsonProperty("currencyName")]
      public string CurrencyName { get; set; }

      /// <summary>
      /// TicketID and OpenTicketID come from separate keys, so one row links a close to the
      /// position it closed.
      /// </summary>
      [JsonProperty("ticketID")]
      public long TicketID { get; set; }

      /// <summary>
      /// Json.NET fills this enum from either a number or a matching member name in the JSON value.
      /// </summary>
      [JsonProperty("posType")]
      public NewPosition_Enum PosType { get; set; }

      [JsonProperty("openTicketID")]
      public long OpenTicketID { get; set; }

      [JsonProperty("posCurrencyID")]
      public long PosCurrencyID { get; set; }

      [JsonProperty("closeDate")]
      public DateTime CloseDate { get; set; }

      [JsonProperty("openDate")]
      public DateTime OpenDate { get; set; }

      /// <summary>
      /// Close and open amounts are kept apart, so a partial close shows here as a CloseAmount
      /// smaller than OpenPosAmount.
      /// </summary>
      [JsonProperty("closeAmount")]
      public decimal CloseAmount { get; set; }

      [JsonProperty("openPrice")]
      public decimal OpenPrice { get; set; }

      [JsonProperty("closePrice")]
      public decimal ClosePrice { get; set; }

      [JsonProperty("closeRefCurrencyPrice")]
      public decimal CloseRefCurrencyPrice { get; set; }

      [JsonProperty("closeCommission")]
      public decimal CloseCommission { get; set; }

      [JsonProperty("openPosAmount")]
      public decimal OpenPosAmount { get; set; }

      [JsonProperty("openCommission")]
      public decimal OpenCommission { get; set; }

      [JsonProperty("closeComment")]
      public string CloseComment { get; set; }

      [JsonProperty("closeProfit")]
      public decimal CloseProfit { get; set; }

      [JsonProperty("clientTelePass")]
      public string ClientTelePass { get; set; }
      #endregion

      public void Dispose()
       {
          Dispose(true);
          GC.SuppressFinalize(this);
       }

       /// <summary>
       /// The disposing argument is ignored. A second call returns early because the flag is
       /// already set.
       /// </summary>
       protected void Dispose(bool disposing)
       {
          if (_disposed)
             return;

          _disposed = true;
       }
       ~ClosePositionHistoryResult()
       {
          Dispose(false);
       }
    }
}
