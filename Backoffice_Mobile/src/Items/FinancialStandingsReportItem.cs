/*
 * Holds one account's row in a financial standings report. Money figures set from outside are
 * rounded when assigned and exposed as formatted strings for display. Setting UserId looks the
 * user up in ApplicationManager.Users to fill Username, Name and Parent, and picks two percentage
 * factors from the signed-in user's dealer policy. The BR figures scale credit, equity and assets
 * by the first factor minus the second, and the SB figures scale them by the second factor alone.
 * The commission and close-profit strings depend on a flag on the history page view model, and
 * IsExpanded swaps the arrow icon shown for the row.
 */
using Backoffice_Mobile.Classes;
using System;
using Xamarin.Essentials;

namespace Backoffice_Mobile.Items
{
    public class FinancialStandingsReportItem : ViewsModels.BaseItem, IDisposable
    {
        /// <summary>
        /// Each flag has a Yes/No string twin that is written in the flag's setter.
        /// </summary>
        private bool _ignoreliquidation = false,
            _liquidated = false,
            _autoLiquidation = false;
        private long _userId;
        /// <summary>
        /// Each money field holds a value already passed through ApplicationManager.MathRound by
        /// its property setter.
        /// </summary>
        private decimal _balance = 0,
            _credit = 0, //Credit
            _usedMargin = 0,
            _currentPl = 0,
            _equity = 0,
            _freeMargin = 0,
            _marginLevel = 0,
            _totalOpenCommission,
            _totalCloseCommission,
            _totalCloseProfit;

