/*
 * Carries one close of an open position in a Message: the open ticket and its creation date, the
 * close ticket and its date, the amount, the close price and reference-currency close price, a
 * comment, commission and profit, plus user, currency, position type and open price. Dates are
 * plain strings that nothing here parses or validates. Disposal only records a flag.
 */
using Backoffice_Mobile.BLL.Generices;
using static Backoffice_Mobile.Classes.Enums;
using Newtonsoft.Json;
using System;

namespace Backoffice_Mobile.BLL.Reflections
{
    public class ManualCloseMarketRef : Message, IDisposable
    {
        private bool _disposed;

        /// <summary>
        /// Field for field, this class matches one numbered side of CloseMarketByHedgeRef plus its
        /// shared user and currency ids, though the JSON keys differ.
        /// </summary>
        [JsonProperty("openTicketId")]
        public long OpenTicketId { get; set; }

        [JsonProperty("openPositionCreatedDate")]
        public string OpenPositionCreatedDate { get; set; }

        [JsonProperty("closeTicketId")]
        public long CloseTicketId { get; set; }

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

        [JsonProperty("closeProfit")]
        public Decimal CloseProfit { get; set; }

        [JsonProperty("userId")]
        public long UserId { get; set; }

        [JsonProperty("currencyId")]
        public long CurrencyId { get; set; }

        [JsonProperty("posType")]
        public NewPosition_Enum PosType { get; set; }

        [JsonProperty("openPrice")]
        public Decimal OpenPrice { get; set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The guard makes repeat calls do nothing.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;
        }

        ~ManualCloseMarketRef()
        {
            Dispose(false);
        }
    }
}
