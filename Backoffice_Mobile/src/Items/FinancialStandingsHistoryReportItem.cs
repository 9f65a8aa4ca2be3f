/*
 * Holds one account's row in a financial standings history report and derives display values from
 * its stored figures. Raw decimals such as balance, credit, equity, margins, commissions and
 * profit are set as plain values, and the paired String properties format them through
 * Utils.FormatMoney on every read. Credit and Equity convert the stored amounts using the currency
 * of GlobalVariables.CurrentReport. The BR and SB variants divide those results by
 * GlobalVariables.FirstPercentage or SecondPercentage, so the derived getters depend on that
 * global state being set before the row is read. Only the text and UI-state properties call
 * OnPropertyChanged; the numeric ones only store.
 */
using Backoffice_Mobile.Classes;
using static Backoffice_Mobile.Classes.Enums;
using Backoffice_Mobile.ViewsModels;
using System;
using Xamarin.Forms;

namespace Backoffice_Mobile.Items
{
    public class FinancialStandingsHistoryReportItem : BaseItem, IDisposable
    {
        #region members and constructors.

        /// <summary>
        /// _ignoreliquidation, _liquidated and _autoLiquidation each back two properties, one bool
        /// and one string, so writing either form changes the same value.
        /// </summary>
        private bool _ignoreliquidation;
        private bool _liquidated;
        private bool _autoLiquidation;
        private long _userId;
        private decimal _balance;
        private decimal _credit;
        private decimal _usedMargin;
        private decimal _currentPl;
        private decimal _equity;
        private decimal _freeMargin;
        private decimal _marginLevel;
        private decimal _totalOpenCommission;
        private decimal _totalCloseCommission;
        private decimal _totalCloseProfit;
        private decimal firstPercentageVal = Constants.Number150;
        private decimal secondPercentageVal = Constants.Number100;
        private DateTime _createdDate;
        private LiquidationType_Enum _liquidationType;
        private decimal _liquidationPoint;
        private string _formattedDateTime;
        private long _accountId;
        private string _name;
        private string _username;
        private string _parent;
        private string _ClientTelePass;

        private bool _IsExpanded;
        private string _IconSource;
        private string _ExpandIconSource;

