/*
 * Models a tradable instrument as read by Newtonsoft.Json: its trading schedule, trading limits,
 * contract size and two calculation flags, plus a live quote. The Bid and Ask setters raise
 * BidChanged and AskChanged only when the value actually changes, so quote updates can drive
 * listeners. CalculatePnL and CalculateValue turn amounts and prices into money, converting
 * through a reference instrument that ReferenceCurrencyCURRENTPrice looks up in
 * ApplicationManager.Scripts by ReferenceCurrencyId. The private helpers apply DirectCalculation
 * and RefDirectCalculation by using a price either as it is or as its reciprocal.
 */
using Backoffice_Mobile.BLL.Generices;
using Backoffice_Mobile.Classes;
using static Backoffice_Mobile.Classes.Enums;
using Newtonsoft.Json;
using System;
using System.ComponentModel;

namespace Backoffice_Mobile.BLL.Results
{
    public class Script : Message, System.IDisposable
    {
        private decimal _Bid;
        private decimal _Ask;
        private bool _disposed;

        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("copiedCurrencyId")]
        public long CopiedCurrencyId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("used")]
        public bool Used { get; set; }

        [JsonProperty("openDay")]
        public OurDayOfWeek OpenDay { get; set; }

        [JsonProperty("closeDay")]
        public OurDayOfWeek CloseDay { get; set; }

        [JsonProperty("openTime")]
        public System.DateTime OpenTime { get; set; }

        [JsonProperty("closeTime")]
        public System.DateTime CloseTime { get; set; }

        /// <summary>
        /// Three from/to pairs give daily closing windows, each stored as a full DateTime.
        /// </summary>
        [JsonProperty("dailyCloseTimeFrom1")]
        public System.DateTime DailyCloseTimeFrom1 { get; set; }

        [JsonProperty("dailyCloseTimeTo1")]
        public System.DateTime DailyCloseTimeTo1 { get; set; }

        [JsonProperty("dailyCloseTimeFrom2")]
        public System.DateTime DailyCloseTimeFrom2 { get; set; }

        [JsonProperty("dailyCloseTimeTo2")]
        public System.DateTime DailyCloseTimeTo2 { get; set; }

        [JsonProperty("dailyCloseTimeFrom3")]
        public System.DateTime DailyCloseTimeFrom3 { get; set; }

        [JsonProperty("dailyCloseTimeTo3")]
        public System.DateTime DailyCloseTimeTo3 { get; set; }

        [JsonProperty("tickDigits")]
        public long TickDigits { get; set; }

        [JsonProperty("closed")]
        public bool Closed { get; set; }

        [JsonProperty("referenceCurrencyId")]
        public long ReferenceCurrencyId { get; set; }

        [JsonProperty("decimalDigits")]
        public int DecimalDigits { get; set; }

        [JsonProperty("sellOnly")]
        public bool SellOnly { get; set; }

        [JsonProperty("buyOnly")]
        public bool BuyOnly { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("currencyTypeId")]
        public ScriptType_Enum CurrencyTypeId { get; set; }

        [JsonProperty("parentId")]
        public long ParentId { get; set; }

        [JsonProperty("amountUnitId")]
        public long AmountUnitId { get; set; }

        [JsonProperty("rowColor")]
        public string RowColor { get; set; }

        [JsonProperty("autoStopTrade")]
        public bool AutoStopTrade { get; set; }

        [JsonProperty("autoStopTradeSeconds")]
        public long AutoStopTradeSeconds { get; set; }

        [JsonProperty("requotable")]
        public bool Requotable { get; set; }

        [JsonProperty("moveIfClosed")]
        public bool MoveIfClosed { get; set; }

        [JsonProperty("spreadFromBid")]
        public bool SpreadFromBid { get; set; }

        [JsonProperty("feederName")]
        public string FeederName { get; set; }

        [JsonProperty("expiryDate")]
        public System.DateTime ExpiryDate { get; set; }

        [JsonProperty("contractSize")]
        public decimal ContractSize { get; set; }

        /// <summary>
        /// When this is false, IsDirectCalcPrice uses 1 / price instead of the price;
        /// RefDirectCalculation does the same for the reference price.
        /// </summary>
        [JsonProperty("directCalculation")]
        public bool DirectCalculation { get; set; }

        [JsonProperty("refDirectCalculation")]
        public bool RefDirectCalculation { get; set; }

        /// <summary>
        /// A JSON null leaves the current Bid in place and raises no event; because the setter also
        /// runs during deserialization, a non-zero bid fires BidChanged at that point too.
        /// </summary>
        [JsonProperty("bid", NullValueHandling = NullValueHandling.Ignore)]
        public decimal Bid
        {
            get => _Bid;
            set
            {
                // Equal values are skipped, so writing the same quote twice notifies only once; a
                // first write of 0 notifies nobody, since the field starts at 0.
                if (_Bid != value)
                {
                    _Bid = value;
                    OnBidChanged(System.EventArgs.Empty);
                }
            }
        }

        public event System.EventHandler BidChanged;

        protected virtual void OnBidChanged(System.EventArgs e)
        {
            // Copying the delegate first means a subscriber removed between the null check and the
            // call cannot cause a null invocation.
            System.EventHandler handler = BidChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        [JsonProperty("ask", NullValueHandling = NullValueHandling.Ignore)]
        public decimal Ask
        {
            get => _Ask;
            set
            {
                if (_Ask != value)
                {
                    _Ask = value;
                    OnAskChanged(System.EventArgs.Empty);
                }
            }
        }

        public event System.EventHandler AskChanged;

        protected virtual void OnAskChanged(System.EventArgs e)
        {
            System.EventHandler handler = AskChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        [JsonProperty("high", NullValueHandling = NullValueHandling.Ignore)]
        public decimal High { get; set; }

        [JsonProperty("low", NullValueHandling = NullValueHandling.Ignore)]
        public decimal Low { get; set; }

        [JsonProperty("lastPrice", NullValueHandling = NullValueHandling.Ignore)]
        public decimal LastPrice { get; set; }

        [JsonProperty("time", NullValueHandling = NullValueHandling.Ignore)]
        public System.DateTime Time { get; set; }

        public decimal CalculatePnL(decimal PosAmount, decimal OpenPrice, NewPosition_Enum PosType, bool WithSpread, decimal ClosePrice = -1, decimal ReferencePrice = -1)
        {
            decimal vPnL;
            decimal vClosePrice;
            // A value of -1 marks a missing close price, so a Buy is valued at the live Bid and a
            // Sell at the live Ask; a real price of -1 cannot be passed.
            if (ClosePrice == -1)
            {
                if (PosType == NewPosition_Enum.Buy)
                {
                    if (WithSpread)
                        vClosePrice = this.Bid;
                    else
                        vClosePrice = this.Bid;
                }
                else if (WithSpread)
                    vClosePrice = this.Ask;
                else
                    vClosePrice = this.Ask;
            }
            else
                vClosePrice = ClosePrice;

            decimal vReferencePrice;
            if (ReferencePrice == -1)
                vReferencePrice = this.ReferenceCurrencyCURRENTPrice(PosType, WithSpread);
            else
                vReferencePrice = ReferencePrice;
            // Example: a Buy with PosAmount 2, ContractSize 100, both flags true, OpenPrice 1.10,
            // Bid 1.15 and ReferenceCurrencyId 1 gives 2 * 100 * (1.15 - 1.10) * 1 = 10. With
            // DirectCalculation false, the prices become reciprocals first. A zero reference price
            // makes the result 0.
            vPnL = PosAmount * this.ContractSize * (this.IsDirectCalcPrice(vClosePrice) - this.IsDirectCalcPrice(OpenPrice)) * this.IsRefDirectCalculationPrice(vReferencePrice);
            // A Sell reverses the sign: an open price of 1.20 against an Ask of 1.15 gives -10
            // before this line and 10 after it.
            if (PosType == NewPosition_Enum.Sell)
                vPnL *= -1;
            return vPnL;
        }

        public decimal CalculateValue(decimal PosAmount, decimal OpenPrice, NewPosition_Enum PosType)
        {
            // Uses the open price as it is, without IsDirectCalcPrice, and converts through the
            // reference quote as for WithSpread true. Example: PosAmount 2, ContractSize 100,
            // OpenPrice 1.10 and ReferenceCurrencyId 1 give 220; a Sell gives -220.
            decimal vValue = PosAmount * ContractSize * OpenPrice * this.IsRefDirectCalculationPrice(this.ReferenceCurrencyCURRENTPrice(PosType, true));
            if (PosType == NewPosition_Enum.Sell)
                vValue *= -1;
            return vValue;
        }

        public decimal ReferenceCurrencyCURRENTPrice(NewPosition_Enum PosType, bool WithSpread)
        {
            // Id 1 is returned as a rate of 1 without any lookup.
            if (this.ReferenceCurrencyId == 1)
                return 1;
            // Checks both that the shared dictionary exists and that it holds the id, so a missing
            // reference gives 0 instead of an exception; that 0 then zeroes any PnL or value.
            if (ApplicationManager.Scripts != null && ApplicationManager.Scripts.ContainsKey(this.ReferenceCurrencyId))
            {
                // A Buy converts at the reference's Bid, and every other position type at its Ask.
                if (PosType == NewPosition_Enum.Buy)
                    return ApplicationManager.Scripts[this.ReferenceCurrencyId].Bid;
                return ApplicationManager.Scripts[this.ReferenceCurrencyId].Ask;
            }

            return 0;
        }

        private decimal IsDirectCalcPrice(decimal vPrice)
        {
            // Zero returns 0 before the reciprocal is taken, since decimal division by zero would
            // throw DivideByZeroException. Example: a non-direct price of 1.25 becomes 0.8.
            if (vPrice == 0)
                return 0;
            if (this.DirectCalculation)
                return vPrice;
            return 1 / vPrice;
        }

        private decimal IsRefDirectCalculationPrice(decimal vPrice)
        {
            // Same zero guard as IsDirectCalcPrice, here driven by RefDirectCalculation; for
            // example, a non-direct reference price of 4 becomes 0.25.
            if (vPrice == 0)
                return 0;
            if (this.RefDirectCalculation)
                return vPrice;
            return 1 / vPrice;
        }

        public string CustomName
        {
            get
            {
                // Plain scripts show their name as it is; any other CurrencyTypeId gets " (Group)"
                // appended.
                if (CurrencyTypeId == ScriptType_Enum.Script)
                    return Name;
                return Name + " (Group)";
            }
        }

        public event System.EventHandler NameChanged;

        protected virtual void OnNameChanged(System.EventArgs e)
        {
            System.EventHandler handler = NameChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Raises NameChanged for callers in this assembly, catching any exception thrown by a
        /// handler and passing it to ApplicationManager.HandleException so that it does not reach
        /// the caller.
        /// </summary>
        internal void RaiseNameChanged()
        {
            try
            {
                OnNameChanged(null);
            }
            catch (System.Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool disposing)
        {
            if (_disposed) return;
            _disposed = true;
        }

        ~Script()
        {
            Dispose(false);
        }
    }
}
