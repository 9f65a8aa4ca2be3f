/*
 * Carries two paired position records in one Message. Each field ending in 1 or 2 belongs to one
 * side and gives its open ticket, open date, close ticket, close date, amount, prices, comment,
 * commission and profit, plus that side's position type and open price. One user id and one
 * currency id serve both sides. Dates travel as strings rather than DateTime, so their format is
 * whatever the JSON sender writes, and nothing here parses them. Disposal only records a flag.
 */
using Backoffice_Mobile.BLL.Generices;
using static Backoffice_Mobile.Classes.Enums;
using Newtonsoft.Json;
using System;

namespace Backoffice_Mobile.BLL.Reflections
{
    public class CloseMarketByHedgeRef : Message, IDisposable
    {
        private bool _disposed;

        /// <summary>
        /// Fields with suffix 1 describe one side and fields with suffix 2 the other, so a field
        /// added to one side needs its twin to keep the pair symmetric.
        /// </summary>
        [JsonProperty("openTicketId1")]
        public long OpenTicketId1 { get; set; }

        [JsonProperty("openTicketId2")]
        public long OpenTicketId2 { get; set; }

        [JsonProperty("openPositionCreatedDate1")]
        public string OpenPositionCreatedDate1 { get; set; }

        [JsonProperty("openPositionCreatedDate2")]
        public string OpenPositionCreatedDate2 { get; set; }

        [JsonProperty("closeTicketId1")]
        public long CloseTicketId1 { get; set; }

        [JsonProperty("closeTicketId2")]
        public long CloseTicketId2 { get; set; }

        [JsonProperty("closeDateTicketId1")]
        public string CloseDateTicketId1 { get; set; }

        [JsonProperty("closeDateTicketId2")]
        public string CloseDateTicketId2 { get; set; }

        [JsonProperty("closeAmountTicketId1")]
        public Decimal CloseAmountTicketId1 { get; set; }

        [JsonProperty("closeAmountTicketId2")]
        public Decimal CloseAmountTicketId2 { get; set; }

        [JsonProperty("closePriceTicketId1")]
        public Decimal ClosePriceTicketId1 { get; set; }

        [JsonProperty("closePriceTicketId2")]
        public Decimal ClosePriceTicketId2 { get; set; }

        [JsonProperty("refCurrencyClosePriceTicketId1")]
        public Decimal RefCurrencyClosePriceTicketId1 { get; set; }

        [JsonProperty("refCurrencyClosePriceTicketId2")]
        public Decimal RefCurrencyClosePriceTicketId2 { get; set; }

        [JsonProperty("closeCommentTicketId1")]
        public string CloseCommentTicketId1 { get; set; }

        [JsonProperty("closeCommentTicketId2")]
        public string CloseCommentTicketId2 { get; set; }

        [JsonProperty("closeCommissionTicketId1")]
        public Decimal CloseCommissionTicketId1 { get; set; }

        [JsonProperty("closeCommissionTicketId2")]
        public Decimal CloseCommissionTicketId2 { get; set; }

        [JsonProperty("closeProfitTicketId1")]
        public Decimal CloseProfitTicketId1 { get; set; }

        [JsonProperty("closeProfitTicketId2")]
        public Decimal CloseProfitTicketId2 { get; set; }

        /// <summary>
        /// This id is shared by both sides, unlike the suffixed fields above.
        /// </summary>
        [JsonProperty("userId")]
        public long UserId { get; set; }

        [JsonProperty("currencyId")]
        public long CurrencyId { get; set; }

        [JsonProperty("posType1")]
        public NewPosition_Enum PosType1 { get; set; }

        [JsonProperty("openPrice1")]
        public Decimal OpenPrice1 { get; set; }

        [JsonProperty("posType2")]
        public NewPosition_Enum PosType2 { get; set; }

        [JsonProperty("openPrice2")]
        public Decimal OpenPrice2 { get; set; }

        /// <summary>
        /// This calls Dispose(true) and then suppresses finalization, so the finalizer below does
        /// not run later for an object that is already disposed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;
        }

        /// <summary>
        /// This runs only if Dispose was never called, and it takes the same guarded path.
        /// </summary>
        ~CloseMarketByHedgeRef()
        {
            Dispose(false);
        }
    }
}
