/*
 * Holds one dealer's permission set as a flat group of boolean flags, plus a GMT offset, a slide
 * news string and a creator id. Json.NET fills it from a JSON object, matching the keys named in
 * the JsonProperty attributes rather than the C# property names. Any key missing from the payload
 * leaves the C# default: false for the flags, 0 for the numbers, null for the string, and true for
 * canUpdateAllFields. The members declared here add to those inherited from BasePolicy. This class
 * declares no field to release besides its own disposed flag, so Dispose and the finalizer only
 * record that disposal happened.
 */
using Newtonsoft.Json;

namespace Backoffice_Mobile.BLL.Results
{
	public class DealerGenericPolicy : BasePolicy, System.IDisposable
	{
        /// <summary>
        /// Set by the first call to Dispose(bool), whether that call comes from Dispose() or from
        /// the finalizer; only the guard in Dispose(bool) reads it.
        /// </summary>
        private bool _disposed;

        #region Properties

        /// <summary>
        /// The attribute string, not the property name, is the JSON key. Renaming a property keeps
        /// the binding, but editing a key string stops that value from being read or written.
        /// </summary>
        [JsonProperty("canAdjustment")]
        public bool CanAdjustment { get; set; }

        [JsonProperty("canControlPercentage1")]
        public bool CanControlPercentage1 { get; set; }

        [JsonProperty("canControlPercentage2")]
        public bool CanControlPercentage2 { get; set; }

        [JsonProperty("canControlPercentage3")]
        public bool CanControlPercentage3 { get; set; }

        [JsonProperty("canControlPercentage4")]
        public bool CanControlPercentage4 { get; set; }

        [JsonProperty("canCreateClient")]
        public bool CanCreateClient { get; set; }

        [JsonProperty("canCreateClientCurrencyPolicy")]
        public bool CanCreateClientCurrencyPolicy { get; set; }

        [JsonProperty("canCreateRoboDealerPolicy")]
        public bool CanCreateRoboDealerPolicy { get; set; }

        /// <summary>
        /// Bound to the key canCreateAccountMirroringPolicy, so the payload never carries this
        /// property's own name.
        /// </summary>
        [JsonProperty("canCreateAccountMirroringPolicy")]
        public bool CanCreateAccountCopierPolicy { get; set; }

        [JsonProperty("canCreateAgentCommissionPolicy")]
        public bool CanCreateAgentCommissionPolicy { get; set; }

        /// <summary>
        /// Bound to canUpdateDeleteAccountMirroringPolicy. A single flag covers both update and
        /// delete, unlike client records, where CanUpdateClient and CanDeleteClient are separate
        /// keys.
        /// </summary>
        [JsonProperty("canUpdateDeleteAccountMirroringPolicy")]
        public bool CanUpdateDeleteAccountCopierPolicy { get; set; }

        [JsonProperty("canUpdateDeleteAgentCommissionPolicy")]
        public bool CanUpdateDeleteAgentCommissionPolicy { get; set; }

        [JsonProperty("canCreateClientGenericPolicy")]
        public bool CanCreateClientGenericPolicy { get; set; }

        [JsonProperty("canCreateDealer")]
        public bool CanCreateDealer { get; set; }

        [JsonProperty("canCreateDealerCurrencyPolicy")]
        public bool CanCreateDealerCurrencyPolicy { get; set; }

        [JsonProperty("canCreateDealerGenericPolicy")]
        public bool CanCreateDealerGenericPolicy { get; set; }

        [JsonProperty("canCreditIn")]
        public bool CanCreditIn { get; set; }

        [JsonProperty("canCreditOut")]
        public bool CanCreditOut { get; set; }

        [JsonProperty("canDeposit")]
        public bool CanDeposit { get; set; }

        [JsonProperty("canDisconnectClient")]
        public bool CanDisconnectClient { get; set; }

        [JsonProperty("canDisconnectDealer")]
        public bool CanDisconnectDealer { get; set; }

        [JsonProperty("canManageCurrencySetting")]
        public bool CanManageCurrencySetting { get; set; }

        [JsonProperty("canManagePosition")]
        public bool CanManagePosition { get; set; }

        /// <summary>
        /// The property name and the key are spelled the same way, so the spelling must change in
        /// both places together or the binding is lost.
        /// </summary>
        [JsonProperty("canOpenCloseMannualPosition")]
        public bool CanOpenCloseMannualPosition { get; set; }

        [JsonProperty("canOpenCloseMarketPosition")]
        public bool CanOpenCloseMarketPosition { get; set; }

        [JsonProperty("canOpenEntryOrder")]
        public bool CanOpenEntryOrder { get; set; }

        [JsonProperty("canSeeClientNames")]
        public bool CanSeeClientNames { get; set; }

        [JsonProperty("canSeeFloatingScreen")]
        public bool CanSeeFloatingScreen { get; set; }

