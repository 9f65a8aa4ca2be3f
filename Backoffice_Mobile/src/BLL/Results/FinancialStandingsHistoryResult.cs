/*
 * Carries one account's figures as returned in a financial standings history: balance, current
 * profit and loss, credit, equity, margins and commission totals, together with liquidation
 * settings, whether the account was liquidated, and a client telepass string. Json.NET fills it by
 * the attribute keys, and Dispose only marks the object as disposed.
 */
using static Backoffice_Mobile.Classes.Enums;
using Newtonsoft.Json;

namespace Backoffice_Mobile.BLL.Results
{
	public class FinancialStandingsHistoryResult : System.IDisposable
	{
        private bool _disposed;

        #region Properties

        [JsonProperty("userId")]
        public long UserId { get; set; }

        [JsonProperty("accountId")]
        public long AccountId { get; set; }

        [JsonProperty("clientTelePass")]
        public string ClientTelePass { get; set; }

        /// <summary>
        /// Typed as LiquidationType_Enum, while GetFinancialStandingsResult reads the same
        /// liquidationType key as a long. Json.NET fills this enum from either the number or the
        /// member name.
        /// </summary>
        [JsonProperty("liquidationType")]
        public LiquidationType_Enum LiquidationType { get; set; }

        [JsonProperty("liquidationPoint")]
        public decimal LiquidationPoint { get; set; }

        [JsonProperty("ignoreLiquidation")]
        public bool IgnoreLiquidation { get; set; }

        [JsonProperty("liquidated")]
        public bool Liquidated { get; set; }

        [JsonProperty("autoLiquidation")]
        public bool AutoLiquidation { get; set; }

        [JsonProperty("balance")]
        public decimal Balance { get; set; }

        [JsonProperty("currentPL")]
        public decimal CurrentPL { get; set; }

        /// <summary>
        /// Named OriginalCredit but bound to the key credit, the same key that
        /// GetFinancialStandingsResult maps to Credit. OriginalEquity below likewise reads equity.
        /// </summary>
        [JsonProperty("credit")]
        public decimal OriginalCredit { get; set; }

        [JsonProperty("equity")]
        public decimal OriginalEquity { get; set; }

        [JsonProperty("usedMargin")]
        public decimal UsedMargin { get; set; }

        [JsonProperty("freeMargin")]
        public decimal FreeMargin { get; set; }

        [JsonProperty("marginLevel")]
        public decimal MarginLevel { get; set; }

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
		/// Dispose() and the finalizer both end up here, and the guard turns any repeated call into
		/// a no-op.
		/// </summary>
		protected void Dispose(bool disposing)
		{
			if (_disposed)
				return;

			_disposed = true;
		}

		~FinancialStandingsHistoryResult()
		{
			Dispose(false);
		}

        #endregion

    }
}
