/*
 * Describes one transaction log entry as a subclass of Message, filled by Json.NET from the
 * attribute keys. It records who made the entry, the amount, the action and transaction types, the
 * currency, the IP address and a comment. For position trades it also records the open and close
 * prices, the commissions with their policy types, the close profit, and the slPrice and tpPrice
 * values. The properties are independent settable values, and Dispose only marks the object as
 * disposed.
 */
using Backoffice_Mobile.BLL.Generices;
using static Backoffice_Mobile.Classes.Enums;
using Newtonsoft.Json;
using System;

namespace Backoffice_Mobile.BLL.Results
{
	public class LiveTransaction : Message, IDisposable
	{
        private bool _disposed;

        #region Properties

        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("ticketOrderId")]
        public long TicketOrderId { get; set; }

        [JsonProperty("userId")]
        public long UserId { get; set; }

        [JsonProperty("amount")]
        public decimal Amount { get; set; }

        /// <summary>
        /// Json.NET fills the enum-typed properties in this class from either the numeric value or
        /// the member name in the JSON.
        /// </summary>
        [JsonProperty("trxLogActionTypeId")]
        public TrxLogAction_Enum TrxLogActionTypeId { get; set; }

        [JsonProperty("trxLogTransTypeId")]
        public TrxLogTransTypes_Enum TrxLogTransTypeId { get; set; }

        [JsonProperty("trxSubTypeId")]
        public long TrxSubTypeId { get; set; }

        [JsonProperty("ipAddress")]
        public string IpAddress { get; set; }

        [JsonProperty("comment")]
        public string Comment { get; set; }

        [JsonProperty("createdById")]
        public long CreatedById { get; set; }

        /// <summary>
        /// Left at DateTime.MinValue when createdDate is missing. Contrast this with
        /// OpenPositionCreatedDate below, which starts at MaxValue.
        /// </summary>
        [JsonProperty("createdDate")]
        public DateTime CreatedDate { get; set; }

        [JsonProperty("price")]
        public decimal Price { get; set; }

        [JsonProperty("openCommission")]
        public decimal OpenCommission { get; set; }

        [JsonProperty("method")]
        public string Method { get; set; }

        [JsonProperty("currencyId")]
        public long CurrencyId { get; set; }

        [JsonProperty("currencyName")]
        public string CurrencyName { get; set; }

        /// <summary>
        /// Defaults to DateTime.MaxValue, so a payload without openPositionCreatedDate leaves
        /// MaxValue here, not the MinValue that a missing CreatedDate gets.
        /// </summary>
        [JsonProperty("openPositionCreatedDate")]
        public DateTime OpenPositionCreatedDate { get; set; } = DateTime.MaxValue;

        [JsonProperty("openPolicyCommissionValue")]
        public decimal OpenPolicyCommissionValue { get; set; }

        /// <summary>
        /// The open and the close policy commission are each held as a separate value and type
        /// pair, and each member of a pair is read from its own key.
        /// </summary>
        [JsonProperty("openPolicyCommissionType")]
        public CommissionType_Enum OpenPolicyCommissionType { get; set; }

        [JsonProperty("closePolicyCommissionValue")]
        public decimal ClosePolicyCommissionValue { get; set; }

        [JsonProperty("closePolicyCommissionType")]
        public CommissionType_Enum ClosePolicyCommissionType { get; set; }

        [JsonProperty("closeCommission")]
        public decimal CloseCommission { get; set; }

        [JsonProperty("closePrice")]
        public decimal ClosePrice { get; set; }

        [JsonProperty("closeProfit")]
        public decimal CloseProfit { get; set; }

        /// <summary>
        /// Stays 0 when openPositionId is absent.
        /// </summary>
        [JsonProperty("openPositionId")]
        public long OpenPositionId { get; set; }

        [JsonProperty("closeRefCurrencyPrice")]
        public decimal CloseRefCurrencyPrice { get; set; }

        [JsonProperty("slPrice")]
        public decimal SlPrice { get; set; }

        [JsonProperty("tpPrice")]
        public decimal TpPrice { get; set; }


        #endregion

        #region IDisposable

        public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Both Dispose() and the finalizer call this. The first call sets the flag, and any later
		/// call returns early.
		/// </summary>
		protected void Dispose(bool disposing)
		{
			if (_disposed)
				return;

			_disposed = true;
		}

		~LiveTransaction()
		{
			Dispose(false);
		}

		#endregion
	}
}
