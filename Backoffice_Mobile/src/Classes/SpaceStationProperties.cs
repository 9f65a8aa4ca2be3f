/*
 * A set of string constants, all lower case, used as keys for space-station settings. Being const,
 * their values are compiled into every place that uses them as literals.
 */
namespace Backoffice_Mobile.Classes
{
    static class SpaceStationProperties
    {
        /// <summary>
        /// Only the first two names end in Key. The rest are named after their setting, and each
        /// holds that name in lower case with no separators.
        /// </summary>
        internal const string AmountScaleKey = "amountscalevalue";
        internal const string DemoClientsExpiryDaysKey = "democlientsexpirydays";
        internal const string KeepDemoAccounts = "keepdemoaccounts";
        internal const string HitOrdersWithHighLowPrices = "hitorderswithhighlowprices";
        internal const string HitOrdersWithLastPrice = "hitorderswithlastprice";
        internal const string EmergencyStop = "emergencystop";
        internal const string StopEntryOrders = "stopentryorders";
        internal const string StopSltpOrders = "stopsltporders";
        internal const string HideOrdersFromStatement = "hideordersfromstatement";
        internal const string LockAccountWhenLiquidated = "lockaccountwhenliquidated";
        internal const string PublicDisableAccountMirroring = "publicdisableaccountmirroring";
        internal const string PublicDisableAgentCommission = "publicdisableagentcommission";
        internal const string IgnoreLiquidationWhenLiquidated = "ignoreliquidationwhenliquidated";
        internal const string DealerPublicNews = "dealerpublicnews";
        internal const string ClientPublicNews = "clientpublicnews";
        internal const string BrokerEmailStatementCopy = "brokeremailstatementcopy";
        internal const string LockClient = "lockclient";
        /// <summary>
        /// Any code compiled against these constants keeps the old literal until it is rebuilt, so
        /// changing a value means rebuilding that code too.
        /// </summary>
        internal const string DailyfsStoreHour = "dailyfsstorehour";
    }
}
