/*
 * Holds one price tick for an id as a Message: bid, ask, high, low, last price and tick time.
 * Disposal only sets a flag.
 */
using Backoffice_Mobile.BLL.Generices;
using Newtonsoft.Json;
using System;

namespace Backoffice_Mobile.BLL.Reflections
{
    public class QuoteRef : Message, IDisposable
    {
        private bool _disposed;

        /// <summary>
        /// None of these properties has a JsonProperty attribute, so Newtonsoft uses the C# names,
        /// such as ID and Bid, as keys, unlike the camelCase keys in the sibling classes.
        /// </summary>
        public long ID { get; set; }

        public decimal Bid { get; set; }
        public decimal Ask { get; set; }
        public decimal High { get; set; }
        public decimal Low { get; set; }

        public decimal LastPrice { get; set; }

        public DateTime TickTime { get; set; }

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

        ~QuoteRef()
        {
            Dispose(false);
        }
    }
}
