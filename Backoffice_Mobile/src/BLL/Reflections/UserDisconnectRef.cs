using Backoffice_Mobile.BLL.Generices;
using Newtonsoft.Json;
using System;

namespace Backoffice_Mobile.BLL.Reflections
{
    /// <summary>
    /// Pushed when a session is cut off. A null RedisKey means every session of the user.
    /// </summary>
    public class UserDisconnectRef : Message, IDisposable
    {
        private bool _disposed;

        [JsonProperty("redisKey")]
        public string RedisKey { get; set; }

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

        ~UserDisconnectRef()
        {
            Dispose(false);
        }
    }
}
