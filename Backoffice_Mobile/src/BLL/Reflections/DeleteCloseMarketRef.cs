/*
 * Describes one close ticket tied to an open ticket in a Message: the close date as a string, the
 * amount, two prices, a comment, commission and profit, plus user, currency, position type, open
 * price and a LastTicket flag. Disposal only sets a flag.
 */
using Backoffice_Mobile.BLL.Generices;
using static Backoffice_Mobile.Classes.Enums;
using Newtonsoft.Json;
using System;

namespace Backoffice_Mobile.BLL.Reflections
{
    public class DeleteCloseMarketRef : Message, IDisposable
    {
        private bool _disposed;

        [JsonProperty("closeTicketId")]
        public long CloseTicketId { get; set; }

        [JsonProperty("openTicketId")]
        public long OpenTicketId { get; set; }

        [JsonProperty("closeDate")]
        public string CloseDate { get; set; }

        [JsonProperty("closeAmount")]
        public Decimal CloseAmount { get; set; }

        [JsonProperty("closePrice")]
        public Decimal ClosePrice { get; set; }

        [JsonProperty("refCurrencyClosePrice")]
        public Decimal RefCurrencyClosePrice { get; set; }

        [JsonProperty("closeComment")]
        public string CloseComment { get; set; }

        [JsonProperty("closeCommission")]
        public Decimal CloseCommission { get; set; }

        /// <summary>
        /// The JSON key here is spelled CloseProfit with a capital C, so serialized output uses
        /// that spelling, unlike the closeProfit key in ManualCloseMarketRef.
        /// </summary>
        [JsonProperty("CloseProfit")]
        public Decimal CloseProfit { get; set; }

        [JsonProperty("userId")]
        public long UserId { get; set; }

        [JsonProperty("currencyId")]
        public long CurrencyId { get; set; }

        [JsonProperty("posType")]
        public NewPosition_Enum PosType { get; set; }

        [JsonProperty("openPrice")]
        public Decimal OpenPrice { get; set; }

        [JsonProperty("lastTicket")]
        public Boolean LastTicket { get; set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The first call sets _disposed, and later calls, from Dispose or the finalizer, return at
        /// once.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;
        }

        ~DeleteCloseMarketRef()
        {
            Dispose(false);
        }
    }
}
