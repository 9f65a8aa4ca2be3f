/*
 * A summary row for one instrument's open positions. It holds the buy and sell amounts, average
 * prices, deal count and profit/loss, each kept as a "First" figure and an "SB" figure, and raises
 * change notifications for the formatted strings that depend on them. Whenever CurrencyId is not
 * -1, each amount, deal or PnL setter adds the difference between the new and old stored value to
 * the shared OpenedSummaryTotals, so the totals track the sum of all rows. Setting CurrencyId
 * binds the row to a Script from ApplicationManager.Scripts and subscribes to its price and name
 * events: ask ticks recompute sell-side PnL and bid ticks recompute buy-side PnL. CurrencyId
 * should be set before the amounts, because PnL is computed only once a script is present. Dispose
 * detaches the event handlers.
 */
#region

using System;
using Backoffice_Mobile.BLL.Results;
using Backoffice_Mobile.Classes;
using static Backoffice_Mobile.Classes.Enums;
using Backoffice_Mobile.ViewsModels;

#endregion

namespace Backoffice_Mobile.Items
{
    /// <summary>
    /// The row subscribes to events on a shared Script, and that Script keeps a reference to the
    /// row through the handlers, so callers should Dispose the row when it leaves the list.
    /// </summary>
    public class OpenedSummaryItem : BaseItem, IDisposable
    {
        /// <summary>
        /// Set only by the CurrencyId setter and cleared by Dispose. While it is null, prices read
        /// as 0, price strings as "", and both PnL calculators return 0.
        /// </summary>
        private Script script;
        private long _currencyId;
        private string _currencyName;
        private decimal _buyAvgPrice;
        private decimal _sellAvgPrice;
        private long _deals;
        private decimal _sellAmountsSB;
        private decimal _buyAmountsSB;
        private decimal _sellAmountsFirst;
        private decimal _buyAmountsFirst;
        private decimal _buyPnLFirst;
        private decimal _sellPnLFirst;
        private decimal _buyPnLSB;
        private decimal _sellPnLSB;
        private string _IconSource = "OpenedSummary.png";
        private string _ExpandIconSource = "expand_more.png";

        /// <summary>
        /// Backs IsExpanded, which also switches ExpandIconSource between the two arrow images.
        /// </summary>
        private bool _IsExpanded;

        public decimal SellAmountsFirst
        {
            get => _sellAmountsFirst;
            set
            {
                // The equality check means that assigning the current value neither touches the
                // totals nor raises notifications.
                if (value != _sellAmountsFirst)
                {
                    // The delta is taken from the rounded new value and the old stored value, so
                    // the totals move by exactly the change in what this row stores. For example,
                    // going from 1000 to 1500 adds 500 to the totals' SellAmountsFirst.
                    if (CurrencyId != -1 && ApplicationManager.viewModelLocator.OpenedSummaryViewModel.OpenedSummaryTotals !=
                        null)
                        ApplicationManager.viewModelLocator.OpenedSummaryViewModel.OpenedSummaryTotals.SellAmountsFirst +=
                            ApplicationManager.MathRound(value, 2) - _sellAmountsFirst;
                    // Assigned only after the totals update, because that update needs the old
                    // field value to compute the delta.
                    _sellAmountsFirst = ApplicationManager.MathRound(value, 2);
                    OnPropertyChanged("SellAmountsString");
                    OnPropertyChanged("NetAmountsString");
                    OnPropertyChanged("NetAmountBRString");
                    OnPropertyChanged("NetValueBRString");
                    // Assigning SellPnLFirst goes through its own setter, which pushes its PnL
                    // delta to the totals separately from the amount delta above.
                    if (CurrencyId != -1) SellPnLFirst = CalculatePosPnLFirst(NewPosition_Enum.Sell);
                }
            }
        }

