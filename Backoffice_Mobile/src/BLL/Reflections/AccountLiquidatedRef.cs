/*
 * Holds a Message subtype whose four properties Newtonsoft binds to camelCase JSON keys: a user
 * id, a liquidation type enum and two decimal liquidation points. Its dispose pattern only records
 * a flag, and both Dispose and the finalizer go through Dispose(bool).
 */
using Backoffice_Mobile.BLL.Generices;
using static Backoffice_Mobile.Classes.Enums;
using Newtonsoft.Json;
using System;

namespace Backoffice_Mobile.BLL.Reflections
{
    public class AccountLiquidatedRef : Message, IDisposable
    {
        private bool _disposed;

        [JsonProperty("userId")]
        public long userId { get; set; }

        [JsonProperty("liquidationType")]
        public LiquidationType_Enum liquidationType { get; set; }

        [JsonProperty("liquidationPoint")]
        public Decimal liquidationPoint { get; set; }

        [JsonProperty("userLiquidationPoint")]
        public Decimal userLiquidationPoint { get; set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// This only flips _disposed, so a second call, from either path, returns at the guard.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;
        }

        ~AccountLiquidatedRef()
        {
            Dispose(false);
        }
    }
}
