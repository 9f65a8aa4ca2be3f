/*
 * Holds a detailed user profile as plain JSON-mapped properties: ids, dates, contact and name
 * fields, type enums, policy ids and a set of boolean account switches. Unlike the Message-based
 * classes, it implements IDisposable directly, and its disposal only records a flag. Several C#
 * names differ from their JSON keys, so search by key when matching payloads.
 */
using static Backoffice_Mobile.Classes.Enums;
using Newtonsoft.Json;
using System;

namespace Backoffice_Mobile.BLL.Results
{
    public class UserDetails : IDisposable
    {
        private bool _disposed;

        [JsonProperty("userId")]
        public long UserId { get; set; }

        [JsonProperty("createdBy")]
        public long CreatedBy { get; set; }

        /// <summary>
        /// Newtonsoft parses these DateTime values from the JSON text, and a missing key leaves
        /// default(DateTime), which is DateTime.MinValue.
        /// </summary>
        [JsonProperty("termsAcceptedDate")]
        public DateTime TermsAcceptedDate { get; set; }

        [JsonProperty("openDate")]
        public DateTime OpenDate { get; set; }
        [JsonProperty("country")]
        public string Country { get; set; }
        [JsonProperty("email")]
        public string Email { get; set; }
        [JsonProperty("mobile")]
        public string Mobile { get; set; }
        [JsonProperty("telephonePass")]
        public string TelephonePass { get; set; }
        [JsonProperty("firstName")]
        public string FirstName { get; set; }
        [JsonProperty("lastName")]
        public string LastName { get; set; }
        [JsonProperty("username")]
        public string Username { get; set; }
        [JsonProperty("accountId")]
        public long AccountId { get; set; }
        /// <summary>
        /// The property is typed as a string rather than a number, so any text the sender puts here
        /// is accepted and not converted.
        /// </summary>
        [JsonProperty("blockFrequentTradesSeconds")]
        public string BlockFrequentTradesSeconds { get; set; }
        [JsonProperty("userType")]
        public UsersTypes_Enum UserType { get; set; }
        [JsonProperty("tradingType")]
        public TradingType_Enum TradingType { get; set; }
        /// <summary>
        /// The key currenciesPoliciesID differs from the currencyPolicyId key that User reads, so
        /// the two classes do not share it.
        /// </summary>
        [JsonProperty("currenciesPoliciesID")]
        public long CurrenciesPoliciesID { get; set; }
        /// <summary>
        /// The key roboDealerPolicyId maps to RoboDealerPoliciesID, the same key User binds to
        /// RoboDealerPolicyId.
        /// </summary>
        [JsonProperty("roboDealerPolicyId")]
        public long RoboDealerPoliciesID { get; set; }
        /// <summary>
        /// The key accountMirroringPolicyId lands in AccountCopierPoliciesID, while User stores the
        /// same key as AccountMirroringPolicyId.
        /// </summary>
        [JsonProperty("accountMirroringPolicyId")]
        public long AccountCopierPoliciesID { get; set; }
        [JsonProperty("agentCommissionPolicyId")]
        public long AgentCommissionPoliciesID { get; set; }
        /// <summary>
        /// The key here is genericPoliciesID, while User reads genericPolicyId.
        /// </summary>
        [JsonProperty("genericPoliciesID")]
        public long GenericPoliciesID { get; set; }
        [JsonProperty("ignoreLiquidation")]
        public bool IgnoreLiquidation { get; set; }
        [JsonProperty("liquidated")]
        public bool Liquidated { get; set; }
        [JsonProperty("isDemo")]
        public bool IsDemo { get; set; }
        [JsonProperty("allowMultiSession")]
        public bool AllowMultiSession { get; set; }
        [JsonProperty("validateMoneyBeforeEntry")]
        public bool ValidateMoneyBeforeEntry { get; set; }
        [JsonProperty("validateMoneyBeforeClose")]
        public bool ValidateMoneyBeforeClose { get; set; }
        [JsonProperty("termsAccepted")]
        public bool TermsAccepted { get; set; }
        [JsonProperty("locked")]
        public bool Locked { get; set; }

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

        ~UserDetails()
        {
            Dispose(false);
        }
    }
}
