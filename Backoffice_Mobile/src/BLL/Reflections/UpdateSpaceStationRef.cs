using Backoffice_Mobile.BLL.Generices;
using Newtonsoft.Json;
using System;

namespace Backoffice_Mobile.BLL.Reflections
{
    /// <summary>
    /// Pushed when a server setting changes: its key and new value, both as text.
    /// </summary>
    public class UpdateSpaceStationRef : Message, IDisposable
    {
        private bool _disposed;

        [JsonProperty("key")]
        public string Key { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }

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

        ~UpdateSpaceStationRef()
        {
            Dispose(false);
        }
    }
}
