/*
 * Receives one snapshot of an account's financial standing from JSON: identifiers, liquidation
 * settings and flags, balance and margin figures, commission and profit totals, and a creation
 * date. Each set-only property exists so that Json.NET can write a matching private field while
 * deserializing. No property has a getter, so the class itself exposes none of these values.
 * Dispose follows the same pattern as the other result types: it logs once through AppLog, then
 * sets a flag that turns later calls into no-ops.
 */
using Backoffice_Mobile.Classes;
using static Backoffice_Mobile.Classes.Enums;
using System;
using Newtonsoft.Json;

namespace Backoffice_Mobile.BLL.Results
{
    public class FinancialStandingsHistoryHistoryResult : IDisposable
    {
        [JsonProperty("userId")]
        public long UserId
        {
            set { _userId = value; }
        }
        /// <summary>
        /// The JSON key "id" fills _financialStandingsHistoryId, not a field named after the
        /// property.
        /// </summary>
        [JsonProperty("id")]
        public long Id
        {
            set { _financialStandingsHistoryId = value; }
        }
        [JsonProperty("accountId")]
        public long AccountId
        {
            set { _accountId = value; }
        }
        [JsonProperty("clientTelePass")]
        public string ClientTelePass
        { 
            set { _clientTelePass = value; }
        }
        /// <summary>
        /// Json.NET converts the JSON value to LiquidationType_Enum, accepting by default either a
        /// member's number or its name.
        /// </summary>
        [JsonProperty("liquidationType")]
        public LiquidationType_Enum LiquidationType
        { 
            set { _liquidationType = value; }
        }
        [JsonProperty("liquidationPoint")]
        public decimal LiquidationPoint
        { 
            set { _liquidationPoint = value; }
        }
        /// <summary>
        /// These three flags arrive as independent JSON booleans, and nothing here checks them
        /// against each other.
        /// </summary>
        [JsonProperty("ignoreLiquidation")]
        public bool IgnoreLiquidation
        { 
            set { _ignoreLiquidation = value; }
        }
        [JsonProperty("liquidated")]
        public bool Liquidated 
        {
            set { _liquidated = value; }
        }
        [JsonProperty("autoLiquidation")]
        public bool AutoLiquidation 
        {
            set { _autoLiquidation = value; }
        }
        /// <summary>
        /// The money and margin figures are decimal, so a JSON value such as 0.1 is stored as an
        /// exact base-10 amount, with no binary rounding.
        /// </summary>
        [JsonProperty("balance")]
        public decimal Balance 
        {
            set { _balance = value; }
        }
        [JsonProperty("totalPnL")]
        public decimal TotalPnL
        { 
            set { _totalPnL = value; }
        }
        [JsonProperty("credit")]
        public decimal Credit
        { 
            set { _credit = value; }
        }
        [JsonProperty("equity")]
        public decimal Equity
        { 
            set { _equity = value; }
        }
        [JsonProperty("usedMargin")]
        public decimal UsedMargin
        { 
            set { _usedMargin = value; }
        }
        [JsonProperty("freeMargin")]
        public decimal FreeMargin
        { 
            set { _freeMargin = value; }
        }
        /// <summary>
        /// MarginLevel is stored exactly as sent; no value in this class is computed from the
        /// others.
        /// </summary>
        [JsonProperty("marginLevel")]
        public decimal MarginLevel
        { 
            set { _marginLevel = value; }
        }
        [JsonProperty("totalOpenCommission")]
        public decimal TotalOpenCommission
        { 
            set { _totalOpenCommission = value; }
        }
        [JsonProperty("totalCloseCommission")]
        public decimal TotalCloseCommission
        { 
            set { _totalCloseCommission = value; }
        }
        [JsonProperty("totalCloseProfit")]
        public decimal TotalCloseProfit
        { 
            set { _totalCloseProfit = value; }
        }
        /// <summary>
        /// The date is parsed by Json.NET's standard date handling, and this class applies no
        /// time-zone adjustment of its own.
        /// </summary>
        [JsonProperty("createdDate")]
        public DateTime CreatedDate
        { 
            set { _createdDate = value; }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);

        }

        /// <summary>
        /// The flag prevents a second Dispose from logging again. Passing false would skip the log
        /// and only set the flag.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    AppLog.SetLogMessage(0, 0, 0, "FinancialStandingsHistoryHistoryResult.Dispose", "");

                }

                _disposed = true;

            }

        }


        /// <summary>
        /// The value fields below are written only by the setters above; no method in this class
        /// reads them.
        /// </summary>
        private long _userId;
        private long _financialStandingsHistoryId;
        private long _accountId;
        private string _clientTelePass;
        private LiquidationType_Enum _liquidationType;
        private decimal _liquidationPoint;
        private bool _ignoreLiquidation;
        private bool _liquidated;
        private bool _autoLiquidation;
        private decimal _balance;
        private decimal _totalPnL;
        private decimal _credit;
        private decimal _equity;
        private decimal _usedMargin;
        private decimal _freeMargin;
        private decimal _marginLevel;
        private decimal _totalOpenCommission;
        private decimal _totalCloseCommission;
        private decimal _totalCloseProfit;
        private DateTime _createdDate;
        private bool _disposed = false;

    }
}
