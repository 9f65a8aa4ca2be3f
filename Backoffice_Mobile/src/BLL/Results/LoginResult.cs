/*
 * Carries the user and session data that Newtonsoft.Json reads from a login response, with each
 * property bound to a camel-case JSON key through JsonProperty. Scalar identity and permission
 * fields sit beside seven lists of policy node ids, a session token and a key. Dispose, the
 * protected Dispose(bool) and the finalizer share one _disposed flag and release nothing else, so
 * disposing only marks the object.
 */
using static Backoffice_Mobile.Classes.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Backoffice_Mobile.BLL.Results
{
    public class LoginResult : System.IDisposable
    {
        /// <summary>
        /// Set by the first Dispose call, so later calls, including the finalizer's, return at
        /// once.
        /// </summary>
        private bool _disposed;

        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("firstName")]
        public string FirstName { get; set; }

        [JsonProperty("lastName")]
        public string LastName { get; set; }

        [JsonProperty("userTypeId")]
        public UsersTypes_Enum UserTypeId { get; set; }

        [JsonProperty("parentId")]
        public long ParentId { get; set; }

        [JsonProperty("forceChangePW")]
        public bool ForceChangePw { get; set; }

        [JsonProperty("canTransferMoney")]
        public bool CanTransferMoney { get; set; }

        [JsonProperty("demo")]
        public bool Demo { get; set; }

        [JsonProperty("termsAccepted")]
        public bool TermsAccepted { get; set; }

        [JsonProperty("userName")]
        public string UserName { get; set; }

        [JsonProperty("gmtOffset")]
        public double GmtOffset { get; set; }

        [JsonProperty("serverGmtOffset")]
        public double ServerGmtOffset { get; set; }

        [JsonProperty("token")]
        public string Token { get; set; }

        /// <summary>
        /// With NullValueHandling.Ignore, a JSON null leaves this list untouched, so it stays null
        /// when the response sends null or omits the key; the same holds for the six lists below.
        /// </summary>
        [JsonProperty("clientCurrencyPolicyIdNodes", NullValueHandling = NullValueHandling.Ignore)]
        public System.Collections.Generic.List<long> ClientCurrencyPolicyIdNodes { get; set; }

        [JsonProperty("clientGenericPolicyIdNodes", NullValueHandling = NullValueHandling.Ignore)]
        public System.Collections.Generic.List<long> ClientGenericPolicyIdNodes { get; set; }

        [JsonProperty("dealerCurrencyPolicyIdNodes", NullValueHandling = NullValueHandling.Ignore)]
        public System.Collections.Generic.List<long> DealerCurrencyPolicyIdNodes { get; set; }

        [JsonProperty("dealerGenericPolicyIdNodes", NullValueHandling = NullValueHandling.Ignore)]
        public System.Collections.Generic.List<long> DealerGenericPolicyIdNodes { get; set; }

        [JsonProperty("roboDealerPolicyIdNodes", NullValueHandling = NullValueHandling.Ignore)]
        public System.Collections.Generic.List<long> RoboDealerPolicyIdNodes { get; set; }

        [JsonProperty("accountMirroringPolicyIdNodes", NullValueHandling = NullValueHandling.Ignore)]
        public System.Collections.Generic.List<long> AccountMirroringPolicyIdNodes { get; set; }

        [JsonProperty("agentCommissionPolicyIdNodes", NullValueHandling = NullValueHandling.Ignore)]
        public System.Collections.Generic.List<long> AgentCommissionPolicyIdNodes { get; set; }

        /// <summary>
        /// Ignoring null here lets a null in the response skip this non-nullable bool instead of
        /// failing deserialization, so it stays false.
        /// </summary>
        [JsonProperty("isMultiSession", NullValueHandling = NullValueHandling.Ignore)]
        public bool IsMultiSession { get; set; }

        [JsonProperty("redisKey")]
        public string RedisKey { get; set; }

        /// <summary>
        /// Starts at 2 and keeps that value whenever the response has no amountScaleValue key.
        /// </summary>
        [JsonProperty("amountScaleValue")]
        public int AmountScaleValue { get; set; } = 2;

        public void Dispose()
        {
            Dispose(true);
            // Stops the finalizer from running for an object that was already disposed explicitly.
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool disposing)
        {
            if (_disposed) return;
            _disposed = true;
        }

        ~LoginResult()
        {
            Dispose(false);
        }
    }
}
