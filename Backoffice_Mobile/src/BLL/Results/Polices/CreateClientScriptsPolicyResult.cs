using Newtonsoft.Json;
using System;

namespace Backoffice_Mobile.BLL.Results.Polices
{
    /// <summary>
    /// This class holds the id that comes back after a client currency policy is created.
    /// </summary>
    public class CreateClientScriptsPolicyResult : IDisposable
    {
        long _clientPolicyId;
        bool _disposed = false;
        /// <summary>
        /// The JSON key is spelled "ClientCurrecnyPolicyId" and must match the server byte for
        /// byte. Correcting the spelling here would leave the id at 0.
        /// </summary>
        [JsonProperty("ClientCurrecnyPolicyId")]
        public long ClientCurrencyPolicyId { set => _clientPolicyId = value; }
      
        #region IDisposable Implementation
        /// <summary>
        /// Disposes of the object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Disposes of the object and, optionally, the managed resources
        /// held by this object.
        /// </summary>
        /// <param name="disposing">
        /// Whether to dispose of managed resources held by this object.  Native
        /// resources held by this object are always disposed.
        /// </param>
        protected void Dispose(bool disposing)
        {
            // A repeated Dispose call does nothing.
            if (!_disposed)
                if (disposing)
                {
                    // Only clean up managed resources if disposing is true.
                    _clientPolicyId = default(long);
                }
            _disposed = true;
        }
        #endregion
    }
}
