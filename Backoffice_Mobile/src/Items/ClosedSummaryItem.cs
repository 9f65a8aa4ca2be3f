/*
 * Models one currency row of a closed-positions summary for data binding. It holds buy and sell
 * amounts in two sets, named First and SB, along with open, close and reference close average
 * prices, and works out profit and loss for each side and set through the Script found for its
 * CurrencyId. Each public setter stores its value, raises change notifications for the formatted
 * strings that depend on it, and recomputes the affected private PnL properties. Those PnL
 * setters, like Deals, add the change in their value to ClosedSummaryTotals on the
 * ClosedSummaryViewModel, except in a row whose CurrencyId is -1. CurrencyId should be set first,
 * because without a script every PnL comes out as 0, and setting it later triggers no
 * recomputation.
 */
using Backoffice_Mobile.BLL.Results;
using Backoffice_Mobile.Classes;
using static Backoffice_Mobile.Classes.Enums;
using Backoffice_Mobile.ViewsModels;
using Xamarin.Forms;
using System;

namespace Backoffice_Mobile.Items
{
    /// <summary>
    /// Implements IDisposable because the row subscribes to the NameChanged event of a shared
    /// Script, which holds a reference to the row until Dispose removes the handler.
    /// </summary>
    public class ClosedSummaryItem : BaseItem, IDisposable{
        #region "Variables"
        /// <summary>
        /// Resolved from ApplicationManager.Scripts by the CurrencyId setter and cleared by
        /// Dispose. While it is null, every price string is empty and both PnL calculations return
        /// 0.
        /// </summary>
        private Script script;
        private long _currencyId;
        private string _currencyName;
        /// <summary>
        /// SB amounts are stored after MathRound(value, 2, true). They feed NetAmountsSB and
        /// NetPLSB, and by subtraction the BR figures.
        /// </summary>
        private decimal _sellAmountsSB;
        private decimal _buyAmountsSB;
        private decimal _sellAmountsFirst;
        private decimal _buyAmountsFirst;
        /// <summary>
        /// Average prices are stored exactly as given, not rounded like the amounts. Each one is
        /// shared by the First and SB PnL calculations of its side.
        /// </summary>
        private decimal _buyOpenAvgPrice;
        private decimal _sellOpenAvgPrice;
        private decimal _buyCloseAvgPrice;
        private decimal _sellCloseAvgPrice;
        private decimal _refBuyCloseAvgPrice;
        private decimal _refSellCloseAvgPrice;
        /// <summary>
        /// Per-side PnL, stored already passed through MathRound. Their setters use the stored
        /// value as the old side of the delta pushed into ClosedSummaryTotals.
        /// </summary>
        private decimal _buyPnLFirst;
        private decimal _sellPnLFirst;
        private decimal _buyPnLSB;
        private decimal _sellPnLSB;
        private long _deals;
        /// <summary>
        /// Starts collapsed, matching the expand_more.png default of _ExpandIconSource.
        /// </summary>
        private bool _IsExpanded = false;
        #endregion

        #region PropertyCahnges

        public decimal SellAmountsFirst
        {
            get { return _sellAmountsFirst; }
            set
            {
                // The check compares the unrounded input with the stored rounded value. An input
                // that rounds to the stored value still passes and re-runs the notifications and
                // PnL calculation.
                if (value != _sellAmountsFirst)
                {
                    _sellAmountsFirst = ApplicationManager.MathRound(value, 2, true);
                    // NetAmountSBString is not raised here because NetAmountsSB does not read the
                    // First amounts.
                    OnPropertyChanged(nameof(SellAmountsString));
                    OnPropertyChanged(nameof(NetAmountsString));
                    OnPropertyChanged(nameof(NetAmountBRString));
                    // Assigning the private PnL property rather than its field is what pushes the
                    // change into the totals and raises the PnL strings.
                    SellPnLFirst = CalculatePosPnLFirst(NewPosition_Enum.Sell);
                }
            }
        }

        public decimal SellAmountsSB
        {
            get { return _sellAmountsSB; }
            set
            {
                if (value != _sellAmountsSB)
                {
                    _sellAmountsSB = ApplicationManager.MathRound(value, 2, true);
                    OnPropertyChanged(nameof(NetAmountBRString));
                    OnPropertyChanged(nameof(NetAmountSBString));
                    // Only the SB PnL of the sell side is recalculated; the First PnL reads
                    // SellAmountsFirst and is unaffected.
                    SellPnLSB = CalculatePosPnLSB(NewPosition_Enum.Sell);
                }
            }
        }

