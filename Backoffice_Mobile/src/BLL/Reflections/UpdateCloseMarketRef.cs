/*
 * Records an edit to a close ticket as a Message. It holds paired new and old values for the close
 * date, amount, close price, reference-currency close price, comment, commission and profit, plus
 * the open and close ticket ids, user, currency, position type and open price. Each change is sent
 * as both values rather than as a difference, and nothing here compares or computes them. Disposal
 * only records a flag.
 */
using Backoffice_Mobile.BLL.Generices;
using static Backoffice_Mobile.Classes.Enums;
using Newtonsoft.Json;
using System;

namespace Backoffice_Mobile.BLL.Reflections
{
    public class UpdateCloseMarketRef : Message, IDisposable
    {
        private bool _disposed;

        [JsonProperty("openTicketId")]
        public long OpenTicketId { get; set; }

        [JsonProperty("closeTicketId")]
        public long CloseTicketId { get; set; }

        /// <summary>
        /// Both dates are plain strings, so whether they match as text depends on the sender
        /// formatting them alike.
        /// </summary>
        [JsonProperty("newCloseDate")]
        public string NewCloseDate { get; set; }

        [JsonProperty("oldCloseDate")]
        public string OldCloseDate { get; set; }

        /// <summary>
        /// For example, an amount edited from 1.5 to 2 gives newCloseAmount 2 and oldCloseAmount
        /// 1.5, and a reader who wants the change subtracts them itself.
        /// </summary>
        [JsonProperty("newCloseAmount")]
        public Decimal NewCloseAmount { get; set; }

        [JsonProperty("oldCloseAmount")]
        public Decimal OldCloseAmount { get; set; }

        [JsonProperty("newClosePrice")]
        public Decimal NewClosePrice { get; set; }

        [JsonProperty("oldClosePrice")]
        public Decimal OldClosePrice { get; set; }

        [JsonProperty("newRefCurrencyClosePrice")]
        public Decimal NewRefCurrencyClosePrice { get; set; }

        [JsonProperty("oldRefCurrencyClosePrice")]
        public Decimal OldRefCurrencyClosePrice { get; set; }

        [JsonProperty("newCloseComment")]
        public string NewCloseComment { get; set; }

        [JsonProperty("oldCloseComment")]
        public string OldCloseComment { get; set; }

        [JsonProperty("newCloseCommission")]
        public Decimal NewCloseCommission { get; set; }

        [JsonProperty("oldCloseCommission")]
        public Decimal OldCloseCommission { get; set; }

        [JsonProperty("newCloseProfit")]
        public Decimal NewCloseProfit { get; set; }

        [JsonProperty("oldCloseProfit")]
        public Decimal OldCloseProfit { get; set; }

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
        /// This only sets _disposed, and repeat calls return early.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;
        }

        ~UpdateCloseMarketRef()
        {
            Dispose(false);
        }
    }
}
