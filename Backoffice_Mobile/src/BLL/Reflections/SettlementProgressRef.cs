using Backoffice_Mobile.BLL.Generices;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Message = Backoffice_Mobile.BLL.Generices.Message;

namespace Backoffice_Mobile.BLL.Reflections
{
    /// <summary>
    /// This is a settlement progress notice. It carries a position within a total, a phase name, a
    /// token and the affected user ids.
    /// </summary>
    public class SettlementProgressRef : Message, IDisposable
    {
        /// <summary>
        /// The current index is stored as received and is not checked against the total size.
        /// </summary>
        private long _currentIndex;
        private long _totalSize;
        private string _phase;
        private string _token;
        private List<long> _userIds;
        private bool _disposed = false;

        /// <summary>
        /// No range is enforced here. Whether the index counts from zero or one is not set by this
        /// class, so anything turning it into a percentage must decide that itself.
        /// </summary>
        [JsonProperty("currentIndex")]
        public long CurrentIndex
        {
            set => _currentIndex = value;
        }


        [JsonProperty("totalSize")]
        public long TotalSize
        {
            set => _totalSize = value;
        }


        /// <summary>
        /// Phase is free text from the server and is not mapped to an enum.
        /// </summary>
        [JsonProperty("phase")]
        public string Phase
        {
            set => _phase = value;
        }

        [JsonProperty("token")]
        public string Token
        {
            set => _token = value;
        }


        /// <summary>
        /// The list is kept by reference, not copied. If userIds is missing from the JSON, the
        /// field stays null.
        /// </summary>
        [JsonProperty("userIds")]
        public List<long> UserIds
        {
            set => _userIds = value;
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
            // The fields are cleared only on the first call with disposing set to true. The flag
            // is set in either case.
            if (!_disposed)
                if (disposing)
                {
                    // Only clean up managed resources if disposing is true.
                    _currentIndex = default(long);
                    // After disposal, both numbers are zero. A ratio of current index to total
                    // size computed then would divide by zero.
                    _totalSize = default(long);
                    _phase = default(string);
                    _token = default(string);
                    _userIds = default(List<long>);
                }
            _disposed = true;
        }
        #endregion
    }

}