        /// <summary>
        /// Both factors start at 1, so until UserId finds the user, first minus second is 0: BR
        /// figures read zero and SB figures equal the full amount.
        /// </summary>
        decimal firstPercentageVal = 1m,
            secondPercentageVal = 1m;
        /// <summary>
        /// These placeholders stay in place when the user id is not found in
        /// ApplicationManager.Users.
        /// </summary>
        public string Name { get; set; } = "No Privilege Node";
        public string Username { get; set; } = "No Privilege Node";
        public string Parent { get; set; } = "No Privilege Node";
        public long UserId
        {
            get { return _userId; }
            set
            {
                // The new id is compared with the stored one, so assigning the same id again does
                // not refresh names or factors. Assigning 0 to a fresh item does nothing, because
                // 0 is already the default.
                if (value != this._userId)
                {
                    _userId = value;
                    // If either the signed-in user or the user table is null, the id is stored but
                    // names and factors keep their current values.
                    if (ApplicationManager.appUser != null && ApplicationManager.Users != null)
                    {
                        if (ApplicationManager.Users.ContainsKey(_userId) == true)
                        {
                            this.Username = ApplicationManager.Users[_userId].GetUsername();
                            this.Name = ApplicationManager.GetUserNodeName(_userId);
                            // Parent gets a node name only when the parent id is itself present in
                            // the user table.
                            if (ApplicationManager.Users.ContainsKey(ApplicationManager.Users[_userId].ParentId) == true)
                            {
                                Parent = ApplicationManager.GetUserNodeName(ApplicationManager.Users[_userId].ParentId);
                            }
                            else
                            {
                                Parent = "No Privilege Node";
                            }

                            // The policy flags are tested in order 1 to 4, and the first true one
                            // wins, taking an adjacent pair of levels. For example, with
                            // CanControlPercentage1 and PercentageLevel1 = 30, the factors become
                            // 1 and 0.3, so credit of 1000 gives CreditBR 700 and CreditSB 300.
                            if (ApplicationManager.appUser.DealerGenericPolicy != null)
                            {
                                if (ApplicationManager.appUser.DealerGenericPolicy.CanControlPercentage1)
                                {
                                    firstPercentageVal = 1;
                                    secondPercentageVal = ApplicationManager.Users[_userId].PercentageLevel1 / 100m;
                                }
                                else if (ApplicationManager.appUser.DealerGenericPolicy.CanControlPercentage2)
                                {
                                    firstPercentageVal = ApplicationManager.Users[_userId].PercentageLevel1 / 100m;
                                    secondPercentageVal = ApplicationManager.Users[_userId].PercentageLevel2 / 100m;
                                }
                                else if (ApplicationManager.appUser.DealerGenericPolicy.CanControlPercentage3)
                                {
                                    firstPercentageVal = ApplicationManager.Users[_userId].PercentageLevel2 / 100m;
                                    secondPercentageVal = ApplicationManager.Users[_userId].PercentageLevel3 / 100m;
                                }
                                else if (ApplicationManager.appUser.DealerGenericPolicy.CanControlPercentage4)
                                {
                                    firstPercentageVal = ApplicationManager.Users[_userId].PercentageLevel3 / 100m;
                                    secondPercentageVal = ApplicationManager.Users[_userId].PercentageLevel4 / 100m;
                                }
                                else
                                {
                                    // With no control flag set, the second factor is 0, so every
                                    // SB figure is zero. BR is then the amount times
                                    // PercentageLevel4/100 when the percentage feature is on, or
                                    // the whole amount when it is off.
                                    firstPercentageVal = ApplicationManager.PercentageFeatureEnabled() ? ApplicationManager.Users[_userId].PercentageLevel4 / 100m : 1;
                                    secondPercentageVal = 0;
                                }
                            }
                            else
                            {
                                // Without a dealer policy, the factors are 1 and 0, so BR figures
                                // equal the full amount and SB figures are zero.
                                firstPercentageVal = 1;
                                secondPercentageVal = 0;
                            }
                        }
                    }
                }
            }
        }
        public long AccountId { get; set; }
        public string ClientTelePass { get; set; }
        public Classes.Enums.LiquidationType_Enum LiquidationType { get; set; }
        public decimal LiquidationPoint { get; set; }
        public string StringIgnoreLiquidation { get; set; }
        /// <summary>
        /// Assign through this bool rather than the string property so the two stay matched.
        /// </summary>
        public bool IgnoreLiquidation
        {
            get
            {
                return _ignoreliquidation;
            }
            set
            {
                _ignoreliquidation = value;
                StringIgnoreLiquidation = value ? "Yes" : "No";
            }
        }
        public string StringLiquidated { get; set; }
        public bool Liquidated
        {
            get
            {
                return _liquidated;
            }
            set
            {
                _liquidated = value;
                StringLiquidated = value ? "Yes" : "No";
            }
        }
        public string StringAutoLiquidation { get; set; }
        public bool AutoLiquidation
        {
            get
            {
                return _autoLiquidation;
            }
            set
            {
                _autoLiquidation = value;
                StringAutoLiquidation = value ? "Yes" : "No";
            }
        }
        /// <summary>
        /// The incoming raw value is compared with the stored rounded value before rounding and
        /// storing. Unlike IsExpanded, these money setters do not call SetProperty.
        /// </summary>
        public decimal Balance
        {
            get
            {
                return _balance;
            }
            set
            {
                if (value != this._balance)
                {
                    _balance = ApplicationManager.MathRound(value);
                }
            }
        }