        public decimal BuyAmountsFirst
        {
            get { return _buyAmountsFirst; }
            set
            {
                if (value != _buyAmountsFirst)
                {
                    _buyAmountsFirst = ApplicationManager.MathRound(value, 2, true);
                    OnPropertyChanged(nameof(BuyAmountsString));
                    OnPropertyChanged(nameof(NetAmountsString));
                    OnPropertyChanged(nameof(NetAmountBRString));
                    OnPropertyChanged(nameof(NetAmountSBString));
                    BuyPnLFirst = CalculatePosPnLFirst(NewPosition_Enum.Buy);
                }
            }
        }

        public decimal BuyAmountsSB
        {
            get { return _buyAmountsSB; }
            set
            {
                if (value != _buyAmountsSB)
                {
                    _buyAmountsSB = ApplicationManager.MathRound(value, 2, true);
                    OnPropertyChanged(nameof(NetAmountBRString));
                    OnPropertyChanged(nameof(NetAmountSBString));
                    BuyPnLSB = CalculatePosPnLSB(NewPosition_Enum.Buy);
                }
            }
        }

        public string SellAmountsString
        {
            get { return ApplicationManager.FormatAmount(SellAmountsFirst); }
        }

        public string BuyAmountsString
        {
            get { return ApplicationManager.FormatAmount(BuyAmountsFirst); }
        }

        public long Deals
        {
            get { return _deals; }
            set
            {
                if (value != _deals)
                {

                    // Adds only the difference to the totals: going from 3 deals to 5 adds 2, and
                    // going back to 3 subtracts 2. The delta must be taken before _deals is
                    // overwritten. A row with CurrencyId -1, or a missing totals object, is
                    // skipped.
                    if (CurrencyId != -1 && ApplicationManager.viewModelLocator.ClosedSummaryViewModel.ClosedSummaryTotals != null)
                    {
                        ApplicationManager.viewModelLocator.ClosedSummaryViewModel.ClosedSummaryTotals.Deals += (value - _deals);
                    }
                    _deals = value;
                    OnPropertyChanged(nameof(DealsString));
                }
            }
        }

        public string DealsString
        {
            // N0 formats with group separators and no decimals, using the current culture.
            get { return _deals.ToString("N0"); }
        }

        public decimal NetAmountsFirst
        {
            get
            {
                // Buy minus sell: buying 1000 and selling 400 gives 600. A negative result means
                // more was sold than bought.
                return ApplicationManager.MathRound(BuyAmountsFirst - SellAmountsFirst, 2, true);
            }
        }

        public decimal NetAmountsSB
        {
            get
            {
                return ApplicationManager.MathRound(BuyAmountsSB - SellAmountsSB, 2, true);
            }
        }

        public string NetAmountsString
        {
            get { return ApplicationManager.FormatAmount(NetAmountsFirst); }
        }



        public string SellOpenAvgPriceString
        {
            get
            {
                // Price strings need the script's DecimalDigits, so they are empty before a known
                // CurrencyId is set. Setting CurrencyId later raises no notification for them.
                if (script == null)
                {
                    return "";
                }
                return ApplicationManager.FormatPrice(_sellOpenAvgPrice, script.DecimalDigits);
            }
        }

        public string BuyOpenAvgPriceString
        {
            get
            {
                if (script == null)
                {
                    return "";
                }
                return ApplicationManager.FormatPrice(_buyOpenAvgPrice, script.DecimalDigits);
            }
        }

        public decimal SellOpenAvgPrice
        {
            get { return _sellOpenAvgPrice; }
            set
            {
                if (value != _sellOpenAvgPrice)
                {
                    _sellOpenAvgPrice = value;
                    OnPropertyChanged(nameof(SellOpenAvgPriceString));
                    // Both PnL figures of the sell side use this price with different amounts, so
                    // both are recalculated.
                    SellPnLFirst = CalculatePosPnLFirst(NewPosition_Enum.Sell);
                    SellPnLSB = CalculatePosPnLSB(NewPosition_Enum.Sell);
                }
            }
        }

        public decimal BuyOpenAvgPrice
        {
            get { return _buyOpenAvgPrice; }
            set
            {
                if (value != _buyOpenAvgPrice)
                {
                    _buyOpenAvgPrice = value;
                    OnPropertyChanged(nameof(BuyOpenAvgPriceString));
                    BuyPnLFirst = CalculatePosPnLFirst(NewPosition_Enum.Buy);
                    BuyPnLSB = CalculatePosPnLSB(NewPosition_Enum.Buy);
                }
            }
        }

