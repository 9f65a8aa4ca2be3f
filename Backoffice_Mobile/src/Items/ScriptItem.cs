/*
 * Wraps a Script as a live quote row. Bid, Ask, Low and High setters format the price with
 * DecimalDigits and write the value back to the Script. Bid and Ask also recompute the spread and
 * tint the price up or down against the previous quote. Because formatting happens at set time,
 * DecimalDigits has to be set before the prices. Assigning Script subscribes to its NameChanged so
 * Name follows it. Dispose(true) removes that handler and disposes the Script.
 */
using Backoffice_Mobile.BLL.Results;
using Backoffice_Mobile.Classes;
using Backoffice_Mobile.ViewsModels;
using System;
using Xamarin.Forms;

namespace Backoffice_Mobile.Items
{
    public class ScriptItem : BaseItem, IDisposable
    {
        private Script _Script;
        public Script Script
        {
            get { return _Script; }
            set
            {
                // Only a new, non-null Script is subscribed to. The handler copies its name into
                // Name whenever the name changes.
                if (_Script != value)
                {
                    _Script = value;
                    if (_Script != null)
                    {
                        _Script.NameChanged += Script_NameChanged;
                    }
                }
            }
        }

        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Script_NameChanged(object sender, EventArgs e)
        {
            // Exceptions go to ApplicationManager.HandleException, so a failing update is not
            // thrown back into the code raising NameChanged.
            try
            {
                if (Script != null)
                    Name = Script.Name;
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex);
            }
        }


        public int DecimalDigits { get; set; }
        
        public long Id { get; set; }
        
        private string _Name;
        public string Name
        {
            get { return _Name; }
            set { if (_Name != value) SetProperty(ref _Name, value); }
        }

        private decimal _Bid;
        private string tempBidColor;
        public decimal Bid
        {
            get { return _Bid; }
            set
            {
                if (_Bid != value)
                {
                    // A colour is picked only when an earlier bid exists (above 0), so the first
                    // quote keeps the constructor's colour. An equal value never gets here; a
                    // lower one counts as down.
                    if (_Bid > 0)
                    {
                        if (value > _Bid)
                            tempBidColor = AppColors.UpColor;
                        else
                            tempBidColor = AppColors.DownColor;
                        BidColor = tempBidColor;
                    }
                    _Bid = value;
                    FormatedBid = ApplicationManager.FormatPrice(_Bid, DecimalDigits);
                    // The spread uses the current Ask, which may still be 0. For example, Bid
                    // 1.2345 with Ask 0 and 4 digits gives -12345 until Ask arrives.
                    Spread = CalcSpread();
                    if (Script != null)
                        Script.Bid = _Bid;
                }
            }
        }

        /// <returns></returns>
        private long CalcSpread()
        {
            // Spread is expressed in points. Example: Ask 1.23460 and Bid 1.23450 with 5 digits
            // gives 10. The difference is taken in decimal so that whole points are not lost when
            // truncating.
            return (long)((Ask - Bid) * (decimal)Math.Pow(10, DecimalDigits));
        }

        private decimal _Ask;
        private string tempAskColor;
        public decimal Ask
        {
            get { return _Ask; }
            set
            {
                if (_Ask != value)
                {
                    // Same rule as Bid: the first ask keeps the default colour, a rise gets
                    // UpColor, and a fall gets DownColor.
                    if (_Ask > 0)
                    {
                        if (value > _Ask)
                        {
                            tempAskColor = AppColors.UpColor;
                        }
                        else
                        {
                            tempAskColor = AppColors.DownColor;
                        }
                        AskColor = tempAskColor;
                    }
                    _Ask = value;
                    FormatedAsk = ApplicationManager.FormatPrice(_Ask, DecimalDigits);
                    Spread = CalcSpread();
                    if (Script != null)
                        Script.Ask = _Ask;
                }
            }
        }

        private decimal _Low;
        public decimal Low
        {
            get { return _Low; }
            set
            {
                if (_Low != value)
                {
                    // Low and High only format and write back; they do not affect colour or
                    // spread.
                    _Low = value;
                    FormatedLow = ApplicationManager.FormatPrice(_Low, DecimalDigits);
                    if (Script != null)
                        Script.Low = _Low;
                }
            }
        }

        private decimal _High;
        public decimal High
        {
            get { return _High; }
            set
            {
                if (_High != value)
                {
                    _High = value;
                    FormatedHigh = ApplicationManager.FormatPrice(_High, DecimalDigits);
                    if (Script != null)
                        Script.High = _High;
                }
            }
        }

        private string _Time;
        public string Time
        {
            get { return _Time; }
            set { if (_Time != value) SetProperty(ref _Time, value); }
        }

        private long _Spread;
        public long Spread
        {
            get { return _Spread; }
            set { if (_Spread != value) SetProperty(ref _Spread, value); }
        }

        private string _BidColor;
        public string BidColor
        {
            get { return _BidColor; }
            set { if (_BidColor != value) SetProperty(ref _BidColor, value); }
        }

        private string _AskColor;
        public string AskColor
        {
            get { return _AskColor; }
            set { if (_AskColor != value) SetProperty(ref _AskColor, value); }
        }

        private string _FormatedBid;
        public string FormatedBid
        {
            get { return _FormatedBid; }
            set { if (_FormatedBid != value) SetProperty(ref _FormatedBid, value); }
        }

        private string _FormatedAsk;
        public string FormatedAsk
        {
            get { return _FormatedAsk; }
            set { if (_FormatedAsk != value) SetProperty(ref _FormatedAsk, value); }
        }

        private string _FormatedLow;
        public string FormatedLow
        {
            get { return _FormatedLow; }
            set { if (_FormatedLow != value) SetProperty(ref _FormatedLow, value); }
        }

        private string _FormatedHigh;
        public string FormatedHigh
        {
            get { return _FormatedHigh; }
            set { if (_FormatedHigh != value) SetProperty(ref _FormatedHigh, value); }
        }


        /// <summary>
        /// Only code in this assembly can set visibility; other callers can only read it.
        /// </summary>
        public bool IsVisible { get; internal set; }


        public ScriptItem()
        {
            // The TextPrimaryColor resource must exist and be a Color, because the unboxing cast
            // fails on a missing key. Rebuilding the colour with FromRgb makes it fully opaque
            // before converting it to hex.
            Application.Current.Resources.TryGetValue("TextPrimaryColor", out object tempColor);
            Color c = (Color)tempColor;
            _BidColor = Color.FromRgb(c.R, c.G, c.B).ToHex();
            // The fields are assigned directly instead of through the setters, so no change is
            // raised while the item is being built.
            _AskColor = _BidColor;
        }


        #region IDisposable Support
        private bool _disposed = false;
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <param name="disposing"></param>
        protected void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            // The Script is touched only on an explicit Dispose; from the finalizer, other managed
            // objects may already be finalized. Assigning null through the setter subscribes
            // nothing.
            if (disposing && Script != null)
            {
                Script.NameChanged -= Script_NameChanged;
                Script.Dispose();
                Script = null;
            }

            _disposed = true;
        }
        ~ScriptItem()
        {
            Dispose(false);
        }
        #endregion
    }
}
