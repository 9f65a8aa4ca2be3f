/*
 * Represents one row of an open positions report read by Newtonsoft.Json. It derives from Message,
 * so every row also carries whatever members that base type defines, next to its own ticket, user,
 * currency, amounts, direction, price, commission and comment. PosType is bound to
 * NewPosition_Enum. The Dispose members only set _disposed and guard against a second run.
 */
using Backoffice_Mobile.BLL.Generices;
using static Backoffice_Mobile.Classes.Enums;
using Newtonsoft.Json;
using System;

namespace Backoffice_Mobile.BLL.Results
{
    public class OpenPositionsReportResult : Message, System.IDisposable
    {
        private bool _disposed;

        [JsonProperty("userId")]
        public long UserId { get; set; }

        [JsonProperty("ticketID")]
        public long TicketID { get; set; }

        [JsonProperty("clientTelePass")]
        public string ClientTelePass { get; set; }

        [JsonProperty("posCurrencyID")]
        public long PosCurrencyID { get; set; }

        [JsonProperty("posDate")]
        public System.DateTime PosDate { get; set; }

        [JsonProperty("openAmount")]
        public decimal OpenAmount { get; set; }

        [JsonProperty("closeAmount")]
        public decimal CloseAmount { get; set; }

        [JsonProperty("posType")]
        public NewPosition_Enum PosType { get; set; }

        [JsonProperty("posPrice")]
        public decimal PosPrice { get; set; }

        [JsonProperty("openCommission")]
        public decimal OpenCommission { get; set; }

        [JsonProperty("posComment")]
        public string PosComment { get; set; }

        public void Dispose()
        {
            Dispose(true);
            // Keeps the finalizer from running again for a row that is already disposed.
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool disposing)
        {
            if (_disposed) return;
            _disposed = true;
        }

        ~OpenPositionsReportResult()
        {
            Dispose(false);
        }
    }
}