        public decimal BuyAmountsFirst
        {
            get => _buyAmountsFirst;
            set
            {
                if (value != _buyAmountsFirst)
                {
                    // Same delta bookkeeping as SellAmountsFirst, applied to the buy side of the
                    // totals.
                    if (CurrencyId != -1 && ApplicationManager.viewModelLocator.OpenedSummaryViewModel.OpenedSummaryTotals !=
                        null)
                        ApplicationManager.viewModelLocator.OpenedSummaryViewModel.OpenedSummaryTotals.BuyAmountsFirst +=
                            ApplicationManager.MathRound(value, 2) - _buyAmountsFirst;
                    _buyAmountsFirst = ApplicationManager.MathRound(value, 2);
                    OnPropertyChanged("BuyAmountsString");
                    OnPropertyChanged("NetAmountsString");
                    OnPropertyChanged("NetAmountBRString");
                    OnPropertyChanged("NetValueBRString");
                    // Buy-side PnL uses BuyAmountsFirst together with BuyAvgPrice.
                    if (CurrencyId != -1) BuyPnLFirst = CalculatePosPnLFirst(NewPosition_Enum.Buy);
                }
            }
        }

        public decimal SellAmountsSB
        {
            get => _sellAmountsSB;
            set
            {
                // The SB amounts feed only NetAmountSB and NetAmountBR, so only those strings are
                // notified here.
                if (value != _sellAmountsSB)
                {
                    if (CurrencyId != -1 && ApplicationManager.viewModelLocator.OpenedSummaryViewModel.OpenedSummaryTotals !=
                        null)
                        ApplicationManager.viewModelLocator.OpenedSummaryViewModel.OpenedSummaryTotals.SellAmountsSB +=
                            ApplicationManager.MathRound(value, 2) - _sellAmountsSB;
                    _sellAmountsSB = ApplicationManager.MathRound(value, 2);
                    OnPropertyChanged("NetAmountBRString");
                    OnPropertyChanged("NetAmountSBString");
                    // The SB PnL reuses the sell average price, applied to the SB amount instead
                    // of the First amount.
                    if (CurrencyId != -1) SellPnLSB = CalculatePosPnLSB(NewPosition_Enum.Sell);
                }
            }
        }

        public decimal BuyAmountsSB
        {
            get => _buyAmountsSB;
            set
            {
                if (value != _buyAmountsSB)
                {
                    if (CurrencyId != -1 && ApplicationManager.viewModelLocator.OpenedSummaryViewModel.OpenedSummaryTotals !=
                        null)
                        ApplicationManager.viewModelLocator.OpenedSummaryViewModel.OpenedSummaryTotals.BuyAmountsSB +=
                            ApplicationManager.MathRound(value, 2) - _buyAmountsSB;
                    _buyAmountsSB = ApplicationManager.MathRound(value, 2);
                    OnPropertyChanged("NetAmountBRString");
                    OnPropertyChanged("NetAmountSBString");
                    // Recomputed the same way as the sell side, using BuyAvgPrice and
                    // BuyAmountsSB.
                    if (CurrencyId != -1) BuyPnLSB = CalculatePosPnLSB(NewPosition_Enum.Buy);
                }
            }
        }

        public string SellAmountsString => ApplicationManager.FormatAmount(SellAmountsFirst);
        public string BuyAmountsString => ApplicationManager.FormatAmount(BuyAmountsFirst);

        public long Deals
        {
            get => _deals;
            set
            {
                if (value != _deals)
                {
                    // The deal count is not rounded, so the totals change by the plain difference,
                    // for example from 3 to 5 adds 2.
                    if (CurrencyId != -1 && ApplicationManager.viewModelLocator.OpenedSummaryViewModel.OpenedSummaryTotals !=
                        null)
                        ApplicationManager.viewModelLocator.OpenedSummaryViewModel.OpenedSummaryTotals.Deals += value - _deals;
                    _deals = value;
                    OnPropertyChanged("DealsString");
                }
            }
        }

        /// <summary>
        /// The "N0" format prints the count with thousands grouping of the current culture and no
        /// decimals.
        /// </summary>
        public string DealsString => _deals.ToString("N0");


        public string NetAmountsString => ApplicationManager.FormatAmount(NetAmountsFirst);

        /// <summary>
        /// Positive when more was bought than sold. For example, buy 1500 and sell 400 give 1100.
        /// </summary>
        public decimal NetAmountsFirst => BuyAmountsFirst - SellAmountsFirst;

        /// <summary>
        /// Stays empty until CurrencyId has resolved a script, because the number of digits comes
        /// from the script.
        /// </summary>
        public string SellAvgPriceString => script == null
            ? ""
            : ApplicationManager.FormatPrice(_sellAvgPrice, script.DecimalDigits);

        public string BuyAvgPriceString => script == null
            ? ""
            : ApplicationManager.FormatPrice(_buyAvgPrice, script.DecimalDigits);