        /// <summary>
        /// UserId, AccountId, LiquidationType, LiquidationPoint and CreatedDate only store their
        /// values, with no OnPropertyChanged call.
        /// </summary>
        public long UserId
        {
            get { return _userId; }
            set
            {
                _userId = value;
            }
        }
        public LiquidationType_Enum LiquidationType
        {
            get { return _liquidationType; }
            set
            {
                _liquidationType = value;
            }
        }
        public decimal LiquidationPoint
        {
            get { return _liquidationPoint; }
            set
            {
                _liquidationPoint = value;
            }
        }
        public long AccountId
        {
            get { return _accountId; }
            set
            {
                _accountId = value;
            }
        }
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }
        public string Username
        {
            get { return _username; }
            set
            {
                _username = value;
                OnPropertyChanged("Username");
            }
        }
        public string Parent
        {
            get { return _parent; }
            set
            {
                _parent = value;
                OnPropertyChanged("Parent");
            }
        }
        public string ClientTelePass
        {
            get { return _ClientTelePass; }
            set
            {
                _ClientTelePass = value;
                OnPropertyChanged("ClientTelePass");
            }
        }
        public DateTime CreatedDate
        {
            get { return _createdDate; }
            set
            {
                _createdDate = value;
            }
        }
        public string FormattedDateTime
        {
            get { return _formattedDateTime; }
            set
            {
                _formattedDateTime = value;
                OnPropertyChanged("FormattedDateTime");
            }
        }
        /// <summary>
        /// Reads give bool.ToString(), that is "True" or "False". Writes go through
        /// Convert.ToBoolean: null yields false, "true" or "false" in any case parses, and any
        /// other text throws FormatException.
        /// </summary>
        public string StringIgnoreLiquidation
        {
            get { return _ignoreliquidation.ToString(); }
            set
            {
                _ignoreliquidation = Convert.ToBoolean(value);
            }
        }
        public bool IgnoreLiquidation
        {
            get { return _ignoreliquidation; }
            set
            {
                _ignoreliquidation = value;
            }
        }
        /// <summary>
        /// Same string round trip as StringIgnoreLiquidation, over _liquidated.
        /// </summary>
        public string StringLiquidated
        {
            get { return _liquidated.ToString(); }
            set
            {
                _liquidated = Convert.ToBoolean(value);
            }
        }
        public bool Liquidated
        {
            get { return _liquidated; }
            set
            {
                _liquidated = value;
            }
        }
        /// <summary>
        /// Same string round trip as StringIgnoreLiquidation, over _autoLiquidation.
        /// </summary>
        public string StringAutoLiquidation
        {
            get { return _autoLiquidation.ToString(); }
            set
            {
                _autoLiquidation = Convert.ToBoolean(value);
            }
        }
        public bool AutoLiquidation
        {
            get { return _autoLiquidation; }
            set
            {
                _autoLiquidation = value;
            }
        }
        public decimal Balance
        {
            get
            {
                return _balance;
            }
            set
            {
                _balance = value;
            }
        }
        /// <summary>
        /// BalanceString, CurrentPLString, UsedMarginString and FreeMarginString format the stored
        /// value with no currency conversion.
        /// </summary>
        public string BalanceString
        {
            get
            {
                return Utils.FormatMoney(_balance);
            }
        }
        public decimal CurrentPL
        {
            get
            {
                return _currentPl;
            }
            set
            {
                _currentPl = value;
            }
        }
        public string CurrentPLString
        {
            get
            {
                return Utils.FormatMoney(_currentPl);
            }
        }
        /// <summary>
        /// Exposes the stored credit unconverted. Credit, CreditBR and CreditSB all derive from
        /// this same field.
        /// </summary>
        public decimal OriginalCredit
        {
            get
            {
                return _credit;
            }
            set
            {
                _credit = value;
            }
        }
        /// <summary>
        /// Multiplies the stored credit by Utils.GetTransfereToUSD for the current report's
        /// currency id, cast to long, so GlobalVariables.CurrentReport must be set before this is
        /// read. Example: stored 200 with a rate of 0.5 gives 100.
        /// </summary>
        public decimal Credit
        {
            get
            {
                return _credit * Utils.GetTransfereToUSD((long)GlobalVariables.CurrentReport.Currency);
            }
        }
        /// <summary>
        /// Formats the stored, unconverted credit, so it can differ from Credit whenever the rate
        /// isn't 1. CreditBRString and CreditSBString use the converted value instead.
        /// </summary>
        public string CreditString
        {
            get
            {
                return Utils.FormatMoney(_credit);
            }
        }
        /// <summary>
        /// Converted credit divided by GlobalVariables.FirstPercentage. Because this is decimal
        /// division, a zero divisor throws DivideByZeroException. Example: Credit 300 over 3 gives
        /// 100.
        /// </summary>
        public decimal CreditBR
        {
            get
            {
                return Credit / GlobalVariables.FirstPercentage;
            }
        }
        /// <summary>
        /// Takes equity, removes the stored credit and adds it back converted at the rate for
        /// Constants.ZeroUSDCurrency, so only the credit part of equity is re-rated. Example:
        /// equity 1000, credit 200 and rate 0.5 give 1000 - 200 + 100 = 900.
        /// </summary>
        public string AssetsValueString
        {
            get
            {
                return Utils.FormatMoney((_equity - _credit + _credit * Utils.GetTransfereToUSD(Constants.ZeroUSDCurrency)));
            }
        }
        /// <summary>
        /// The same asset value as AssetsValueString, divided by FirstPercentage before formatting.
        /// AssetsValueSBString divides by SecondPercentage instead.
        /// </summary>
        public string AssetsValueBRString
        {
            get
            {
                return Utils.FormatMoney(((_equity - _credit + _credit * Utils.GetTransfereToUSD(Constants.ZeroUSDCurrency)) / GlobalVariables.FirstPercentage));
            }
        }
        public string AssetsValueSBString
        {
            get
            {
                return Utils.FormatMoney(((_equity - _credit + _credit * Utils.GetTransfereToUSD(Constants.ZeroUSDCurrency)) / GlobalVariables.SecondPercentage));
            }
        }
        public string CreditBRString
        {
            get
            {
                return Utils.FormatMoney(CreditBR);
            }
        }
        /// <summary>
        /// Converted credit over GlobalVariables.SecondPercentage, with the same zero-divisor
        /// behaviour as CreditBR.
        /// </summary>
        public decimal CreditSB
        {
            get
            {
                return Credit / GlobalVariables.SecondPercentage;
            }
        }
        public string CreditSBString
        {
            get
            {
                return Utils.FormatMoney(CreditSB);
            }
        }
        /// <summary>
        /// Stored equity as set. Equity applies the report-currency conversion when it is read.
        /// </summary>
        public decimal OriginalEquity
        {
            get
            {
                return _equity;
            }
            set
            {
                _equity = value;
            }
        }
        /// <summary>
        /// Same conversion as Credit: the stored equity times the rate for the current report's
        /// currency.
        /// </summary>
        public decimal Equity
        {
            get
            {
                return _equity * Utils.GetTransfereToUSD((long)GlobalVariables.CurrentReport.Currency);
            }
        }
        /// <summary>
        /// Formats the stored equity, not the converted Equity that EquityBRString and
        /// EquitySBString use.
        /// </summary>
        public string EquityString
        {
            get
            {
                return Utils.FormatMoney(_equity);
            }
        }
        /// <summary>
        /// Example: Equity 900 with FirstPercentage 3 gives 300; a zero divisor throws.
        /// </summary>
        public decimal EquityBR
        {
            get
            {
                return Equity / GlobalVariables.FirstPercentage;
            }
        }
        public string EquityBRString
        {
            get
            {
                return Utils.FormatMoney(EquityBR);
            }
        }
        public decimal EquitySB
        {
            get
            {
                return Equity / GlobalVariables.SecondPercentage;
            }
        }
        public string EquitySBString
        {
            get
            {
                return Utils.FormatMoney(EquitySB);
            }
        }
        /// <summary>
        /// UsedMargin, FreeMargin and MarginLevel are stored as given. Nothing here recomputes them
        /// from balance or equity.
        /// </summary>
        public decimal UsedMargin
        {
            get
            {
                return _usedMargin;
            }
            set
            {
                _usedMargin = value;
            }
        }
        public string UsedMarginString
        {
            get
            {
                return Utils.FormatMoney(_usedMargin);
            }
        }
        public decimal FreeMargin
        {
            get
            {
                return _freeMargin;
            }
            set
            {
                _freeMargin = value;
            }
        }
        public string FreeMarginString
        {
            get
            {
                return Utils.FormatMoney(_freeMargin);
            }
        }
        public decimal MarginLevel
        {
            get
            {
                return _marginLevel;
            }
            set
            {
                _marginLevel = value;
            }
        }
        public decimal MarginLevelString
        {
            get
            {
                return _marginLevel;
            }
        }
        public decimal PercentageValue
        {
            get
            {
                return 0;
            }
        }
        public string Percentage
        {
            get
            {
                return PercentageValue.ToString();
            }
        }
        public decimal TotalOpenCommission
        {
            get
            {
                return _totalOpenCommission;
            }
            set
            {
                _totalOpenCommission = value;
            }
        }
        /// <summary>
        /// Reads GlobalVariables.ExchangeCurrencies at the current report's currency cast to int,
        /// so that collection must have an entry for that currency, and CurrentReport must be set.
        /// </summary>
        public string TotalOpenCommissionString
        {
            get
            {
                return Utils.FormatMoney((-(long)GlobalVariables.CurrentReport.Currency * GlobalVariables.ExchangeCurrencies[(int)GlobalVariables.CurrentReport.Currency].usdValue.Median) * _totalOpenCommission);
            }
        }
        public decimal TotalCloseCommission
        {
            get
            {
                return _totalCloseCommission;
            }
            set
            {
                _totalCloseCommission = value;
            }
        }
        /// <summary>
        /// Same formula as TotalOpenCommissionString, applied to _totalCloseCommission.
        /// </summary>
        public string TotalCloseCommissionString
        {
            get
            {
                return Utils.FormatMoney((-(long)GlobalVariables.CurrentReport.Currency * GlobalVariables.ExchangeCurrencies[(int)GlobalVariables.CurrentReport.Currency].usdValue.Median) * _totalCloseCommission);
            }
        }
        public decimal TotalCloseProfit
        {
            get
            {
                return _totalCloseProfit;
            }
            set
            {
                _totalCloseProfit = value;
            }
        }
        /// <summary>
        /// Same formula as TotalOpenCommissionString, applied to _totalCloseProfit.
        /// </summary>
        public string TotalCloseProfitString
        {
            get
            {
                return Utils.FormatMoney((-(long)GlobalVariables.CurrentReport.Currency * GlobalVariables.ExchangeCurrencies[(int)GlobalVariables.CurrentReport.Currency].usdValue.Median) * _totalCloseProfit);
            }
        }