        /// <summary>
        /// The text is formatted again on every read, from the current rounded Balance.
        /// </summary>
        public string BalanceString { get => ApplicationManager.FormatMoney(Balance); }
        public decimal CurrentPL
        {
            get
            {
                return _currentPl;
            }
            set
            {
                if (value != this._currentPl)
                {
                    _currentPl = ApplicationManager.MathRound(value);
                }
            }
        }
        public string CurrentPLString { get => ApplicationManager.FormatMoney(CurrentPL); }
        /// <summary>
        /// Raw credit as set. Credit, CreditBR and CreditSB are all derived from this value on each
        /// read.
        /// </summary>
        public decimal OriginalCredit
        {
            get
            {
                return _credit;
            }
            set
            {
                if (value != this._credit)
                {
                    _credit = ApplicationManager.MathRound(value);
                }
            }
        }
        /// <summary>
        /// MathRound is applied again to the stored value on every read.
        /// </summary>
        public decimal Credit
        {
            get { return ApplicationManager.MathRound(OriginalCredit); }
        }
        public string CreditString { get => ApplicationManager.FormatMoney(Credit); }
        /// <summary>
        /// This product is not rounded. For example, credit 1000.00 with factors 1 and 0.3 gives
        /// 700.000, which is formatted only in CreditBRString.
        /// </summary>
        public decimal CreditBR
        {
            get
            {
                return OriginalCredit * (firstPercentageVal - secondPercentageVal);
            }
        }
        /// <summary>
        /// Assets are Balance plus CurrentPL. For example, balance 5000 and P/L -1200 give 3800;
        /// with factors 1 and 0.3, the BR string shows 2660 and the SB string shows 1140.
        /// </summary>
        public string AssetsValueString { get => ApplicationManager.FormatMoney(Balance + CurrentPL); }
        public string AssetsValueBRString { get => ApplicationManager.FormatMoney((Balance + CurrentPL) * (firstPercentageVal - secondPercentageVal)); }
        public string AssetsValueSBString { get => ApplicationManager.FormatMoney((Balance + CurrentPL) * secondPercentageVal); }
        public string CreditBRString { get => ApplicationManager.FormatMoney(CreditBR); }
        public decimal CreditSB
        {
            get
            {
                return OriginalCredit * secondPercentageVal;
            }
        }
        public string CreditSBString { get => ApplicationManager.FormatMoney(CreditSB); }
        /// <summary>
        /// Equity follows the same pattern as credit: stored rounded here, then rounded again by
        /// Equity and split by the factors in EquityBR and EquitySB.
        /// </summary>
        public decimal OriginalEquity
        {
            get
            {
                return _equity;
            }
            set
            {
                if (value != this._equity)
                {
                    _equity = ApplicationManager.MathRound(value);
                }
            }
        }
        public decimal Equity
        {
            get { return ApplicationManager.MathRound(OriginalEquity); }
        }
        public string EquityString { get => ApplicationManager.FormatMoney(Equity); }
        /// <summary>
        /// Uses the same factor difference as CreditBR, so BR and SB always add up to the equity
        /// times the first factor.
        /// </summary>
        public decimal EquityBR
        {
            get
            {
                return OriginalEquity * (firstPercentageVal - secondPercentageVal);
            }
        }
        public string EquityBRString { get => ApplicationManager.FormatMoney(EquityBR); }
        public decimal EquitySB
        {
            get
            {
                return OriginalEquity * secondPercentageVal;
            }
        }
        public string EquitySBString { get => ApplicationManager.FormatMoney(EquitySB); }
        public decimal UsedMargin
        {
            get
            {
                return _usedMargin;
            }
            set
            {
                if (value != this._usedMargin)
                {
                    _usedMargin = ApplicationManager.MathRound(value);
                }
            }
        }

        public string UsedMarginString { get => ApplicationManager.FormatMoney(UsedMargin); }
        /// <summary>
        /// FreeMargin is taken as given and not computed from equity and used margin.
        /// </summary>
        public decimal FreeMargin
        {
            get
            {
                return _freeMargin;
            }
            set
            {
                if (value != this._freeMargin)
                {
                    _freeMargin = ApplicationManager.MathRound(value);
                }
            }
        }
        public string FreeMarginString { get => ApplicationManager.FormatMoney(FreeMargin); }
        /// <summary>
        /// MarginLevel is likewise taken as set, with no calculation here.
        /// </summary>
        public decimal MarginLevel
        {
            get
            {
                return _marginLevel;
            }
            set
            {
                if (value != this._marginLevel)
                {
                    _marginLevel = ApplicationManager.MathRound(value);
                }
            }
        }
        /// <summary>
        /// Despite the name, this returns a decimal produced by
        /// ApplicationManager.FormatCustomDigits.
        /// </summary>
        public decimal MarginLevelString { get => ApplicationManager.FormatCustomDigits(MarginLevel); }
        
        /// <summary>
        /// Shows the second factor as a percentage; a factor of 0.3 becomes 30 before
        /// FormatCustomDigits is applied.
        /// </summary>
        public decimal PercentageValue { get => ApplicationManager.FormatCustomDigits(secondPercentageVal * 100); }

        /// <summary>
        /// Appends a percent sign to the decimal's default ToString text, for example "30%".
        /// </summary>
        public string Percentage { get => PercentageValue.ToString() + "%"; }

