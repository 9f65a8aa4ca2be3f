/*
 * Wraps the single message field that Newtonsoft.Json reads from the response to a manual position
 * request; disposal only flips a flag that is guarded against repeat calls.
 */
using Newtonsoft.Json;
using System;

namespace Backoffice_Mobile.BLL.Results
{
    public class NewManualPositionResult : System.IDisposable
    {
        private bool _disposed;

        [JsonProperty("message")]
        public string Message { get; set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool disposing)
        {
            if (_disposed) return;
            _disposed = true;
        }

        ~NewManualPositionResult()
        {
            Dispose(false);
        }
    }
}
