/*
 * Holds the app's enums nested in one static class, so code names them as Enums.X_Enum. Many
 * members carry a Description attribute with a readable label, often the name with spaces or with
 * different wording, while Enum.ToString still yields the member name, underscores included.
 * Several enums give one value more than one name.
 */
using System.ComponentModel;

namespace Backoffice_Mobile.Classes
{
    /// <summary>
    /// Every enum starts at 1, so default(T), which is 0, matches no named member, except the
    /// members that stand for "all" or "none", which are 0. Values are set explicitly, so
    /// reordering members keeps the numbers, but renumbering changes them.
    /// </summary>
    public static class Enums
    {
        /// <summary>
        /// Because None, Nothing and NoCommission are one value, they compare equal, and turning 0
        /// back into a name through Enum.GetName or ToString may yield any of the three. Only
        /// Fixed, Percentage and Points carry a Description.
        /// </summary>
        public enum CommissionType_Enum
        {
            /// <summary>
            /// A commission whose type could not be obtained; Nothing and NoCommission name it too.
            /// </summary>
            None = 0,
            Nothing = 0,
            NoCommission = 0,
            [Description("Fixed")]
            Fixed = 1,
            [Description("Percentage")]
            Percentage = 2,
            [Description("Points")]
            Points = 3
        }

        public enum DateTimeFormat_Enum
        {
            DateOnly = 1,
            TimeOnly = 2,
            DateTime = 3,
        }

        public enum Format_Enum
        {
            FromServer = 1,
            ToServer = 2,
            Same = 3
        }

        /// <summary>
        /// Enum.ToString returns the underscored names, e.g. Compute_Both_Hedge_Positions for 3,
        /// and no Description gives a spaced label.
        /// </summary>
        public enum HedgeCalculationType_Enum
        {
            Dont_Compute_Hedge_Positions = 1,
            Compute_One_of_Two_Hedge_Positions = 2,
            Compute_Both_Hedge_Positions = 3
        }

        public enum HttpFailedError_Enum
        {
            EmptyBody = 1,
            NoInternet = 2,
        }

        /// <summary>
        /// Same names and numbers as MarginCallType_Enum, but the two are distinct types: moving a
        /// value between them needs a cast, which keeps the number, so Equity stays Equity and
        /// MarginLevel stays MarginLevel.
        /// </summary>
        public enum LiquidationType_Enum
        {
            Equity = 1,
            MarginLevel = 2,
        }


        public enum MarginCallType_Enum
        {
            Equity = 1,
            MarginLevel = 2,
        }

        /// <summary>
        /// The labels of the underscored members use spaces: Credit_In is labelled "Credit In" and
        /// Credit_Out "Credit Out"; the other three labels equal their names.
        /// </summary>
        public enum MoneyTransaction_Enum
        {
            [Description("Deposit")]
            Deposit = 1,
            [Description("Withdrawal")]
            Withdrawal = 2,
            [Description("Credit In")]
            Credit_In = 3,
            [Description("Credit Out")]
            Credit_Out = 4,
            [Description("Adjustment")]
            Adjustment = 5
        }

        /// <summary>
        /// Buy and Sell are 1 and 2; Both and ALLTypes are one value, so they compare equal, and
        /// neither has a label.
        /// </summary>
        public enum NewPosition_Enum
        {
            /// <summary>
            /// The "ALL" filter entry, under either name.
            /// </summary>
            Both = 0,
            ALLTypes = 0,
            [Description("Buy")]
            Buy = 1,
            [Description("Sell")]
            Sell = 2
        }

        /// <summary>
        /// All is 0 with no label. SLTP is labelled "SL/TP", a form a C# identifier cannot take.
        /// The four pending types pair Buy or Sell with Limit or Stop as values 1 to 4.
        /// </summary>
        public enum OrderType_Enum
        {
            All = 0,
            [Description("Buy Limit")]
            BuyLimit = 1,
            [Description("Buy Stop")]
            BuyStop = 2,
            [Description("Sell Limit")]
            SellLimit = 3,
            [Description("Sell Stop")]
            SellStop = 4,
            [Description("SL/TP")]
            SLTP = 5
        }

        /// <summary>
        /// Monday is 1 and Sunday 7, unlike System.DayOfWeek, where Sunday is 0 and Monday 1. A
        /// plain cast matches Monday to Saturday, but (OurDayOfWeek)DayOfWeek.Sunday gives 0, which
        /// names no member, and Sunday here casts to 7, outside DayOfWeek's named values.
        /// </summary>
        public enum OurDayOfWeek
        {
            Monday = 1,
            Tuesday = 2,
            Wednesday = 3,
            Thursday = 4,
            Friday = 5,
            Saturday = 6,
            Sunday = 7
        }