        [JsonProperty("canSeeManualHandlingScreen")]
        public bool CanSeeManualHandlingScreen { get; set; }

        /// <summary>
        /// The property name speaks of live users, but the flag is read from the key
        /// canSeeOnlineSessionScreen.
        /// </summary>
        [JsonProperty("canSeeOnlineSessionScreen")]
        public bool CanSeeLiveUsersScreen { get; set; }

        /// <summary>
        /// The report flags from here on use lower-camel property names. C# callers must use this
        /// exact casing, while the JSON side is still matched through the attribute keys.
        /// </summary>
        [JsonProperty("canSeeReportTransactionsLog")]
        public bool canSeeReportTransactionsLog { get; set; }

        [JsonProperty("canSeeReportUserDetails")]
        public bool canSeeReportUserDetails { get; set; }

        [JsonProperty("canSeeReportMoneyTransactions")]
        public bool canSeeReportMoneyTransactions { get; set; }

        [JsonProperty("canSeeReportOpenPositions")]
        public bool canSeeReportOpenPositions { get; set; }

        [JsonProperty("canSeeReportOpenHistory")]
        public bool canSeeReportOpenHistory { get; set; }

        [JsonProperty("canSeeReportCloseHistory")]
        public bool canSeeReportCloseHistory { get; set; }

        [JsonProperty("canSeeReportOrders")]
        public bool canSeeReportOrders { get; set; }

        [JsonProperty("canSeeReportFinancialStandings")]
        public bool canSeeReportFinancialStandings { get; set; }

        [JsonProperty("canSeeReportLoginHistory")]
        public bool canSeeReportLoginHistory { get; set; }

        [JsonProperty("canSeeReportOpenRoboOrders")]
        public bool canSeeReportOpenRoboOrders { get; set; }

        [JsonProperty("canSeeReportCloseRoboOrders")]
        public bool canSeeReportCloseRoboOrders { get; set; }

        [JsonProperty("canSeeSettledScreen")]
        public bool CanSeeSettledScreen { get; set; }

        [JsonProperty("canSeeTransactionLogScreen")]
        public bool CanSeeTransactionLogScreen { get; set; }

        [JsonProperty("canShowHideHistoryTransactions")]
        public bool CanShowHideHistoryTransactions { get; set; }

        [JsonProperty("canTransferClients")]
        public bool CanTransferClients { get; set; }

        [JsonProperty("canUpdateClient")]
        public bool CanUpdateClient { get; set; }

        /// <summary>
        /// This is a separate flag from CanUpdateClient above, so a dealer can be allowed to update
        /// clients without being allowed to delete them.
        /// </summary>
        [JsonProperty("canDeleteClient")]
        public bool CanDeleteClient { get; set; }

        [JsonProperty("canUpdateDeleteClientCurrencyPolicy")]
        public bool CanUpdateDeleteClientCurrencyPolicy { get; set; }

        [JsonProperty("canUpdateDeleteRoboDealerPolicy")]
        public bool CanUpdateDeleteRoboDealerPolicy { get; set; }

        [JsonProperty("canUpdateDeleteClientGenericPolicy")]
        public bool CanUpdateDeleteClientGenericPolicy { get; set; }

        [JsonProperty("canUpdateDeleteDealer")]
        public bool CanUpdateDeleteDealer { get; set; }

        [JsonProperty("canUpdateDeleteDealerCurrencyPolicy")]
        public bool CanUpdateDeleteDealerCurrencyPolicy { get; set; }

        [JsonProperty("canUpdateDeleteDealerGenericPolicy")]
        public bool CanUpdateDeleteDealerGenericPolicy { get; set; }

        [JsonProperty("canUpdateDeleteEntryOrder")]
        public bool CanUpdateDeleteEntryOrder { get; set; }

        [JsonProperty("canUpdateDeleteMoneyTransaction")]
        public bool CanUpdateDeleteMoneyTransaction { get; set; }

        [JsonProperty("canUpdateDeletePosition")]
        public bool CanUpdateDeletePosition { get; set; }

        [JsonProperty("canUpdateVisible")]
        public bool canUpdateVisible { get; set; }

        [JsonProperty("canUpdateBuyOnly")]
        public bool canUpdateBuyOnly { get; set; }

        [JsonProperty("canUpdateSellOnly")]
        public bool canUpdateSellOnly { get; set; }

        [JsonProperty("canUpdateCloseCommissionType")]
        public bool canUpdateCloseCommissionType { get; set; }

        /// <summary>
        /// This property and the next two bind to closeCommissionValue, openCommissionType and
        /// openedCommissionValue. Those keys lack the can prefix that the property names carry, so
        /// the payload must supply the booleans under exactly those keys.
        /// </summary>
        [JsonProperty("closeCommissionValue")]
        public bool canUpdatecloseCommissionValue { get; set; }