        public decimal SellAvgPrice
        {
            get => _sellAvgPrice;
            set
            {
                if (value != _sellAvgPrice)
                {
                    // Average prices keep four more decimals than the instrument's quoted digits.
                    // Without a script the value is stored unrounded.
                    if (script != null)
                        _sellAvgPrice = ApplicationManager.MathRound(value, script.DecimalDigits + 4, false);
                    else
                        _sellAvgPrice = value;
                    OnPropertyChanged("SellAvgPriceString");
                    // The average price changes both the First and the SB PnL of its side, so both
                    // are recomputed. Unlike the amount setters, this does not check CurrencyId.
                    SellPnLFirst = CalculatePosPnLFirst(NewPosition_Enum.Sell);
                    SellPnLSB = CalculatePosPnLSB(NewPosition_Enum.Sell);
                }
            }
        }

        public decimal BuyAvgPrice
        {
            get => _buyAvgPrice;
            set
            {
                if (value != _buyAvgPrice)
                {
                    // Rounded the same way as SellAvgPrice, to the script's digits plus four.
                    if (script != null)
                        _buyAvgPrice = ApplicationManager.MathRound(value, script.DecimalDigits + 4, false);
                    else
                        _buyAvgPrice = value;
                    OnPropertyChanged("BuyAvgPriceString");
                    // The average price feeds both the First and the SB buy PnL, so both are
                    // recomputed here.
                    BuyPnLFirst = CalculatePosPnLFirst(NewPosition_Enum.Buy);
                    BuyPnLSB = CalculatePosPnLSB(NewPosition_Enum.Buy);
                }
            }
        }

        public long CurrencyId
        {
            get => _currencyId;
            set
            {
                // Changing the id does not recompute PnL. Stored PnL values change only on the
                // next amount, average-price or price-tick update.
                if (value != _currencyId)
                {
                    _currencyId = value;
                    // If the id is not found, the script field is left as it was and no handlers
                    // are attached.
                    if (ApplicationManager.Scripts != null && ApplicationManager.Scripts.ContainsKey(_currencyId))
                    {
                        script = ApplicationManager.Scripts[_currencyId];
                        CurrencyName = script.Name;
                        // Each handler is removed again in Dispose(true).
                        script.BidChanged += Script_BidChanged;
                        script.AskChanged += Script_AskChanged;
                        script.NameChanged += Script_NameChanged;
                    }
                }
            }
        }

        private void Script_NameChanged(object sender, EventArgs e)
        {
            // Keeps the displayed name in step with a rename of the instrument.
            if (script != null) CurrencyName = script.Name;
        }

        /// <summary>
        /// Reads 0 without a script, so any value derived from it falls back to zero.
        /// </summary>
        private decimal AskPrice => script == null ? 0 : script.Ask;

        private decimal BidPrice => script == null ? 0 : script.Bid;

        public string AskPriceString => script == null
            ? ""
            : ApplicationManager.FormatPrice(AskPrice, script.DecimalDigits);

        public string BidPriceString => script == null
            ? ""
            : ApplicationManager.FormatPrice(BidPrice, script.DecimalDigits);

        public string CurrencyName
        {
            get => _currencyName;
            set
            {
                // Notifies only on a real change, so repeated rename events with the same name
                // cause no redraw.
                if (value != _currencyName)
                {
                    _currencyName = value;
                    OnPropertyChanged("CurrencyName");
                }
            }
        }

        public decimal BuyPnLFirst
        {
            get => _buyPnLFirst;
            set
            {
                if (value != _buyPnLFirst)
                {
                    // PnL deltas reach the totals under the same -1 rule as the amounts, using the
                    // rounded value, so the totals' PnL equals the sum of the stored row values.
                    if (CurrencyId != -1 && ApplicationManager.viewModelLocator.OpenedSummaryViewModel.OpenedSummaryTotals !=
                        null)
                        ApplicationManager.viewModelLocator.OpenedSummaryViewModel.OpenedSummaryTotals.BuyPnLFirst +=
                            ApplicationManager.MathRound(value, 2, false) - _buyPnLFirst;
                    _buyPnLFirst = ApplicationManager.MathRound(value, 2, false);
                    OnPropertyChanged("BuyPnLString");
                    OnPropertyChanged("PnLString");
                    // NetPLBR is derived from PnLFirst, so it must be refreshed whenever either
                    // First PnL changes.
                    OnPropertyChanged("NetPLBRString");
                }
            }
        }

