/*
 * Describes one entry of an open position's history as deserialized by Newtonsoft.Json, pairing
 * ticket, user and currency ids with amounts, price, direction and commission data. Amounts and
 * prices are decimals, while PosType and PolicyCommType are bound to the NewPosition_Enum and
 * CommissionType_Enum enums. Disposal only records a flag.
 */
using static Backoffice_Mobile.Classes.Enums;
using Newtonsoft.Json;
using System;

namespace Backoffice_Mobile.BLL.Results
{
    public class OpenPositionHistoryResult : System.IDisposable
    {
        private bool _disposed;

        [JsonProperty("ticketID")]
        public long TicketID { get; set; }

        [JsonProperty("userID")]
        public long UserID { get; set; }

        [JsonProperty("posCurrencyID")]
        public long PosCurrencyID { get; set; }

        [JsonProperty("posDate")]
        public System.DateTime PosDate { get; set; }

        [JsonProperty("openAmount")]
        public decimal OpenAmount { get; set; }

        [JsonProperty("closeAmount")]
        public decimal CloseAmount { get; set; }

        [JsonProperty("posPrice")]
        public decimal PosPrice { get; set; }

        [JsonProperty("posType")]
        public NewPosition_Enum PosType { get; set; }

        [JsonProperty("openCommission")]
        public decimal OpenCommission { get; set; }

        [JsonProperty("currencyName")]
        public string CurrencyName { get; set; }

        [JsonProperty("methodType")]
        public string MethodType { get; set; }

        /// <summary>
        /// The commission policy's type and value arrive as two separate keys and are kept as a
        /// pair.
        /// </summary>
        [JsonProperty("policyCommType")]
        public CommissionType_Enum PolicyCommType { get; set; }

        [JsonProperty("policyCommValue")]
        public decimal PolicyCommValue { get; set; }

        [JsonProperty("posComment")]
        public string PosComment { get; set; }

        public void Dispose()
        {
            Dispose(true);
            // Prevents the finalizer from calling Dispose(false) after an explicit Dispose.
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool disposing)
        {
            if (_disposed) return;
            _disposed = true;
        }

        ~OpenPositionHistoryResult()
        {
            Dispose(false);
        }
    }
}