        public string SellCloseAvgPriceString
        {
            get
            {
                if (script == null)
                {
                    return "";
                }
                return ApplicationManager.FormatPrice(_sellCloseAvgPrice, script.DecimalDigits);
            }
        }

        public string BuyCloseAvgPriceString
        {
            get
            {
                if (script == null)
                {
                    return "";
                }
                return ApplicationManager.FormatPrice(_buyCloseAvgPrice, script.DecimalDigits);
            }
        }

        public string RefBuyCloseAvgPriceString
        {
            get
            {
                if (script == null)
                {
                    return "";
                }
                return ApplicationManager.FormatPrice(_refBuyCloseAvgPrice, script.DecimalDigits);
            }
        }

        public string RefSellCloseAvgPriceString
        {
            get
            {
                if (script == null)
                {
                    return "";
                }
                return ApplicationManager.FormatPrice(_refSellCloseAvgPrice, script.DecimalDigits);
            }
        }

        public decimal SellCloseAvgPrice
        {
            get { return _sellCloseAvgPrice; }
            set
            {
                if (value != _sellCloseAvgPrice)
                {
                    _sellCloseAvgPrice = value;
                    OnPropertyChanged(nameof(SellCloseAvgPriceString));
                    SellPnLFirst = CalculatePosPnLFirst(NewPosition_Enum.Sell);
                    SellPnLSB = CalculatePosPnLSB(NewPosition_Enum.Sell);
                }
            }
        }

        public decimal BuyCloseAvgPrice
        {
            get { return _buyCloseAvgPrice; }
            set
            {
                if (value != _buyCloseAvgPrice)
                {
                    _buyCloseAvgPrice = value;
                    OnPropertyChanged(nameof(BuyCloseAvgPriceString));
                    BuyPnLFirst = CalculatePosPnLFirst(NewPosition_Enum.Buy);
                    BuyPnLSB = CalculatePosPnLSB(NewPosition_Enum.Buy);
                }
            }
        }

        public decimal RefBuyCloseAvgPrice
        {
            get { return _refBuyCloseAvgPrice; }
            set
            {
                if (value != _refBuyCloseAvgPrice)
                {
                    _refBuyCloseAvgPrice = value;
                    OnPropertyChanged(nameof(RefBuyCloseAvgPriceString));
                    // The reference close price is the last argument passed to
                    // Script.CalculatePnL, so changing it also recalculates both buy-side figures.
                    BuyPnLFirst = CalculatePosPnLFirst(NewPosition_Enum.Buy);
                    BuyPnLSB = CalculatePosPnLSB(NewPosition_Enum.Buy);
                }
            }
        }

        public decimal RefSellCloseAvgPrice
        {
            get { return _refSellCloseAvgPrice; }
            set
            {
                if (value != _refSellCloseAvgPrice)
                {
                    _refSellCloseAvgPrice = value;
                    OnPropertyChanged(nameof(RefSellCloseAvgPriceString));

                    SellPnLFirst = CalculatePosPnLFirst(NewPosition_Enum.Sell);
                    SellPnLSB = CalculatePosPnLSB(NewPosition_Enum.Sell);
                }
            }
        }

        public long CurrencyId
        {
            get { return _currencyId; }
            set
            {
                if (value != _currencyId)
                {
                    _currencyId = value;

                    // Only an id present in ApplicationManager.Scripts resolves a script, fetches
                    // the name and subscribes to NameChanged; for any other id, script and
                    // CurrencyName are left as they were. No PnL is recalculated here, so amounts
                    // and prices set earlier keep the 0 PnL computed without a script.
                    if (ApplicationManager.Scripts != null && ApplicationManager.Scripts.ContainsKey(_currencyId))
                    {
                        script = ApplicationManager.Scripts[_currencyId];
                        CurrencyName = ApplicationManager.GetScriptName(_currencyId);
                        // The subscription keeps this row reachable from the shared script until
                        // Dispose removes it.
                        script.NameChanged += Script_NameChanged;
                    }

                }
            }
        }

        private void Script_NameChanged(object sender, EventArgs e)
        {
            // The guard returns without change if script has already been cleared.
            if (script != null)
            {
                CurrencyName = script.Name;
            }
        }

