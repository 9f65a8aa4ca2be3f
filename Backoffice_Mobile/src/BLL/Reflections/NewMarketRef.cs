/*
 * Describes one newly opened position as a Message. It holds the ticket, currency, date string,
 * amount, price, type, comment and open commission, together with user, reference currency,
 * contract size, two direct-calculation flags and a required margin with its type enum. Disposal
 * only sets a flag, on a path shared by Dispose and the finalizer.
 */
using Backoffice_Mobile.BLL.Generices;
using static Backoffice_Mobile.Classes.Enums;
using Newtonsoft.Json;
using System;

namespace Backoffice_Mobile.BLL.Reflections
{
    public class NewMarketRef : Message, IDisposable
    {
        private bool _disposed;

        [JsonProperty("ticketId")]
        public long TicketId { get; set; }

        [JsonProperty("posCurrencyId")]
        public long PosCurrencyId { get; set; }

        /// <summary>
        /// The date is kept as unparsed text, so its format is set by whoever writes the JSON.
        /// </summary>
        [JsonProperty("posDate")]
        public string PosDate { get; set; }

        [JsonProperty("posAmount")]
        public Decimal PosAmount { get; set; }

        [JsonProperty("posPrice")]
        public Decimal PosPrice { get; set; }

        [JsonProperty("posType")]
        public NewPosition_Enum PosType { get; set; }

        [JsonProperty("posComment")]
        public string PosComment { get; set; }

        [JsonProperty("openCommission")]
        public Decimal OpenCommission { get; set; }

        [JsonProperty("userId")]
        public long UserId { get; set; }

        [JsonProperty("refCurrencyId")]
        public long RefCurrencyId { get; set; }

        [JsonProperty("contractSize")]
        public Decimal ContractSize { get; set; }

        [JsonProperty("directCalculation")]
        public Boolean DirectCalculation { get; set; }

        [JsonProperty("refDirectCalculation")]
        public bool RefDirectCalculation { get; set; }

        /// <summary>
        /// The margin decimal and its type enum arrive as two separate keys, and nothing here ties
        /// them together or checks them.
        /// </summary>
        [JsonProperty("requiredMargin")]
        public Decimal RequiredMargin { get; set; }

        [JsonProperty("requiredMarginType")]
        public RequiredMarginType_Enum RequiredMarginType { get; set; }

        /// <summary>
        /// Dispose(true) runs first, and GC.SuppressFinalize then stops the finalizer from running
        /// for this instance.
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

        ~NewMarketRef()
        {
            Dispose(false);
        }
    }
}
