/*
 * Filled from a live-feed message by its redisKey. A second Dispose returns at once, and
 * SuppressFinalize keeps the finalizer from running after an explicit Dispose.
 */
using Backoffice_Mobile.BLL.Generices;
using Newtonsoft.Json;
using System;

namespace Backoffice_Mobile.BLL.Reflections
{
    /// <summary>
    /// Pushed when a session ends by logout. RedisKey names the session.
    /// </summary>
    public class UserLogoutRef : Message, IDisposable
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

        ~UserLogoutRef()
        {
            Dispose(false);
        }
    }
}