        [JsonProperty("openCommissionType")]
        public bool canUpdateopenCommissionType { get; set; }

        [JsonProperty("openedCommissionValue")]
        public bool canUpdateopenedCommissionValue { get; set; }

        [JsonProperty("canUpdateAutoOrder")]
        public bool canUpdateAutoOrder { get; set; }

        [JsonProperty("canUpdateAutoMarket")]
        public bool canUpdateAutoMarket { get; set; }

        [JsonProperty("canUpdateLimitOffset")]
        public bool canUpdateLimitOffset { get; set; }

        [JsonProperty("canUpdateMaxDeals")]
        public bool canUpdateMaxDeals { get; set; }

        [JsonProperty("canUpdateMaxQuantity")]
        public bool canUpdateMaxQuantity { get; set; }

        [JsonProperty("canUpdateMinDeals")]
        public bool canUpdateMinDeals { get; set; }

        [JsonProperty("canUpdateRequiredMarginType")]
        public bool canUpdateRequiredMarginType { get; set; }

        [JsonProperty("canUpdateRequiredMarginValue")]
        public bool canUpdateRequiredMarginValue { get; set; }

        [JsonProperty("canUpdateSpreadValue")]
        public bool canUpdateSpreadValue { get; set; }

        [JsonProperty("canUpdateSpreadBalance")]
        public bool canUpdateSpreadBalance { get; set; }

        [JsonProperty("canUpdateSpreadType")]
        public bool canUpdateSpreadType { get; set; }

        [JsonProperty("canUpdateStopOffset")]
        public bool canUpdateStopOffset { get; set; }

        [JsonProperty("canRestartServices")]
        public bool canRestartServices { get; set; }

        [JsonProperty("canAssignRoboPolicy")]
        public bool canAssignRoboPolicy { get; set; }

        /// <summary>
        /// Bound to canAssignAccountMirroringPolicy, the same key family used by the copier create
        /// and update flags above.
        /// </summary>
        [JsonProperty("canAssignAccountMirroringPolicy")]
        public bool canAssignAccountCopierPolicy { get; set; }

        [JsonProperty("canAssignAgentCommissionPolicy")]
        public bool canAssignAgentCommissionPolicy { get; set; }

        [JsonProperty("canControlServerSettings")]
        public bool canControlServerSettings { get; set; }

        [JsonProperty("canUpdateCanTransferMoney")]
        public bool CanUpdateCanTransferMoney { get; set; }

        [JsonProperty("canCreateOffice")]
        public bool canCreateOffice { get; set; }

        [JsonProperty("canCreateUpdateDemo")]
        public bool canCreateUpdateDemo { get; set; }

        [JsonProperty("canCreateUpdateMultisession")]
        public bool canCreateUpdateMultisession { get; set; }

        [JsonProperty("canUpdateClientPriceExecution")]
        public bool canUpdateClientPriceExecution { get; set; }

        [JsonProperty("canWithdraw")]
        public bool CanWithdraw { get; set; }

        /// <summary>
        /// Declared as a double, so a fractional value such as 5.5 deserializes without loss. A
        /// payload without the key leaves 0.
        /// </summary>
        [JsonProperty("gmtOffset")]
        public double GmtOffset { get; set; }

        /// <summary>
        /// Stays null when the payload omits slideNews, so readers must handle null as well as an
        /// empty string.
        /// </summary>
        [JsonProperty("slideNews")]
        public string SlideNews { get; set; }

        /// <summary>
        /// Stays 0 when createdBy is absent, so 0 cannot tell a missing creator apart from an id of
        /// 0.
        /// </summary>
        [JsonProperty("createdBy")]
        public long CreatedBy { get; set; }

        /// <summary>
        /// This is the only flag in the class with an initializer. A payload that omits this key
        /// leaves it true, while omitting any other flag leaves that flag false. An explicit false
        /// in the JSON still overrides the default.
        /// </summary>
        [JsonProperty("canUpdateAllFields")]
        public bool canUpdateAllFields { get; set; } = true;

        #endregion

        #region IDisposable


        /// <summary>
        /// Runs the shared cleanup with disposing set to true. It then removes the object from the
        /// finalization queue, so the finalizer does not run again later only to find the flag
        /// already set.
        /// </summary>
        public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Called with true from Dispose() and with false from the finalizer. Both paths do the
		/// same work here, which is to set the flag once.
		/// </summary>
		protected void Dispose(bool disposing)
		{
			// A second or later call, from either path, returns here and changes nothing.
			if (_disposed)
				return;

			_disposed = true;
		}

		/// <summary>
		/// Runs only for an instance whose Dispose() was never called, because Dispose() suppresses
		/// finalization. In that case it sets the flag on an object that is about to be collected.
		/// </summary>
		~DealerGenericPolicy()
		{
			Dispose(false);
		}

        #endregion
    }
}