        public decimal SellPnLFirst
        {
            get => _sellPnLFirst;
            set
            {
                if (value != _sellPnLFirst)
                {
                    // Same delta update as BuyPnLFirst, applied to the sell side of the totals.
                    if (CurrencyId != -1 && ApplicationManager.viewModelLocator.OpenedSummaryViewModel.OpenedSummaryTotals !=
                        null)
                        ApplicationManager.viewModelLocator.OpenedSummaryViewModel.OpenedSummaryTotals.SellPnLFirst +=
                            ApplicationManager.MathRound(value, 2, false) - _sellPnLFirst;
                    _sellPnLFirst = ApplicationManager.MathRound(value, 2, false);
                    OnPropertyChanged("SellPnLString");
                    OnPropertyChanged("PnLString");
                    OnPropertyChanged("NetPLBRString");
                }
            }
        }

        public decimal BuyPnLSB
        {
            get => _buyPnLSB;
            set
            {
                if (value != _buyPnLSB)
                {
                    // The SB PnL values appear only in NetPLSB and NetPLBR, so only those strings
                    // are notified.
                    if (CurrencyId != -1 && ApplicationManager.viewModelLocator.OpenedSummaryViewModel.OpenedSummaryTotals !=
                        null)
                        ApplicationManager.viewModelLocator.OpenedSummaryViewModel.OpenedSummaryTotals.BuyPnLSB +=
                            ApplicationManager.MathRound(value, 2, false) - _buyPnLSB;
                    _buyPnLSB = ApplicationManager.MathRound(value, 2, false);
                    OnPropertyChanged("NetPLBRString");
                    OnPropertyChanged("NetPLSBString");
                }
            }
        }

        public decimal SellPnLSB
        {
            get => _sellPnLSB;
            set
            {
                if (value != _sellPnLSB)
                {
                    if (CurrencyId != -1 && ApplicationManager.viewModelLocator.OpenedSummaryViewModel.OpenedSummaryTotals !=
                        null)
                        ApplicationManager.viewModelLocator.OpenedSummaryViewModel.OpenedSummaryTotals.SellPnLSB +=
                            ApplicationManager.MathRound(value, 2, false) - _sellPnLSB;
                    _sellPnLSB = ApplicationManager.MathRound(value, 2, false);
                    OnPropertyChanged("NetPLBRString");
                    OnPropertyChanged("NetPLSBString");
                }
            }
        }

        public string SellPnLString => ApplicationManager.FormatMoney(SellPnLFirst);
        public string BuyPnLString => ApplicationManager.FormatMoney(BuyPnLFirst);

        /// <summary>
        /// Read from the fields directly. Both fields are already rounded by their setters.
        /// </summary>
        public decimal PnLFirst => _sellPnLFirst + _buyPnLFirst;
        public string PnLString => ApplicationManager.FormatMoney(PnLFirst);

        /// <summary>
        /// For example, PnLFirst 120 and SB PnL of 30 plus -10, which is 20, give NetPLBR 100.
        /// </summary>
        public decimal NetPLBR => PnLFirst - NetPLSB;

        public decimal NetPLSB => _sellPnLSB + _buyPnLSB;
        public string NetPLBRString => ApplicationManager.FormatMoney(NetPLBR);
        public string NetPLSBString => ApplicationManager.FormatMoney(NetPLSB);

        /// <summary>
        /// For example, a First net of 1100 and an SB net of 300 give 800.
        /// </summary>
        public decimal NetAmountBR => NetAmountsFirst - NetAmountSB;

        public string NetAmountBRString => ApplicationManager.FormatAmount(NetAmountBR);

        public decimal NetAmountSB => BuyAmountsSB - SellAmountsSB;
        public string NetAmountSBString => ApplicationManager.FormatAmount(NetAmountSB);

        public bool PercentageFeatureEnabled => ApplicationManager.PercentageFeatureEnabled();

        /// <summary>
        /// Any position type other than Buy or Sell yields 0. The calculation itself is delegated
        /// to the script using the side's First amount and average price.
        /// </summary>
        private decimal CalculatePosPnLFirst(NewPosition_Enum posType)
        {
            if (script == null) return 0;
            var res = default(decimal);

            if (posType == NewPosition_Enum.Buy)
                res = script.CalculatePnL(BuyAmountsFirst, BuyAvgPrice, posType, false);
            else if (posType == NewPosition_Enum.Sell)
                res = script.CalculatePnL(SellAmountsFirst, SellAvgPrice, posType, false);

            return res;
        }

