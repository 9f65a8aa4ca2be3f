using Backoffice_Mobile.BLL.Generices;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Message = Backoffice_Mobile.BLL.Generices.Message;

namespace Backoffice_Mobile.BLL.Reflections
{
    /// <summary>
    /// This is a settlement completion notice. It extends Message and adds a token and the ids of
    /// the users involved.
    /// </summary>
    public class SettlementFinishedRef : Message, IDisposable
    {
        private string _token;
        private List<long> _userIds;
        private bool _disposed = false;

        [JsonProperty("token")]
        public string Token
        {
            set => _token = value;
        }


        /// <summary>
        /// The list reference is stored as given, not copied. A null or missing userIds key leaves
        /// the field null.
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
            // Cleanup runs only once. Only this class's own fields are reset; whatever Message
            // holds is left untouched.
            if (!_disposed)
                if (disposing)
                {
                    // Only clean up managed resources if disposing is true.
                    _token = default(string);
                    // Setting the field to null drops this object's reference to the list. The
                    // list itself is not cleared, so other holders of it still see its items.
                    _userIds = default(List<long>);
                }
            _disposed = true;
        }
        #endregion
    }
}
