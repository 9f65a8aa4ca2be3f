using Newtonsoft.Json;
using System;

namespace Backoffice_Mobile.BLL.Results
{
    /// <summary>
    /// This is a single key/value setting row. Both key and value are strings, so any typed use of
    /// the value needs its own parsing elsewhere.
    /// </summary>
    public class SpacestationSetting : IDisposable
    {
        private long _id;
        private string _key;
        private string _value;
        private bool _disposed = false;

        /// <summary>
        /// The lowercase property names match the JSON keys. The attributes fix the keys, so
        /// renaming the properties is safe.
        /// </summary>
        [JsonProperty("id")]
        public long id
        {
            set => _id = value;
        }


        [JsonProperty("key")]
        public string key
        {
            set => _key = value;
        }

        [JsonProperty("value")]
        public string value
        {
            set => _value = value;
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
            // The guard skips clearing the fields once the object has already been disposed.
            if (!_disposed)
                if (disposing)
                {
                    // Only clean up managed resources if disposing is true.
                    _id = default(long);
                    // After disposal, the key and the value are both null.
                    _key = default(string);
                    _value = default(string);
                }
            _disposed = true;
        }
        #endregion
    }
}