        /// <summary>
        /// Uses the same average prices as the First calculation, but with the SB amounts.
        /// </summary>
        private decimal CalculatePosPnLSB(NewPosition_Enum posType)
        {
            if (script == null) return 0;
            var res = default(decimal);

            if (posType == NewPosition_Enum.Buy)
                res = script.CalculatePnL(BuyAmountsSB, BuyAvgPrice, posType, false);
            else if (posType == NewPosition_Enum.Sell)
                res = script.CalculatePnL(SellAmountsSB, SellAvgPrice, posType, false);

            return res;
        }

        /// <summary>
        /// Only sell-side PnL depends on the ask, so a tick recomputes just those two values. The
        /// catch keeps a failure from escaping into the code that raised the price event and sends
        /// it to ApplicationManager.HandleException instead.
        /// </summary>
        private void Script_AskChanged(object sender, EventArgs e)
        {
            try
            {
                SellPnLFirst = CalculatePosPnLFirst(NewPosition_Enum.Sell);
                SellPnLSB = CalculatePosPnLSB(NewPosition_Enum.Sell);
                OnPropertyChanged("AskPriceString");
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }
        }

        /// <summary>
        /// A bid tick recomputes buy-side PnL and also refreshes NetValueBRString, because
        /// NetValueBR is priced at the bid.
        /// </summary>
        private void Script_BidChanged(object sender, EventArgs e)
        {
            try
            {
                BuyPnLFirst = CalculatePosPnLFirst(NewPosition_Enum.Buy);
                BuyPnLSB = CalculatePosPnLSB(NewPosition_Enum.Buy);
                OnPropertyChanged("BidPriceString");
                OnPropertyChanged("NetValueBRString");
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }
        }

        /// <summary>
        /// Values the net BR amount at the current bid as a Buy position. It returns 0 when there
        /// is no script.
        /// </summary>
        public decimal NetValueBR => script == null
            ? 0
            : script.CalculateValue(NetAmountBR, BidPrice, NewPosition_Enum.Buy);

        public string NetValueBRString => ApplicationManager.FormatMoney(NetValueBR);

        public bool IsExpanded
        {
            get => _IsExpanded;
            set
            {
                // The outer check means the icon is swapped only when the state actually changes.
                if (_IsExpanded != value)
                {
                    SetProperty(ref _IsExpanded, value, nameof(IsExpanded));
                    // expand_less is shown while expanded and expand_more while collapsed,
                    // matching the initial collapsed state.
                    if (_IsExpanded)
                        ExpandIconSource = "expand_less.png";
                    else
                        ExpandIconSource = "expand_more.png";
                }
            }
        }

        public string IconSource
        {
            get => _IconSource;
            set
            {
                // The check guards SetProperty, so it runs, and notifies, only for a new icon
                // name.
                if (_IconSource != value) SetProperty(ref _IconSource, value, nameof(IconSource));
            }
        }

        public string ExpandIconSource
        {
            get => _ExpandIconSource;
            set
            {
                if (_ExpandIconSource != value) SetProperty(ref _ExpandIconSource, value, nameof(ExpandIconSource));
            }
        }

        private bool _disposed;

        /// <summary>
        /// Suppressing finalization is valid here because Dispose(true) has already done all of the
        /// cleanup this class performs.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Event handlers are removed only when disposing is true. On the finalizer path the call
        /// only marks the row as disposed.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            // Makes repeated Dispose calls harmless.
            if (_disposed) return;

            if (disposing)
            {
                if (script != null)
                {
                    script.BidChanged -= Script_BidChanged;
                    script.AskChanged -= Script_AskChanged;
                    script.NameChanged -= Script_NameChanged;
                    // The instrument is the shared entry of ApplicationManager.Scripts, so the row
                    // only clears the field, and later calls skip this block.
                    script = null;
                }
            }

            _disposed = true;
        }

        /// <summary>
        /// Runs only if Dispose was never called, and then merely marks the row as disposed without
        /// touching the script's events.
        /// </summary>
        ~OpenedSummaryItem()
        {
            Dispose(false);
        }
    }
}
