using System;
using Backoffice_Mobile.BLL.Generices;
using Newtonsoft.Json;

namespace Backoffice_Mobile.BLL.Results
{
    /// <summary>
    /// This is a message tied to one user. The user id is nullable, so JSON with a missing or null
    /// userId still deserializes.
    /// </summary>
    public class UserIdMessageResult : IDisposable
    {
        private long? _userId;
        private string _message;
        private bool _disposed = false;

        [JsonProperty("userId")]
        public long? userId
        {
            get => _userId;
            set => _userId = value;
        }


        [JsonProperty("message")]
        public string Message
        {
            get => _message;
            set => _message = value;
        }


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
            if (!_disposed)
                if (disposing)
                {
                    // Only clean up managed resources if disposing is true.
                    _userId = default(long);
                    _message = default(string);
                }
            // The object is marked disposed even when disposing is false, which blocks any later
            // cleanup.
            _disposed = true;
        }
        #endregion
    }
}
