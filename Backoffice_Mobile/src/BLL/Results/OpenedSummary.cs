/*
 * Summarizes one opened position as read by Newtonsoft.Json: its NewPosition_Enum direction, open
 * amount, price, opening commission, currency id and the id it was opened for. Disposal only sets
 * a flag, which is guarded against repeated calls.
 */
using static Backoffice_Mobile.Classes.Enums;
using Newtonsoft.Json;
using System;

namespace Backoffice_Mobile.BLL.Results
{
    public class OpenedSummary : System.IDisposable
    {
        private bool _disposed;

        [JsonProperty("posTypeId")]
        public NewPosition_Enum PosTypeId { get; set; }

        [JsonProperty("posOpenAmount")]
        public decimal PosOpenAmount { get; set; }

        [JsonProperty("posPrice")]
        public decimal PosPrice { get; set; }

        [JsonProperty("openCommission")]
        public decimal OpenCommission { get; set; }

        [JsonProperty("posCurrencyId")]
        public long PosCurrencyId { get; set; }

        [JsonProperty("openForId")]
        public long OpenForId { get; set; }

        public void Dispose()
        {
            Dispose(true);
            // Skips finalization for an object that Dispose has already handled.
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool disposing)
        {
            if (_disposed) return;
            _disposed = true;
        }

        ~OpenedSummary()
        {
            Dispose(false);
        }
    }
}
