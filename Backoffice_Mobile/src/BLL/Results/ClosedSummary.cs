/*
 * Holds one row of closed-trade summary as read from JSON. The row has the position type, close
 * amount, open and close prices, commission, currency, the id the close was made for, profit and
 * an optional reference-currency price. Disposal holds no resources and only sets a flag.
 */
using static Backoffice_Mobile.Classes.Enums;
using Newtonsoft.Json;
using System;

namespace Backoffice_Mobile.BLL.Results
{
   public class ClosedSummary : IDisposable
   {
      private bool _disposed = false;

      #region Properties

      [JsonProperty("posTypeId")]
      public NewPosition_Enum PosTypeId { get; set; }

      [JsonProperty("closeAmount")]
      public decimal CloseAmount { get; set; }

      [JsonProperty("posPrice")]
      public decimal PosPrice { get; set; }

      [JsonProperty("closePrice")]
      public decimal ClosePrice { get; set; }

      [JsonProperty("closeCommission")]
      public decimal CloseCommission { get; set; }

      [JsonProperty("posCurrencyId")]
      public long PosCurrencyId { get; set; }

      [JsonProperty("closeForId")]
      public long CloseForId { get; set; }

      [JsonProperty("closeProfit")] 
      public decimal CloseProfit { get; set; }

      /// <summary>
      /// This is the only nullable decimal here. An explicit JSON null for this key leaves it null,
      /// while a null for any other decimal fails conversion. A missing key leaves the others at 0.
      /// </summary>
      [JsonProperty("closeRefCurrencyPrice")]
      public decimal? CloseRefCurrencyPrice { get; set; }

      #endregion

      public void Dispose()
       {
          Dispose(true);
          GC.SuppressFinalize(this);
       }

       /// <summary>
       /// The disposing argument is ignored. A second call returns at the flag check.
       /// </summary>
       protected void Dispose(bool disposing)
       {
          if (_disposed)
             return;

          _disposed = true;
       }
       ~ClosedSummary()
       {
          Dispose(false);
       }
    }
}
