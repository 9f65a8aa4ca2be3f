/*
 * A data-transfer object for one user record, which Newtonsoft.Json maps field by field through
 * the JsonProperty names. Every property is nullable and marked NullValueHandling.Ignore, so a
 * property left null is left out when the object is serialized, and a JSON null leaves the
 * property at its default null. Dispose holds no resources; it only sets a private flag.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Newtonsoft.Json;
using static Backoffice_Mobile.Classes.Enums;

namespace Backoffice_Mobile.BLL.Results
{
    /// <summary>
    /// The value-type properties are nullable so that a missing key stays distinct from false or
    /// zero: if the JSON has no "locked" key, Locked stays null rather than becoming false.
    /// </summary>
    public class  GetUserByIDResult : IDisposable
    {
        /// <summary>
        /// Id is null until a response supplies it. With Ignore set, serializing an object whose Id
        /// is unset writes no "id" key at all.
        /// </summary>
        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public long? Id { get; set; }

        [JsonProperty("firstName", NullValueHandling = NullValueHandling.Ignore)]
        public string FirstName { get; set; }

        [JsonProperty("lastName", NullValueHandling = NullValueHandling.Ignore)]
        public string LastName { get; set; }

        [JsonProperty("country", NullValueHandling = NullValueHandling.Ignore)]
        public string Country { get; set; }

        [JsonProperty("username", NullValueHandling = NullValueHandling.Ignore)]
        public string Username { get; set; }

        /// <summary>
        /// Password and TelephonePass are plain strings like the other text fields, so any
        /// serialization of this object writes them out whenever they are non-null.
        /// </summary>
        [JsonProperty("password", NullValueHandling = NullValueHandling.Ignore)]
        public string Password { get; set; }

        [JsonProperty("telephonePass", NullValueHandling = NullValueHandling.Ignore)]
        public string TelephonePass { get; set; }

        /// <summary>
        /// There is no converter attribute here, so how the enum is read and written depends on the
        /// serializer settings in use. Newtonsoft's default writes the numeric value and accepts
        /// either the number or the member name when reading.
        /// </summary>
        [JsonProperty("tradingType", NullValueHandling = NullValueHandling.Ignore)]
        public TradingType_Enum? TradingType { get; set; }

        [JsonProperty("locked", NullValueHandling = NullValueHandling.Ignore)]
        public bool? Locked { get; set; }

        [JsonProperty("ignoreLiquidation", NullValueHandling = NullValueHandling.Ignore)]
        public bool? IgnoreLiquidation { get; set; }

        /// <summary>
        /// The wire name comes from the attribute, not the property. Renaming ForceChangePw in C#
        /// leaves the JSON key "forceChangePW" unchanged.
        /// </summary>
        [JsonProperty("forceChangePW", NullValueHandling = NullValueHandling.Ignore)]
        public bool? ForceChangePw { get; set; }

        [JsonProperty("allowMultiSession", NullValueHandling = NullValueHandling.Ignore)]
        public bool? AllowMultiSession { get; set; }

        [JsonProperty("demo", NullValueHandling = NullValueHandling.Ignore)]
        public bool? Demo { get; set; }

        [JsonProperty("dealerCurrencyPolicy", NullValueHandling = NullValueHandling.Ignore)]
        public long? DealerCurrencyPolicy { get; set; }

        [JsonProperty("dealerGenericPolicy", NullValueHandling = NullValueHandling.Ignore)]
        public long? DealerGenericPolicy { get; set; }

        /// <summary>
        /// An absent key leaves this list and the other id lists null, not empty. Callers must
        /// null-check before iterating or counting.
        /// </summary>
        [JsonProperty("dealerTreeUserIdNode", NullValueHandling = NullValueHandling.Ignore)]
        public List<long> DealerTreeUserIdNode { get; set; }

        [JsonProperty("clientTreeUserIdNode", NullValueHandling = NullValueHandling.Ignore)]
        public List<long> ClientTreeUserIdNode { get; set; }

        [JsonProperty("clientCurrencyPolicyIdNodes", NullValueHandling = NullValueHandling.Ignore)]
        public List<long> ClientCurrencyPolicyIdNodes { get; set; }

        [JsonProperty("clientGenericPolicyIdNodes", NullValueHandling = NullValueHandling.Ignore)]
        public List<long> ClientGenericPolicyIdNodes { get; set; }

        [JsonProperty("dealerCurrencyPolicyIdNodes", NullValueHandling = NullValueHandling.Ignore)]
        public List<long> DealerCurrencyPolicyIdNodes { get; set; }

        [JsonProperty("dealerGenericPolicyIdNodes", NullValueHandling = NullValueHandling.Ignore)]
        public List<long> DealerGenericPolicyIdNodes { get; set; }

        [JsonProperty("roboDealerPolicyIdNodes", NullValueHandling = NullValueHandling.Ignore)]
        public List<long> RoboDealerPolicyIdNodes { get; set; }

        [JsonProperty("accountMirroringPolicyIdNodes", NullValueHandling = NullValueHandling.Ignore)]
        public List<long> AccountMirroringPolicyIdNodes { get; set; }

        [JsonProperty("agentCommissionPolicyIdNodes", NullValueHandling = NullValueHandling.Ignore)]
        public List<long> AgentCommissionPolicyIdNodes { get; set; }

        [JsonProperty("whiteLabel", NullValueHandling = NullValueHandling.Ignore)]
        public bool? WhiteLabel { get; set; }

        [JsonProperty("maxUser", NullValueHandling = NullValueHandling.Ignore)]
        public long? MaxUser { get; set; }

        [JsonProperty("blockFrequentTradesSeconds", NullValueHandling = NullValueHandling.Ignore)]
        public long? BlockFrequentTradesSeconds { get; set; }

        [JsonProperty("validateMoneyBeforeEntry", NullValueHandling = NullValueHandling.Ignore)]
        public bool? ValidateMoneyBeforeEntry { get; set; }

        [JsonProperty("validateMoneyBeforeClose", NullValueHandling = NullValueHandling.Ignore)]
        public bool? ValidateMoneyBeforeClose { get; set; }

        /// <summary>
        /// Percentages are decimal?, so a JSON value such as 0.1 is held exactly rather than as a
        /// binary floating-point approximation.
        /// </summary>
        [JsonProperty("percentageLevel3", NullValueHandling = NullValueHandling.Ignore)]
        public decimal? PercentageLevel3 { get; set; }

        [JsonProperty("percentageLevel4", NullValueHandling = NullValueHandling.Ignore)]
        public decimal? PercentageLevel4 { get; set; }

        [JsonProperty("creditLoanPercentage", NullValueHandling = NullValueHandling.Ignore)]
        public decimal? CreditLoanPercentage { get; set; }

        [JsonProperty("clientPriceExecution", NullValueHandling = NullValueHandling.Ignore)]
        public bool? ClientPriceExecution { get; set; }

        [JsonProperty("canTransferMoney", NullValueHandling = NullValueHandling.Ignore)]
        public bool? CanTransferMoney { get; set; }

        [JsonProperty("canTransferPosition", NullValueHandling = NullValueHandling.Ignore)]
        public bool? CanTransferPosition { get; set; }

        /// <summary>
        /// AccountId and Id are separate keys. Setting one does not fill the other.
        /// </summary>
        [JsonProperty("accountId", NullValueHandling = NullValueHandling.Ignore)]
        public long? AccountId { get; set; }

        [JsonProperty("percentageLevel1", NullValueHandling = NullValueHandling.Ignore)]
        public decimal? PercentageLevel1 { get; set; }


        [JsonProperty("percentageLevel2", NullValueHandling = NullValueHandling.Ignore)]
        public decimal? PercentageLevel2 { get; set; }

        [JsonProperty("currenciesPolicyId", NullValueHandling = NullValueHandling.Ignore)]
        public long? CurrenciesPolicyId { get; set; }

        [JsonProperty("email", NullValueHandling = NullValueHandling.Ignore)]
        public string Email { get; set; }

        [JsonProperty("mobile", NullValueHandling = NullValueHandling.Ignore)]
        public string Mobile { get; set; }

        [JsonProperty("address", NullValueHandling = NullValueHandling.Ignore)]
        public string Address { get; set; }

        /// <summary>
        /// The JSON key "currencySign" binds to ScriptSign. Code that looks for a CurrencySign
        /// property will not find this value.
        /// </summary>
        [JsonProperty("currencySign", NullValueHandling = NullValueHandling.Ignore)]
        public string ScriptSign { get; set; }

        /// <summary>
        /// The key "accountIdPrefix" maps to AccountPrefix, so the names differ between JSON and
        /// C#.
        /// </summary>
        [JsonProperty("accountIdPrefix", NullValueHandling = NullValueHandling.Ignore)]
        public string AccountPrefix { get; set; }

        [JsonProperty("genericPolicyId", NullValueHandling = NullValueHandling.Ignore)]
        public long? GenericPolicyId { get; set; }

        [JsonProperty("roboDealerPolicyId", NullValueHandling = NullValueHandling.Ignore)]
        public long? RoboDealerPolicyId { get; set; }

        [JsonProperty("accountMirroringPolicyId", NullValueHandling = NullValueHandling.Ignore)]
        public long? AccountMirroringPolicyId { get; set; }

        [JsonProperty("agentCommissionPolicyId", NullValueHandling = NullValueHandling.Ignore)]
        public long? AgentCommissionPolicyId { get; set; }

        /// <summary>
        /// AccountMirroringAccountIds holds several ids, while AccountMirroringPolicyId just above
        /// holds one value. Both follow the same null rule when their key is missing.
        /// </summary>
        [JsonProperty("accountMirroringAccountIds", NullValueHandling = NullValueHandling.Ignore)]
        public List<long> AccountMirroringAccountIds { get; set; }

        [JsonProperty("agentCommissionAccountId", NullValueHandling = NullValueHandling.Ignore)]
        public long? AgentCommissionAccountId { get; set; }

        [JsonProperty("closeOnly", NullValueHandling = NullValueHandling.Ignore)]
        public bool? CloseOnly { get; set; }

        [JsonProperty("noSellAtLoss", NullValueHandling = NullValueHandling.Ignore)]
        public bool? NoSellAtLoss { get; set; }

        [JsonProperty("enableCashDelivery", NullValueHandling = NullValueHandling.Ignore)]
        public bool? EnableCashDelivery { get; set; }

        /// <summary>
        /// The standard dispose pattern: Dispose(true) runs the shared cleanup path, then
        /// SuppressFinalize tells the runtime no finalizer run is needed. The class declares no
        /// finalizer, so disposal only marks the instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The flag makes repeated Dispose calls harmless. Nothing in the class reads it, so
        /// properties stay readable and writable after disposal.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// The method is protected but not virtual, so a derived class cannot override it to add
        /// its own cleanup. The disposing argument does not change what it does.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                // Setting the flag inside the check means a second call finds it true and does
                // nothing.
                _disposed = true;
            }
        }
    }
}
