/*
 * Newtonsoft.Json fills each property from the key in its JsonProperty attribute, whatever the
 * case of the C# name. Nullable fields stay null when their key is absent. Dispose only records
 * that it ran, since the object holds nothing to release.
 */
using Backoffice_Mobile.BLL.Generices;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using static Backoffice_Mobile.Classes.Enums;

namespace Backoffice_Mobile.BLL.Reflections
{
    /// <summary>
    /// Pushed when a user is edited. Only changed fields are carried: a null field means
    /// unchanged, except the policy node lists, where null means none.
    /// </summary>
    public class UpdateUserRef : Message, IDisposable
    {
        /// <summary>
        /// Set by the first Dispose, so later calls and the finalizer return at once.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Nullable, so an absent id reads as null rather than 0.
        /// </summary>
        [JsonProperty("id")]
        public long? Id { get; set; }

        /// <summary>
        /// Not nullable, so a message without userType leaves the enum's default value rather than
        /// null.
        /// </summary>
        [JsonProperty("userType")]
        public UsersTypes_Enum UserType { get; set; }

        [JsonProperty("firstName")]
        public string FirstName { get; set; }

        [JsonProperty("lastName")]
        public string LastName { get; set; }

        [JsonProperty("username")]
        public string Username { get; set; }

        [JsonProperty("currencyPolicyId")]
        public long? CurrencyPolicyId { get; set; }

        [JsonProperty("genericPolicyId")]
        public long? GenericPolicyId { get; set; }

        [JsonProperty("roboDealerPolicyId")]
        public long? RoboDealerPolicyId { get; set; }

        [JsonProperty("accountMirroringPolicyId")]
        public long? AccountMirroringPolicyId { get; set; }

        [JsonProperty("agentCommissionPolicyId")]
        public long? AgentCommissionPolicyId { get; set; }

        [JsonProperty("whiteLabel")]
        public bool? WhiteLabel { get; set; }

        [JsonProperty("demo")]
        public bool? Demo { get; set; }

        [JsonProperty("locked")]
        public bool? Locked { get; set; }

        [JsonProperty("percentageLevel1")]
        public decimal? PercentageLevel1 { get; set; }

        [JsonProperty("percentageLevel2")]
        public decimal? PercentageLevel2 { get; set; }

        [JsonProperty("percentageLevel3")]
        public decimal? PercentageLevel3 { get; set; }

        [JsonProperty("percentageLevel4")]
        public decimal? PercentageLevel4 { get; set; }

        /// <summary>
        /// A message without a node list leaves its property null, not an empty list, so readers
        /// test for null before counting.
        /// </summary>
        [JsonProperty("dealerGenericPolicyIdNodes")]
        public List<long> dealerGenericPolicyIdNodes { get; set; }

        [JsonProperty("dealerCurrencyPolicyIdNodes")]
        public List<long> dealerCurrencyPolicyIdNodes { get; set; }

        [JsonProperty("clientGenericPolicyIdNodes")]
        public List<long> clientGenericPolicyIdNodes { get; set; }

        [JsonProperty("clientCurrencyPolicyIdNodes")]
        public List<long> ClientCurrencyPolicyIdNodes { get; set; }

        [JsonProperty("roboDealerPolicyIdNodes")]
        public List<long> roboDealerPolicyIdNodes { get; set; }

        [JsonProperty("accountMirroringPolicyIdNodes")]
        public List<long> accountMirroringPolicyIdNodes { get; set; }

        [JsonProperty("agentCommissionPolicyIdNodes")]
        public List<long> agentCommissionPolicyIdNodes { get; set; }

        /// <summary>
        /// SuppressFinalize after disposing keeps the finalizer from running for this object.
        /// </summary>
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

        /// <summary>
        /// Runs only if Dispose was never called, and passes false.
        /// </summary>
        ~UpdateUserRef()
        {
            Dispose(false);
        }
    }
}
