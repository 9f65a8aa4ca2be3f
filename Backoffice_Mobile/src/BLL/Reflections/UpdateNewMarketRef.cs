/*
 * Records an edit to an open position as a Message, carrying new and old values side by side for
 * the date, amount, price, position type, comment and open commission, plus the ticket, currency
 * and user ids. Storing both values means the prior state travels with the change. Disposal only
 * sets a flag.
 */
using Backoffice_Mobile.BLL.Generices;
using static Backoffice_Mobile.Classes.Enums;
using Newtonsoft.Json;
using System;

namespace Backoffice_Mobile.BLL.Reflections
{
    public class UpdateNewMarketRef : Message, IDisposable
    {
        private bool _disposed;

        [JsonProperty("ticketId")]
        public long TicketId { get; set; }

        [JsonProperty("posCurrencyId")]
        public long PosCurrencyId { get; set; }

        /// <summary>
        /// The dates stay strings, and nothing here parses them.
        /// </summary>
        [JsonProperty("newPosDate")]
        public string NewPosDate { get; set; }

        [JsonProperty("oldPosDate")]
        public string OldPosDate { get; set; }

        [JsonProperty("newPosAmount")]
        public Decimal NewPosAmount { get; set; }

        [JsonProperty("oldPosAmount")]
        public Decimal OldPosAmount { get; set; }

        [JsonProperty("newPosPrice")]
        public Decimal NewPosPrice { get; set; }

        [JsonProperty("oldPosPrice")]
        public Decimal OldPosPrice { get; set; }

        /// <summary>
        /// Both type fields use NewPosition_Enum, so a type change shows up as NewPosType differing
        /// from OldPosType.
        /// </summary>
        [JsonProperty("newPosType")]
        public NewPosition_Enum NewPosType { get; set; }

        [JsonProperty("oldPosType")]
        public NewPosition_Enum OldPosType { get; set; }

        [JsonProperty("newPosComment")]
        public string NewPosComment { get; set; }

        [JsonProperty("oldPosComment")]
        public string OldPosComment { get; set; }

        [JsonProperty("newPosOpenCommission")]
        public Decimal NewPosOpenCommission { get; set; }

        [JsonProperty("oldPosOpenCommission")]
        public Decimal OldPosOpenCommission { get; set; }

        [JsonProperty("userId")]
        public long UserId { get; set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// This sets a guarded flag, and both the finalizer and Dispose end here.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;
        }

        ~UpdateNewMarketRef()
        {
            Dispose(false);
        }
    }
}