        /// <summary>
        /// Values run from 1 to 9 in the listed order, from LastDay to SpeceifecPeriod, whose label
        /// is "Custom Period", so comparing two members with &lt; or &gt; follows that order.
        /// </summary>
        public enum Periods_Enum
        {
            [Description("Last Day")]
            LastDay = 1,
            [Description("Last 2 Days")]
            Last2Days = 2,
            [Description("Last 4 Days")]
            Last4Days = 3,
            [Description("Last Week")]
            LastWeek = 4,
            [Description("Last 2 Weeks")]
            Last2Weeks = 5,
            [Description("Last Month")]
            LastMonth = 6,
            [Description("Last 2 Months")]
            Last2Months = 7,
            [Description("All History")]
            AllHistory = 8,
            [Description("Custom Period")]
            SpeceifecPeriod = 9,
        }

        /// <summary>
        /// Has a single member, PERCENTAGE = 1; SpreadType_Enum below has the same shape but is a
        /// separate type.
        /// </summary>
        public enum OffsetType_Enum
        {
            PERCENTAGE = 1
        }

        public enum SpreadType_Enum
        {
            PERCENTAGE = 1
        }

        /// <summary>
        /// The side a policy belongs to, as the policy URLs take it.
        /// </summary>
        public enum PolicyPlatformIdentifier_Enum
        {
            Client = 1,
            Dealer = 2
        }

        /// <summary>
        /// Seven kinds, 1 to 7, whose names follow IAdminService's seven policy list calls: dealer
        /// generic and script, client generic and script, robo, copier and agent.
        /// </summary>
        public enum PolicyType_Enum
        {
            DealerGeneric = 1,
            DealerScript = 2,
            ClientGeneric = 3,
            ClientScript = 4,
            Robo = 5,
            Copier = 6,
            Agent = 7
        }

        /// <summary>
        /// Values run without gaps from 1 to 88, so the highest value equals the count.
        /// Client_Office and Dealer_Department members mostly pair on adjacent numbers, e.g.
        /// Login_Client_Office 7 and Login_Dealer_Department 8. Some deletes carry no side:
        /// Delete_Generic_Policy = 25 follows New_Client_Generic_Policy = 23 and
        /// Update_Client_Generic_Policy = 24, while the dealer New and Update members sit at 28 and
        /// 29.
        /// </summary>
        public enum Reflections_Enum
        {
            Create_Client_Office = 1,
            Create_Dealer_Department = 2,
            Update_Client_Office = 3,
            Update_Dealer_Department = 4,
            Delete_Client_Office = 5,
            Delete_Dealer_Department = 6,
            Login_Client_Office = 7,
            Login_Dealer_Department = 8,
            Logout_Client_Office = 9,
            Logout_Dealer_Department = 10,
            New_MoneyTransaction = 11,
            Update_MoneyTransaction = 12,
            Delete_MoneyTransaction = 13,
            Disconnect_Client_Office = 14,
            Disconnect_Dealer_Department = 15,
            Disconnect_Inside_Client_Office = 16,
            Disconnect_Inside_Dealer_Department = 17,
            Transfer_Client_Office = 18,
            Transfer_Dealer_Department = 19,
            New_Client_Currencies_Policy = 20,
            Update_Client_Currencies_Policy = 21,
            Delete_Currencies_Policy = 22,
            New_Client_Generic_Policy = 23,
            Update_Client_Generic_Policy = 24,
            Delete_Generic_Policy = 25,
            New_Dealer_Currencies_Policy = 26,
            Update_Dealer_Currencies_Policy = 27,
            New_Dealer_Generic_Policy = 28,
            Update_Dealer_Generic_Policy = 29,
            New_Currency = 30,
            Update_Currency = 31,
            Delete_Currency = 32,
            Transfer_Currency = 33,
            Announce_Note = 34,
            Manual_Open_Position = 35,
            Update_Open_Position = 36,
            Delete_Open_Position = 37,
            Manual_Close_Position = 38,
            Update_Close_Position = 39,
            Delete_Close_Position = 40,
            New_Market = 41,
            Close_Market = 42,
            Close_Market_By_Hedge = 43,
            New_Amount_Unit = 44,
            Update_Amount_Unit = 45,
            Delete_Amount_Unit = 46,
            New_Entry = 47,
            Update_Entry = 48,
            Delete_Entry = 49,
            New_SLTP = 50,
            Update_SLTP = 51,
            Delete_SLTP = 52,
            Copy_Currency = 53,
            New_Robo_Dealer_Policy = 54,
            Update_Robo_Dealer_Policy = 55,
            Delete_Robo_Dealer_Policy = 56,
            Entry_Order_Hit = 57,
            SLTP_Order_Hit = 58,
            User_Liquidated = 59,
            New_Mail = 60,
            Delete_Mail = 61,
            Update_Mail = 62,
            Update_SpaceStation_Setting = 63,
            New_AccountCopier_Policy = 64,
            Update_AccountCopier_Policy = 65,
            Delete_AccountCopier_Policy = 66,
            New_AgentCommission_Policy = 67,
            Update_AgentCommission_Policy = 68,
            Delete_AgentCommission_Policy = 69,
            FS_Progress = 70,
            FS_Finished = 71,
            HardDelete_Progress = 72,
            HardDelete_Finished = 73,
            Transfer_Client_Currency_Policy = 74,
            Transfer_Dealer_Currency_Policy = 75,
            Transfer_Robo_Policy = 76,
            Transfer_Copier_Policy = 77,
            Transfer_Agent_Policy = 78,
            New_Price_Alert = 79,
            Update_Price_Alert = 80,
            Delete_Price_Alert = 81,
            Price_Alert_Hit = 82,
            New_Souq_Branch = 83,
            Delete_Souq_Branch = 84,
            Update_Souq_Branch = 85,
            New_Souq_Item = 86,
            Delete_Souq_Item = 87,
            Update_Souq_Item = 88
        }