        /// <summary>
        /// IsExpanded, IconSource and ExpandIconSource are view state for the row. Unlike the
        /// figures above, they call OnPropertyChanged on every set.
        /// </summary>
        public bool IsExpanded
        {
            get { return _IsExpanded; }
            set
            {
                _IsExpanded = value;
                OnPropertyChanged("IsExpanded");
            }
        }
        public string IconSource
        {
            get { return _IconSource; }
            set
            {
                _IconSource = value;
                OnPropertyChanged("IconSource");
            }
        }
        public string ExpandIconSource
        {
            get { return _ExpandIconSource; }
            set
            {
                _ExpandIconSource = value;
                OnPropertyChanged("ExpandIconSource");
            }
        }

        #endregion

        /// <summary>
        /// Read live from GlobalVariables.IsBrAndSbPercentageFeatureEnabled each time. It has no
        /// setter and never calls OnPropertyChanged, so a change to the global is not announced
        /// from here.
        /// </summary>
        public bool PercentageFeatureEnabled
        {
            get
            {
                return Backoffice_Mobile.GlobalVariables.IsBrAndSbPercentageFeatureEnabled;
            }
        }


        #region IDisposable Support
        private bool _disposed;
        /// <summary>
        /// Dispose(true), then GC.SuppressFinalize(this).
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool disposing)
        {
            // Later calls stop here. The only effect is setting _disposed.
            if (_disposed)
                return;

            _disposed = true;
        }
        #endregion
    }
}
