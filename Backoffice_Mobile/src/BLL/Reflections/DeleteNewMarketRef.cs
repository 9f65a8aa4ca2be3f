/*
 * Holds one open ticket's currency, position type, amount, price and commission, a list of strings
 * under the key deleteCloseMarketingReflections, and a LastTicket flag, all on top of Message.
 * Disposal only records a flag.
 */
using Backoffice_Mobile.BLL.Generices;
using static Backoffice_Mobile.Classes.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Backoffice_Mobile.BLL.Reflections
{
    public class DeleteNewMarketRef : Message, IDisposable
    {
        private bool _disposed;

        [JsonProperty("ticketId")]
        public long TicketId { get; set; }

        [JsonProperty("currencyId")]
        public long CurrencyId { get; set; }

        [JsonProperty("posType")]
        public NewPosition_Enum PosType { get; set; }

        [JsonProperty("posOpenAmount")]
        public Decimal PosOpenAmount { get; set; }

        [JsonProperty("openPrice")]
        public Decimal OpenPrice { get; set; }

        [JsonProperty("openCommission")]
        public Decimal OpenCommission { get; set; }

        /// <summary>
        /// The list has no initializer, so it stays null when the JSON omits the key or sends null.
        /// Code that iterates it needs a null check.
        /// </summary>
        [JsonProperty("deleteCloseMarketingReflections")]
        public List<String> DeleteCloseMarketingReflections { get; set; }

        [JsonProperty("lastTicket")]
        public Boolean LastTicket { get; set; }

        /// <summary>
        /// Dispose runs and then SuppressFinalize, so the finalizer is skipped after an explicit
        /// call.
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

        ~DeleteNewMarketRef()
        {
            Dispose(false);
        }
    }
}