        /// <summary>
        /// Fifteen reports, numbered 1 to 15; several come as Detailed and Net pairs on adjacent
        /// numbers, e.g. Detailed_FS 11 and Net_FS 12.
        /// </summary>
        public enum Reports_Enum
        {
            Transactions = 1,
            Money_Transactions = 2,
            Users_Details = 3,
            Detailed_Open_Positions = 4,
            Net_Open_Positions = 5,
            Detailed_Close_History = 6,
            Net_Close_History = 7,
            Detailed_Open_History = 8,
            Net_Open_History = 9,
            Pending_Orders = 10,
            Detailed_FS = 11,
            Net_FS = 12,
            Login_History = 13,
            Open_Robo_Order_History = 14,
            Close_Robo_Order_History = 15
        }

        /// <summary>
        /// Fixed and Percentage have the same numbers and labels as in CommissionType_Enum, which
        /// adds Points = 3; because these are separate types, converting between them needs a cast.
        /// </summary>
        public enum RequiredMarginType_Enum
        {
            [Description("Fixed")]
            Fixed = 1,
            [Description("Percentage")]
            Percentage = 2,
        }

        public enum RoboDealerParametersTypes_Enum
        {
            [Description("Market Handling")]
            MarketHandling = 1,
            [Description("Limit Handling")]
            LimitHandling = 2,
            [Description("Stop Handling")]
            StopHandling = 3
        }

        public enum RoboHandling_Enum
        {
            [Description("Best Price")]
            BestPrice = 1,
            [Description("Time Acceptance")]
            TimeAcceptance = 2,
            [Description("Tick Acceptance")]
            TickAcceptance = 3,
            [Description("Accept Always")]
            AcceptAlways = 4
        }

        public enum ScriptType_Enum
        {
            Script = 1,
            Group = 2,
        }

        public enum TradingType_Enum
        {
            Margin_Trading = 1,
            Physical_Trading = 2
        }

        public enum TrxLogAction_Enum
        {
            ALL = 0,
            [Description("New")]
            _New = 1,
            [Description("Update")]
            _Update = 2,
            [Description("Delete")]
            _Delete = 3
        }

        /// <summary>
        /// Labels do not all match names: _Liquidate is labelled "Close" and _Entry "Pending", so
        /// the Description text and the ToString text differ by more than the underscore.
        /// </summary>
        public enum TrxLogTransTypes_Enum
        {
            ALL = 0,
            [Description("New")]
            _New = 1,
            [Description("Close")]
            _Liquidate = 2,
            [Description("Pending")]
            _Entry = 3,
            [Description("SLTP")]
            _SLTP = 4,
            [Description("Money")]
            _Money = 5
        }

        /// <summary>
        /// Four user kinds, 1 to 4, with no labels. Client and Dealer also name the sides in
        /// PolicyPlatformIdentifier_Enum, but there they are 1 and 2, so casting Dealer (3) across
        /// gives a value that names no member there.
        /// </summary>
        public enum UsersTypes_Enum
        {
            Client = 1,
            Office = 2,
            Dealer = 3,
            Department = 4,
        }
    }
}