        public string CurrencyName
        {
            get { return _currencyName; }
            set
            {
                if (value != _currencyName)
                {
                    _currencyName = value;
                    SetProperty(ref _currencyName, value, nameof(CurrencyName));
                }
            }
        }
        private decimal BuyPnLFirst
        {
            get { return _buyPnLFirst; }
            set
            {
                if (value != _buyPnLFirst)
                {
                    // The rounded new value minus the stored rounded value is added to the totals,
                    // so the totals move by exactly what this row shows: going from 12.50 to 15.00
                    // adds 2.50. The delta is taken before the field is overwritten, and a row
                    // with CurrencyId -1 does not feed the totals.
                    if (CurrencyId != -1 && ApplicationManager.viewModelLocator.ClosedSummaryViewModel.ClosedSummaryTotals != null)
                    {                        
                        ApplicationManager.viewModelLocator.ClosedSummaryViewModel.ClosedSummaryTotals.BuyPnLFirst += ApplicationManager.MathRound(value) - _buyPnLFirst;
                    }
                    _buyPnLFirst = ApplicationManager.MathRound(value);
                    OnPropertyChanged(nameof(BuyPnLString));
                    // PnLString and NetPLBRString both read this field through PnLFirst.
                    OnPropertyChanged(nameof(PnLString));                    
                    OnPropertyChanged(nameof(NetPLBRString));
                }
            }
        }

        private decimal BuyPnLSB
        {
            get { return _buyPnLSB; }
            set
            {
                if (value != _buyPnLSB)
                {
                    if (CurrencyId != -1 && ApplicationManager.viewModelLocator.ClosedSummaryViewModel.ClosedSummaryTotals != null)
                    {                        
                        ApplicationManager.viewModelLocator.ClosedSummaryViewModel.ClosedSummaryTotals.BuyPnLSB += ApplicationManager.MathRound(value) - _buyPnLSB;
                    }
                    _buyPnLSB = ApplicationManager.MathRound(value);
                    // NetPLBR subtracts NetPLSB, so an SB change moves both net strings.
                    OnPropertyChanged(nameof(NetPLBRString));
                    OnPropertyChanged(nameof(NetPLSBString));
                   }
            }
        }


        private decimal SellPnLFirst
        {
            get { return _sellPnLFirst; }
            set
            {
                if (value != _sellPnLFirst)
                {
                    if (CurrencyId != -1 && ApplicationManager.viewModelLocator.ClosedSummaryViewModel.ClosedSummaryTotals != null)
                    {
                        ApplicationManager.viewModelLocator.ClosedSummaryViewModel.ClosedSummaryTotals.SellPnLFirst += ApplicationManager.MathRound(value) - _sellPnLFirst;
                    }
                    _sellPnLFirst = ApplicationManager.MathRound(value );
                    OnPropertyChanged(nameof(SellPnLString));
                    OnPropertyChanged(nameof(PnLString));                    
                    OnPropertyChanged(nameof(NetPLBRString));
                }
            }
        }

        private decimal SellPnLSB
        {
            get { return _sellPnLSB; }
            set
            {
                if (value != _sellPnLSB)
                {
                    if (CurrencyId != -1 && ApplicationManager.viewModelLocator.ClosedSummaryViewModel.ClosedSummaryTotals != null)
                    {                        
                        ApplicationManager.viewModelLocator.ClosedSummaryViewModel.ClosedSummaryTotals.SellPnLSB += ApplicationManager.MathRound(value) - _sellPnLSB;
                    }
                    _sellPnLSB = ApplicationManager.MathRound(value);
                    OnPropertyChanged(nameof(NetPLBRString));
                    OnPropertyChanged(nameof(NetPLSBString));
                }
            }
        }

        public string SellPnLString
        {
            get { return ApplicationManager.FormatMoney(SellPnLFirst); }
        }

        public string BuyPnLString
        {
            get { return ApplicationManager.FormatMoney(BuyPnLFirst); }
        }

        public decimal PnLFirst
        {
            // Sums the fields directly; they are already rounded, and the sum is rounded again.
            get { return ApplicationManager.MathRound(_sellPnLFirst + _buyPnLFirst); }
        }

        public string PnLString
        {
            get { return ApplicationManager.FormatMoney(PnLFirst); }
        }


        public decimal NetPLBR
        {
            get
            {
                // First PnL minus SB PnL: a First PnL of 500 and an SB PnL of 120 give 380.
                return ApplicationManager.MathRound(PnLFirst - NetPLSB);

            }
        }

