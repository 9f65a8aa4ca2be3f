/*
 * Request body for creating a policy: a name, a parent id, an optional default policy id and a
 * policy type. Json.NET writes each property under the camel-case name in its JsonProperty
 * attribute, and each property reads and writes its own private backing field.
 */
using static Backoffice_Mobile.Classes.Enums;
using Newtonsoft.Json;
using System;

namespace Backoffice_Mobile.BLL.Models.Polices
{
    public class CreateClientScriptPolicyModel : IDisposable
    {
        #region Properties

        [JsonProperty("policyName")]
        public string PolicyName { get => _policyName; set => _policyName = value; }

        [JsonProperty("parentId")]
        public long ParentId { get => _parentId; set => _parentId = value; }

        /// <summary>
        /// A null default policy id leaves the key out of the JSON altogether, rather than writing
        /// it as null.
        /// </summary>
        [JsonProperty("defaultPolicyId", NullValueHandling = NullValueHandling.Ignore)]
        public long? DefaultPolicyId { get => _defaultPolicyId; set => _defaultPolicyId = value; }

        [JsonProperty("policyTypeId")]
        public PolicyTypeEnum PolicyTypeId { get => _policyTypeId; set => _policyTypeId = value; }

        #endregion Properties


        #region Methods

        #region IDisposable
        public void Dispose() { Dispose(true); }
        /// <summary>
        /// Marks the object as disposed on the first call only and ignores disposing. No field is
        /// cleared, so the properties keep working after Dispose.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                _disposed = true;
            }
        }
        #endregion IDisposable

        #endregion Methods


        #region Fields
        private string _policyName;// policy Name
        private long _parentId;// Parent Path Id
        private long? _defaultPolicyId;// Default Policy ID
        private PolicyTypeEnum _policyTypeId;// Policy Type

        private bool _disposed;
        #endregion Fields
    }
}
