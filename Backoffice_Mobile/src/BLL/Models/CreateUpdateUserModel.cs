/*
 * Holds the settings of one user account (login, contact details, policy and tree node id lists,
 * commission percentages and trading flags) as a Newtonsoft.Json data object. Every serialized
 * property is nullable or a reference type and is marked to skip nulls, so the JSON carries only
 * the keys a caller has set. The five JsonIgnore properties at the end stay on the object in code
 * but never appear in the JSON. Dispose only records that it ran.
 */
using static Backoffice_Mobile.Classes.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Backoffice_Mobile.BLL.Models
{
	/// <summary>
	/// Disposing changes no property value; only the private _disposed flag is set.
	/// </summary>
	public class CreateUpdateUserModel : IDisposable
	{

		#region Properties

		/// <summary>
		/// NullValueHandling.Ignore drops the key when the value is null, so leaving AccountId
		/// unset omits "accountID" rather than sending null; the same holds for every property down
		/// to EnableCashDelivery.
		/// </summary>
		[JsonProperty("accountID", NullValueHandling = NullValueHandling.Ignore)]
		public long? AccountId { get; set; }

		/// <summary>
		/// Lists are reference types, so null omits the key, while an empty list is still written
		/// as [].
		/// </summary>
		[JsonProperty("accountMirroringAccountIds", NullValueHandling = NullValueHandling.Ignore)]
		public List<long> AccountMirroringAccountIds { get; set; }

		[JsonProperty("accountMirroringPolicyId", NullValueHandling = NullValueHandling.Ignore)]
		public long? AccountMirroringPolicyId { get; set; }

		[JsonProperty("accountMirroringPolicyIdNodes", NullValueHandling = NullValueHandling.Ignore)]
		public List<long> AccountMirroringPolicyIdNodes { get; set; }

		[JsonProperty("address", NullValueHandling = NullValueHandling.Ignore)]
		public string Address { get; set; }

		/// <summary>
		/// The JSON key "currencySign" does not match the property name ScriptSign; renaming the
		/// property keeps the wire key, but changing the attribute string changes it.
		/// </summary>
		[JsonProperty("currencySign", NullValueHandling = NullValueHandling.Ignore)]
		public string ScriptSign { get; set; }

		/// <summary>
		/// Written under "accountIdPrefix", not under the property name.
		/// </summary>
		[JsonProperty("accountIdPrefix", NullValueHandling = NullValueHandling.Ignore)]
		public string AccountPrefix { get; set; }

		[JsonProperty("agentCommissionAccountId", NullValueHandling = NullValueHandling.Ignore)]
		public long? AgentCommissionAccountId { get; set; }

		[JsonProperty("agentCommissionPolicyId", NullValueHandling = NullValueHandling.Ignore)]
		public long? AgentCommissionPolicyId { get; set; }

		[JsonProperty("agentCommissionPolicyIdNodes", NullValueHandling = NullValueHandling.Ignore)]
		public List<long> AgentCommissionPolicyIdNodes { get; set; }

		/// <summary>
		/// A decimal, so fractional seconds such as 2.5 serialize as 2.5.
		/// </summary>
		[JsonProperty("blockFrequentTradesSeconds", NullValueHandling = NullValueHandling.Ignore)]
		public decimal? BlockFrequentTradesSeconds { get; set; }

		[JsonProperty("clientCurrencyPolicyIdNodes", NullValueHandling = NullValueHandling.Ignore)]
		public List<long> ClientCurrencyPolicyIdNodes { get; set; }

		[JsonProperty("clientGenericPolicyIdNodes", NullValueHandling = NullValueHandling.Ignore)]
		public List<long> ClientGenericPolicyIdNodes { get; set; }

		/// <summary>
		/// A bool? has three states: null omits the key, while false is sent explicitly, so a false
		/// value is not the same as leaving the flag unset.
		/// </summary>
		[JsonProperty("clientPriceExecution", NullValueHandling = NullValueHandling.Ignore)]
		public bool? ClientPriceExecution { get; set; }

		[JsonProperty("canTransferMoney", NullValueHandling = NullValueHandling.Ignore)]
		public bool? CanTransferMoney { get; set; }

		[JsonProperty("canTransferPosition", NullValueHandling = NullValueHandling.Ignore)]
		public bool? CanTransferPosition { get; set; }

		[JsonProperty("clientsTreeUserIDNodes", NullValueHandling = NullValueHandling.Ignore)]
		public List<long> ClientsTreeUserIdNodes { get; set; }

		[JsonProperty("country", NullValueHandling = NullValueHandling.Ignore)]
		public string Country { get; set; }

		[JsonProperty("currenciesPolicyID", NullValueHandling = NullValueHandling.Ignore)]
		public long? CurrenciesPolicyId { get; set; }

		[JsonProperty("dealerCurrencyPolicyIdNodes", NullValueHandling = NullValueHandling.Ignore)]
		public List<long> DealerCurrencyPolicyIdNodes { get; set; }

		[JsonProperty("dealerGenericPolicyIdNodes", NullValueHandling = NullValueHandling.Ignore)]
		public List<long> DealerGenericPolicyIdNodes { get; set; }

		[JsonProperty("dealersTreeUserIDNodes", NullValueHandling = NullValueHandling.Ignore)]
		public List<long> DealersTreeUserIdNodes { get; set; }

		[JsonProperty("email", NullValueHandling = NullValueHandling.Ignore)]
		public string Email { get; set; }

		[JsonProperty("firstName", NullValueHandling = NullValueHandling.Ignore)]
		public string FirstName { get; set; }

		[JsonProperty("forceChangePassword", NullValueHandling = NullValueHandling.Ignore)]
		public bool? ForceChangePassword { get; set; }

		[JsonProperty("genericPolicyID", NullValueHandling = NullValueHandling.Ignore)]
		public long? GenericPolicyId { get; set; }

		[JsonProperty("ignoreLiquidation", NullValueHandling = NullValueHandling.Ignore)]
		public bool? IgnoreLiquidation { get; set; }

		[JsonProperty("isAllowMultiSession", NullValueHandling = NullValueHandling.Ignore)]
		public bool? IsAllowMultiSession { get; set; }

		[JsonProperty("isDemo", NullValueHandling = NullValueHandling.Ignore)]
		public bool? IsDemo { get; set; }

		[JsonProperty("isLocked", NullValueHandling = NullValueHandling.Ignore)]
		public bool? IsLocked { get; set; }

		[JsonProperty("isWhiteLabel", NullValueHandling = NullValueHandling.Ignore)]
		public bool? IsWhiteLabel { get; set; }

		[JsonProperty("lastName", NullValueHandling = NullValueHandling.Ignore)]
		public string LastName { get; set; }

		/// <summary>
		/// The singular key "maxUser" maps to the plural property MaxUsers.
		/// </summary>
		[JsonProperty("maxUser", NullValueHandling = NullValueHandling.Ignore)]
		public long? MaxUsers { get; set; }

		[JsonProperty("mobile", NullValueHandling = NullValueHandling.Ignore)]
		public string Mobile { get; set; }

		[JsonProperty("parentId", NullValueHandling = NullValueHandling.Ignore)]
		public long? ParentId { get; set; }

		[JsonProperty("password", NullValueHandling = NullValueHandling.Ignore)]
		public string Password { get; set; }

		[JsonProperty("secondPassword", NullValueHandling = NullValueHandling.Ignore)]
		public string SecondPassword { get; set; }

		/// <summary>
		/// Four percentage levels, each sent only when set; the code places no range or sum limit
		/// on them.
		/// </summary>
		[JsonProperty("percentageLevel1", NullValueHandling = NullValueHandling.Ignore)]
		public decimal? PercentageLevel1 { get; set; }

		[JsonProperty("percentageLevel2", NullValueHandling = NullValueHandling.Ignore)]
		public decimal? PercentageLevel2 { get; set; }

		[JsonProperty("percentageLevel3", NullValueHandling = NullValueHandling.Ignore)]
		public decimal? PercentageLevel3 { get; set; }

		[JsonProperty("percentageLevel4", NullValueHandling = NullValueHandling.Ignore)]
		public decimal? PercentageLevel4 { get; set; }

		[JsonProperty("creditLoanPercentage", NullValueHandling = NullValueHandling.Ignore)]
		public decimal? CreditLoanPercentage { get; set; }

		[JsonProperty("roboDealerPolicyId", NullValueHandling = NullValueHandling.Ignore)]
		public long? RoboDealerPolicyId { get; set; }

		[JsonProperty("roboDealerPolicyIdNodes", NullValueHandling = NullValueHandling.Ignore)]
		public List<long> RoboDealerPolicyIdNodes { get; set; }

		[JsonProperty("telephonePass", NullValueHandling = NullValueHandling.Ignore)]
		public string TelephonePass { get; set; }

		/// <summary>
		/// Nullable enums are omitted when null; when set, the value is written through whatever
		/// enum handling the serializer uses.
		/// </summary>
		[JsonProperty("tradingType", NullValueHandling = NullValueHandling.Ignore)]
		public TradingType_Enum? TradingType { get; set; }

		[JsonProperty("userType", NullValueHandling = NullValueHandling.Ignore)]
		public UsersTypes_Enum? UserType { get; set; }

		[JsonProperty("username", NullValueHandling = NullValueHandling.Ignore)]
		public string Username { get; set; }

		[JsonProperty("validateMoneyBeforeClose", NullValueHandling = NullValueHandling.Ignore)]
		public bool? ValidateMoneyBeforeClose { get; set; }

		[JsonProperty("validateMoneyBeforeEntry", NullValueHandling = NullValueHandling.Ignore)]
		public bool? ValidateMoneyBeforeEntry { get; set; }

		[JsonProperty("closeOnly", NullValueHandling = NullValueHandling.Ignore)]
		public bool? CloseOnly { get; set; }

		[JsonProperty("noSellAtLoss", NullValueHandling = NullValueHandling.Ignore)]
		public bool? NoSellAtLoss { get; set; }

		[JsonProperty("enableCashDelivery", NullValueHandling = NullValueHandling.Ignore)]
		public bool? EnableCashDelivery { get; set; }

		/// <summary>
		/// JsonIgnore keeps WithDealer and the four Dealer properties after it out of both
		/// serialization and deserialization; being non-nullable, they default to false, null or 0
		/// rather than being absent.
		/// </summary>
		[JsonIgnore]
		public bool WithDealer { get; set; }

		[JsonIgnore]
		public string DealerUn { get; set; }

		[JsonIgnore]
		public string DealerPw { get; set; }

		[JsonIgnore]
		public long DealerGenPolicyId { get; set; }

		[JsonIgnore]
		public long DealerCurPolicyId { get; set; }

		#endregion Properties

		#region Rubbish Dispose Regions

		/// <summary>
		/// Set once by Dispose(bool); it then stays true and makes any later Dispose call skip the
		/// body.
		/// </summary>
		private bool _disposed;

		public void Dispose()
		{
			Dispose(true);
			// Tells the runtime not to run a finalizer for this instance; this call is made on
			// every Dispose call, including repeated ones.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Protected and non-virtual, so derived classes can call it but cannot override it.
		/// </summary>
		protected void Dispose(bool disposing)
		{
			if (!_disposed)
			{
				if (disposing)
				{
				}

				_disposed = true;
			}
		}

		#endregion Rubbish Dispose Regions
	}
}