        public decimal NetPLSB
        {
            get
            {
                return ApplicationManager.MathRound(_sellPnLSB + _buyPnLSB);
            }
        }

        public string NetPLBRString
        {
            get
            {
                return ApplicationManager.FormatMoney(NetPLBR);
            }
        }

        public string NetPLSBString
        {
            get
            {
                return ApplicationManager.FormatMoney(NetPLSB);
            }
        }

        public decimal NetAmountBR
        {
            // With a First net of 600 and an SB net of 200 (buy 300, sell 100), the BR net is 400.
            get { return ApplicationManager.MathRound(NetAmountsFirst - NetAmountsSB, 2, true); }
        }

        public string NetAmountBRString
        {
            get { return ApplicationManager.FormatAmount(NetAmountBR); }
        }

        public string NetAmountSBString
        {
            get { return ApplicationManager.FormatAmount(NetAmountsSB); }
        }


        public bool PercentageFeatureEnabled
        {
            get
            {
                // Read fresh on every get. This class raises no change notification for it, so a
                // binding sees a new value only when it reads again.
                return ApplicationManager.PercentageFeatureEnabled();
            }
        }

        private decimal CalculatePosPnLFirst(NewPosition_Enum posType)
        {
            // With no script, PnL is 0 for either side.
            if (script == null)
            {
                return 0;
            }
            else
            {
                decimal amount = 0;

                // Any position type other than Buy or Sell leaves amount at 0.
                if (posType == NewPosition_Enum.Buy)
                {
                    // The First amount is priced with the side's open, close and reference close
                    // averages. CalculatePosPnLSB passes the same prices with the SB amount, so
                    // the two results differ only in amount.
                    amount = script.CalculatePnL(BuyAmountsFirst, BuyOpenAvgPrice, posType, false, BuyCloseAvgPrice, RefBuyCloseAvgPrice);
                }
                else if (posType == NewPosition_Enum.Sell)
                {
                    amount = script.CalculatePnL(SellAmountsFirst, SellOpenAvgPrice, posType, false, SellCloseAvgPrice, RefSellCloseAvgPrice);
                }
                return amount;
            }
        }

        private decimal CalculatePosPnLSB(NewPosition_Enum posType)
        {
            if (script == null)
            {
                return 0;
            }
            else
            {
                decimal amount = 0;

                if (posType == NewPosition_Enum.Buy)
                {
                    amount = script.CalculatePnL(BuyAmountsSB, BuyOpenAvgPrice, posType, false, BuyCloseAvgPrice, RefBuyCloseAvgPrice);
                }
                else if (posType == NewPosition_Enum.Sell)
                {
                    amount = script.CalculatePnL(SellAmountsSB, SellOpenAvgPrice, posType, false, SellCloseAvgPrice, RefSellCloseAvgPrice);
                }
                return amount;
            }
        }


        public bool IsExpanded
        {
            get { return _IsExpanded; }
            set
            {
                if (_IsExpanded != value)
                {
                    // SetProperty runs before the icon swap, so _IsExpanded already holds the new
                    // value when the branch reads it.
                    SetProperty(ref _IsExpanded, value, nameof(IsExpanded));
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

        /// <summary>
        /// Fixed row icon; nothing in this class changes it.
        /// </summary>
        private string _IconSource = "ClosedSummary.png";
        public string IconSource { get { return _IconSource; } set { if (_IconSource != value) { SetProperty(ref _IconSource, value, nameof(IconSource)); } } }
        private string _ExpandIconSource = "expand_more.png";
        public string ExpandIconSource { get { return _ExpandIconSource; } set { if (_ExpandIconSource != value) { SetProperty(ref _ExpandIconSource, value, nameof(ExpandIconSource)); } } }
        #endregion
        #region "Dispose Pattern"
        private bool _disposed;
        public void Dispose()
        {
            Dispose(true);
            // Once the row is disposed explicitly the finalizer is skipped, since the
            // unsubscription has already run.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Unsubscribes from the script, so no name change reaches this row afterwards.
        /// The _disposed flag makes repeated calls do nothing. The finalizer path skips all of this
        /// and only sets the flag.
        /// </summary>
        protected  void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                if (script != null)
                {
                    script.NameChanged -= Script_NameChanged;
                    // The Script is the shared entry of ApplicationManager.Scripts, so it is only
                    // let go here, not disposed.
                    script = null;
                }

            }
            _disposed = true;
        }

        ~ClosedSummaryItem()
        {
            Dispose(false);
        }

        #endregion
    }
}
