/*
 * Carries only a new parent id, under the key newParentId, on top of Message. TransferScriptRef
 * derives from it. Disposal only sets a flag.
 */
using Backoffice_Mobile.BLL.Generices;
using Newtonsoft.Json;
using System;

namespace Backoffice_Mobile.BLL.Reflections
{
    public class TransferRef : Message, IDisposable
    {
        private bool _disposed;

        [JsonProperty("newParentId")]
        public long NewParentId { get; set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// This method is protected but not virtual, so subclasses cannot override it.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;
        }

        ~TransferRef()
        {
            Dispose(false);
        }
    }
}