        public decimal TotalOpenCommission
        {
            get
            {
                return _totalOpenCommission;
            }
            set
            {
                if (value != this._totalOpenCommission)
                {
                    _totalOpenCommission = ApplicationManager.MathRound(value);
                }
            }
        }
        /// <summary>
        /// The WithTotals flag is read from the history page view model on every access, so that
        /// view model must exist through the locator whenever this string is read. When the flag is
        /// false, "N/A" is returned instead of the amount.
        /// </summary>
        public string TotalOpenCommissionString { 
            get
            {
                if(ApplicationManager.viewModelLocator.FSHistoryPageViewModel.WithTotals == false)
                {
                    return "N/A";
                }
                return ApplicationManager.FormatMoney(TotalOpenCommission);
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
                if (value != this._totalCloseCommission)
                {
                    _totalCloseCommission = ApplicationManager.MathRound(value);
                }
            }
        }
        /// <summary>
        /// Follows the same WithTotals rule as TotalOpenCommissionString.
        /// </summary>
        public string TotalCloseCommissionString
        {
            get
            {
                if (ApplicationManager.viewModelLocator.FSHistoryPageViewModel.WithTotals == false)
                {
                    return "N/A";
                }
                return ApplicationManager.FormatMoney(TotalCloseCommission);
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
                if (value != this._totalCloseProfit)
                {
                    _totalCloseProfit = ApplicationManager.MathRound(value);
                }
            }
        }
        /// <summary>
        /// Follows the same WithTotals rule, showing "N/A" in place of close profit when totals are
        /// off.
        /// </summary>
        public string TotalCloseProfitString
        {
            get
            {
                if (ApplicationManager.viewModelLocator.FSHistoryPageViewModel.WithTotals == false)
                {
                    return "N/A";
                }
                return ApplicationManager.FormatMoney(TotalCloseProfit);
            }
        }
        /// <summary>
        /// Icon shown for the report row, with a default image name.
        /// </summary>
        private string _IconSource = "Finance.png";
        private bool _IsExpanded = false;
        /// <summary>
        /// IsExpanded raises change notice through SetProperty, then sets ExpandIconSource so the
        /// arrow points up when the row is open and down when it is closed.
        /// </summary>
        public bool IsExpanded
        {
            get => _IsExpanded;
            set
            {
                if (_IsExpanded != value)
                {
                    SetProperty(ref _IsExpanded, value);
                    if (_IsExpanded)
                    {
                        ExpandIconSource = "expand_less.png";
                    }
                    else
                    {
                        ExpandIconSource = "expand_more.png";
                    }
                }
            }
        }
        public string IconSource
        {
            get => _IconSource;
            set
            {
                if (_IconSource != value)
                {
                    SetProperty(ref _IconSource, value);
                }
            }
        }
        /// <summary>
        /// Starts as the collapsed arrow, matching the initial IsExpanded value of false.
        /// </summary>
        private string _ExpandIconSource = "expand_more.png";
        public string ExpandIconSource
        {
            get => _ExpandIconSource;
            set
            {
                if (_ExpandIconSource != value)
                {
                    SetProperty(ref _ExpandIconSource, value);
                }
            }
        }

        /// <summary>
        /// Read live on each access, so it can differ from the feature state that was in effect
        /// when UserId chose the factors.
        /// </summary>
        public bool PercentageFeatureEnabled
        {
            get
            {
                return ApplicationManager.PercentageFeatureEnabled();
            }
        }

        #region IDisposable Implementation with a private bool value to check whether is disposed or not
        /// <summary>
        /// This flag is the only state the dispose methods change; no other resources are released
        /// here.
        /// </summary>
        private bool _disposed = false;
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Once the flag is set, later calls return at once, so calling Dispose more than once is
        /// harmless.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            _disposed = true;
        }

        /// <summary>
        /// The finalizer runs the same path with false. Dispose calls GC.SuppressFinalize, so after
        /// an explicit Dispose the finalizer does not run.
        /// </summary>
        ~FinancialStandingsReportItem()
        {
            Dispose(false);
        }
        #endregion
    }
}
