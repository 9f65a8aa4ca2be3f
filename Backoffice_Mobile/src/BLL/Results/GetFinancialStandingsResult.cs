/*
 * Holds the present financial standing of one account, read by Json.NET from the attribute keys:
 * balance, profit and loss, credit, equity, margins, commission totals and liquidation settings.
 * Compared with FinancialStandingsHistoryResult, it adds the ids of the account's client currency
 * policy and client generic policy, and it has no liquidated flag and no telepass string. Dispose
 * and the finalizer only set a flag.
 */
using Newtonsoft.Json;

namespace Backoffice_Mobile.BLL.Results
{
	/// <summary>
	/// Current financial standing of an account. Unlike the history record, the liquidation type
	/// here is a plain long, not an enum.
	/// </summary>
	public class GetFinancialStandingsResult : System.IDisposable
	{
        private bool _disposed;

        #region Properties

        [JsonProperty("accountId")]
        public long AccountId { get; set; }

        [JsonProperty("userId")]
        public long UserId { get; set; }

        [JsonProperty("liquidationType")]
        public long LiquidationType { get; set; }

        [JsonProperty("liquidationPoint")]
        public decimal LiquidationPoint { get; set; }

        [JsonProperty("ignoreLiquidation")]
        public bool IgnoreLiquidation { get; set; }

        [JsonProperty("autoLiquidation")]
        public bool AutoLiquidation { get; set; }

        [JsonProperty("balance")]
        public decimal Balance { get; set; }

        /// <summary>
        /// The property is spelled CurrentPl here and CurrentPL in the history class; both bind to
        /// the key currentPL.
        /// </summary>
        [JsonProperty("currentPL")]
        public decimal CurrentPl { get; set; }

        [JsonProperty("credit")]
        public decimal Credit { get; set; }

        [JsonProperty("equity")]
        public decimal Equity { get; set; }

        [JsonProperty("usedMargin")]
        public decimal UsedMargin { get; set; }

        [JsonProperty("freeMargin")]
        public decimal FreeMargin { get; set; }

        [JsonProperty("marginLevel")]
        public decimal MarginLevel { get; set; }

        /// <summary>
        /// Both policy ids stay 0 when their keys are missing from the payload.
        /// </summary>
        [JsonProperty("clientCurrencyPolicyId")]
        public long ClientCurrencyPolicyId { get; set; }

        [JsonProperty("clientGenericPolicyId")]
        public long ClientGenericPolicyId { get; set; }

        [JsonProperty("totalOpenCommission")]
        public decimal TotalOpenCommission { get; set; }

        [JsonProperty("totalCloseCommission")]
        public decimal TotalCloseCommission { get; set; }

        [JsonProperty("totalCloseProfit")]
        public decimal TotalCloseProfit { get; set; }

        #endregion

        #region IDisposable

        public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Reached once from Dispose() with true, or from the finalizer with false. It only sets
		/// the flag, and a later call returns at the guard.
		/// </summary>
		protected void Dispose(bool disposing)
		{
			if (_disposed)
				return;

			_disposed = true;
		}

		~GetFinancialStandingsResult()
		{
			Dispose(false);
		}

        #endregion
    }
}
