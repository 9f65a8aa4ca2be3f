/*
 * Turns one script, chosen by id, into display strings for a read-only details page. Shell
 * navigation fills MWScriptId from the "MWScriptId" query parameter, and its setter looks the
 * script up through ApplicationManager.GetScriptById and assigns SelectedScript. The
 * SelectedScript setter calls LoadScriptInfo, which copies each script field into a string
 * property and sets the page Title to the script's CustomName. Times, dates, booleans and decimal
 * digits are formatted through ApplicationManager helpers. Each id or script assignment refreshes
 * the whole page, and the string properties are written only by LoadScriptInfo.
 */
using Backoffice_Mobile.BLL.Results;
using Backoffice_Mobile.Classes;
using static Backoffice_Mobile.Classes.Enums;
using System;
using Xamarin.Forms;

namespace Backoffice_Mobile.ViewsModels
{
    /// <summary>
    /// Lets Xamarin.Forms Shell set MWScriptId from the navigation query string; the key used when
    /// navigating must be exactly "MWScriptId".
    /// </summary>
    [QueryProperty(nameof(MWScriptId), "MWScriptId")]
    public class ScriptDetailsPageViewModel : BasePageViewModel
    {
        /// <summary>
        /// Source of every string field below; assigning it reloads them all.
        /// </summary>
        private Script _SelectedScript;
        /// <summary>
        /// Placeholder shown until a script loads. LoadScriptInfo then sets this field to the
        /// reference script's CustomName, or to null when no script has that id, so the placeholder
        /// never comes back after the first load.
        /// </summary>
        private string _ReferenceCurrency = "No Privilege Node";
        /// <summary>
        /// Follows the same placeholder rule as _ReferenceCurrency, but for the parent script found
        /// by ParentId.
        /// </summary>
        private string _Parent = "No Privilege Node";
        /// <summary>
        /// Last id received from navigation; it is kept even when no script matches it.
        /// </summary>
        private long _MWScriptId;
        /// <summary>
        /// From here on each field holds text ready for binding, and LoadScriptInfo is the only
        /// method in this class that fills them.
        /// </summary>
        private string _Used;
        private string _OpenDay;
        private string _CloseDay;
        private string _OpenTime;
        private string _CloseTime;
        private string _DailyCloseTimeFrom1;
        private string _DailyCloseTimeTo1;
        private string _DailyCloseTimeFrom2;
        private string _DailyCloseTimeTo2;
        private string _DailyCloseTimeFrom3;
        private string _DailyCloseTimeTo3;
        private string _TickDigits;
        private string _Closed;
        private string _DecimalDigits;
        private string _SellOnly;
        private string _BuyOnly;
        private string _Description;
        private string _AutoStopTrade;
        private string _AutoStopTradeSeconds;
        private string _Requotable;
        private string _MoveIfClosed;
        private string _SpreadFromBid;
        private string _FeederName;
        private string _ExpiryDate;
        private string _ContractSize;
        private string _DirectCalculation;
        private string _RefDirectCalculation;

        public Script SelectedScript
        {
            get
            {
                return _SelectedScript;
            }

            set
            {
                // There is no equality guard here, so assigning the same script again still reruns
                // LoadScriptInfo and rebuilds every field.
                SetProperty(ref _SelectedScript, value);
                LoadScriptInfo();
            }
        }
         
        public long MWScriptId
        {
            get
            {
                return _MWScriptId;
            }

            set
            {
                // The id is stored before the lookup. If GetScriptById returns null,
                // SelectedScript is not touched and the page keeps showing the previous script's
                // fields.
                SetProperty(ref _MWScriptId, value);
                Script script = ApplicationManager.GetScriptById(value);
                if (script != null)
                {
                    SelectedScript = script;
                }
            }
        }

        public string Used
        {
            get
            {
                return _Used;
            }

            set
            {
                // For strings, != compares contents, so a reload that produces the same text skips
                // SetProperty.
                if (_Used != value)
                {
                    SetProperty(ref _Used, value);
                }
            }
        }

        /// <summary>
        /// Plain ToString of the script's OpenDay, not formatted through an ApplicationManager
        /// helper; CloseDay below works the same way.
        /// </summary>
        public string OpenDay
        {
            get
            {
                return _OpenDay;
            }

            set
            {
                if (_OpenDay != value)
                {
                    SetProperty(ref _OpenDay, value);
                }
            }
        }

        public string CloseDay
        {
            get
            {
                return _CloseDay;
            }

            set
            {
                if (_CloseDay != value)
                {
                    SetProperty(ref _CloseDay, value);
                }
            }
        }

        /// <summary>
        /// Time-only text of the script's OpenTime; CloseTime below is produced the same way.
        /// </summary>
        public string OpenTime
        {
            get
            {
                return _OpenTime;
            }

            set
            {
                if (_OpenTime != value)
                {
                    SetProperty(ref _OpenTime, value);
                }
            }
        }

        public string CloseTime
        {
            get
            {
                return _CloseTime;
            }

            set
            {
                if (_CloseTime != value)
                {
                    SetProperty(ref _CloseTime, value);
                }
            }
        }

        /// <summary>
        /// First of three daily closing windows, each held as a From/To pair of time-only strings
        /// formatted like OpenTime.
        /// </summary>
        public string DailyCloseTimeFrom1
        {
            get
            {
                return _DailyCloseTimeFrom1;
            }

            set
            {
                if (_DailyCloseTimeFrom1 != value)
                {
                    SetProperty(ref _DailyCloseTimeFrom1, value);
                }
            }
        }

        public string DailyCloseTimeTo1
        {
            get
            {
                return _DailyCloseTimeTo1;
            }

            set
            {
                if (_DailyCloseTimeTo1 != value)
                {
                    SetProperty(ref _DailyCloseTimeTo1, value);
                }
            }
        }


        public string DailyCloseTimeFrom2
        {
            get
            {
                return _DailyCloseTimeFrom2;
            }

            set
            {
                if (_DailyCloseTimeFrom2 != value)
                {
                    SetProperty(ref _DailyCloseTimeFrom2, value);
                }
            }
        }

        public string DailyCloseTimeTo2
        {
            get
            {
                return _DailyCloseTimeTo2;
            }

            set
            {
                if (_DailyCloseTimeTo2 != value)
                {
                    SetProperty(ref _DailyCloseTimeTo2, value);
                }
            }
        }

        public string DailyCloseTimeFrom3
        {
            get
            {
                return _DailyCloseTimeFrom3;
            }

            set
            {
                if (_DailyCloseTimeFrom3 != value)
                {
                    SetProperty(ref _DailyCloseTimeFrom3, value);
                }
            }
        }

        public string DailyCloseTimeTo3
        {
            get
            {
                return _DailyCloseTimeTo3;
            }

            set
            {
                if (_DailyCloseTimeTo3 != value)
                {
                    SetProperty(ref _DailyCloseTimeTo3, value);
                }
            }
        }

        /// <summary>
        /// Plain ToString of the script's TickDigits, unlike DecimalDigits, which goes through
        /// GetDecimalDegitString.
        /// </summary>
        public string TickDigits
        {
            get
            {
                return _TickDigits;
            }

            set
            {
                if (_TickDigits != value)
                {
                    SetProperty(ref _TickDigits, value);
                }
            }
        }

        public string Closed
        {
            get
            {
                return _Closed;
            }

            set
            {
                if (_Closed != value)
                {
                    SetProperty(ref _Closed, value);
                }
            }
        }

        /// <summary>
        /// Shows the CustomName of the script whose id is the selected script's
        /// ReferenceCurrencyId, not the id itself.
        /// </summary>
        public string ReferenceCurrency
        {
            get
            {
                return _ReferenceCurrency;
            }

            set
            {
                if (_ReferenceCurrency != value)
                {
                    SetProperty(ref _ReferenceCurrency, value);
                }
            }
        }

        public string DecimalDigits
        {
            get
            {
                return _DecimalDigits;
            }

            set
            {
                if (_DecimalDigits != value)
                {
                    SetProperty(ref _DecimalDigits, value);
                }
            }
        }

        public string SellOnly
        {
            get
            {
                return _SellOnly;
            }

            set
            {
                if (_SellOnly != value)
                {
                    SetProperty(ref _SellOnly, value);
                }
            }
        }

        public string BuyOnly
        {
            get
            {
                return _BuyOnly;
            }

            set
            {
                if (_BuyOnly != value)
                {
                    SetProperty(ref _BuyOnly, value);
                }
            }
        }

        public string Description
        {
            get
            {
                return _Description;
            }

            set
            {
                if (_Description != value)
                {
                    SetProperty(ref _Description, value);
                }
            }
        }

        /// <summary>
        /// Shows the CustomName of the script found by the selected script's ParentId, using the
        /// same null-on-miss rule as ReferenceCurrency.
        /// </summary>
        public string Parent
        {
            get
            {
                return _Parent;
            }

            set
            {
                if (_Parent != value)
                {
                    SetProperty(ref _Parent, value);
                }
            }
        }

        public string AutoStopTrade
        {
            get
            {
                return _AutoStopTrade;
            }

            set
            {
                if (_AutoStopTrade != value)
                {
                    SetProperty(ref _AutoStopTrade, value);
                }
            }
        }

        /// <summary>
        /// Plain ToString of the script's AutoStopTradeSeconds, shown next to the AutoStopTrade
        /// flag text.
        /// </summary>
        public string AutoStopTradeSeconds
        {
            get
            {
                return _AutoStopTradeSeconds;
            }

            set
            {
                if (_AutoStopTradeSeconds != value)
                {
                    SetProperty(ref _AutoStopTradeSeconds, value);
                }
            }
        }

        public string Requotable
        {
            get
            {
                return _Requotable;
            }

            set
            {
                if (_Requotable != value)
                {
                    SetProperty(ref _Requotable, value);
                }
            }
        }

        public string MoveIfClosed
        {
            get
            {
                return _MoveIfClosed;
            }

            set
            {
                if (_MoveIfClosed != value)
                {
                    SetProperty(ref _MoveIfClosed, value);
                }
            }
        }

        public string SpreadFromBid
        {
            get
            {
                return _SpreadFromBid;
            }

            set
            {
                if (_SpreadFromBid != value)
                {
                    SetProperty(ref _SpreadFromBid, value);
                }
            }
        }

        public string FeederName
        {
            get
            {
                return _FeederName;
            }

            set
            {
                if (_FeederName != value)
                {
                    SetProperty(ref _FeederName, value);
                }
            }
        }

        /// <summary>
        /// Empty when the script's expiry falls on the last day DateTime can represent; otherwise a
        /// date-only string.
        /// </summary>
        public string ExpiryDate
        {
            get
            {
                return _ExpiryDate;
            }

            set
            {
                if (_ExpiryDate != value)
                {
                    SetProperty(ref _ExpiryDate, value);
                }
            }
        }

        /// <summary>
        /// Plain ToString of the script's ContractSize, with no rounding or digit formatting
        /// applied.
        /// </summary>
        public string ContractSize
        {
            get
            {
                return _ContractSize;
            }

            set
            {
                if (_ContractSize != value)
                {
                    SetProperty(ref _ContractSize, value);
                }
            }
        }

        /// <summary>
        /// Boolean text for the script's DirectCalculation flag; RefDirectCalculation below holds
        /// the same kind of text for its own flag.
        /// </summary>
        public string DirectCalculation
        {
            get
            {
                return _DirectCalculation;
            }

            set
            {
                if (_DirectCalculation != value)
                {
                    SetProperty(ref _DirectCalculation, value);
                }
            }
        }

        public string RefDirectCalculation
        {
            get
            {
                return _RefDirectCalculation;
            }

            set
            {
                if (_RefDirectCalculation != value)
                {
                    SetProperty(ref _RefDirectCalculation, value);
                }
            }
        }

        public ScriptDetailsPageViewModel()
        {
            // The title keeps this text until LoadScriptInfo replaces it with the script's
            // CustomName.
            Title = "Script Details";
        }

        /// <summary>
        /// Sets the display properties one after another; each goes through its guarded setter, so
        /// only values that changed reach SetProperty.
        /// </summary>
        private void LoadScriptInfo()
        {
            try
            {
                // With no script selected, every field keeps its current value.
                if (SelectedScript == null)
                {
                    return;
                }
                Title = SelectedScript.CustomName;
                // Each boolean flag in this method is turned into text by
                // ApplicationManager.GetBooleanString.
                Used = ApplicationManager.GetBooleanString(SelectedScript.Used);
                OpenDay = SelectedScript.OpenDay.ToString();
                CloseDay = SelectedScript.CloseDay.ToString();
                // Times use DateTimeFormat_Enum.TimeOnly with Format_Enum.Same, whereas the quotes
                // list formats a script's time with Format_Enum.FromServer.
                OpenTime = ApplicationManager.FormatSystemDateTime(SelectedScript.OpenTime, DateTimeFormat_Enum.TimeOnly, Format_Enum.Same, false, false);
                CloseTime = ApplicationManager.FormatSystemDateTime(SelectedScript.CloseTime, DateTimeFormat_Enum.TimeOnly, Format_Enum.Same, false, false);
                // The three daily windows are formatted the same way, From before To for each.
                DailyCloseTimeFrom1 = ApplicationManager.FormatSystemDateTime(SelectedScript.DailyCloseTimeFrom1, DateTimeFormat_Enum.TimeOnly, Format_Enum.Same, false, false);
                DailyCloseTimeTo1 = ApplicationManager.FormatSystemDateTime(SelectedScript.DailyCloseTimeTo1, DateTimeFormat_Enum.TimeOnly, Format_Enum.Same, false, false);
                DailyCloseTimeFrom2 = ApplicationManager.FormatSystemDateTime(SelectedScript.DailyCloseTimeFrom2, DateTimeFormat_Enum.TimeOnly, Format_Enum.Same, false, false);
                DailyCloseTimeTo2 = ApplicationManager.FormatSystemDateTime(SelectedScript.DailyCloseTimeTo2, DateTimeFormat_Enum.TimeOnly, Format_Enum.Same, false, false);
                DailyCloseTimeFrom3 = ApplicationManager.FormatSystemDateTime(SelectedScript.DailyCloseTimeFrom3, DateTimeFormat_Enum.TimeOnly, Format_Enum.Same, false, false);
                DailyCloseTimeTo3 = ApplicationManager.FormatSystemDateTime(SelectedScript.DailyCloseTimeTo3, DateTimeFormat_Enum.TimeOnly, Format_Enum.Same, false, false);
                TickDigits = SelectedScript.TickDigits.ToString();
                Closed = ApplicationManager.GetBooleanString(SelectedScript.Closed);
                // Looks up a second script by ReferenceCurrencyId; the ?. turns a missing script
                // into null text instead of an exception.
                ReferenceCurrency = ApplicationManager.GetScriptById(SelectedScript.ReferenceCurrencyId)?.CustomName;
                // Decimal digits go through their own helper rather than a plain ToString like
                // TickDigits.
                DecimalDigits = ApplicationManager.GetDecimalDegitString(SelectedScript.DecimalDigits);
                SellOnly = ApplicationManager.GetBooleanString(SelectedScript.SellOnly);
                BuyOnly = ApplicationManager.GetBooleanString(SelectedScript.BuyOnly);
                Description = SelectedScript.Description;
                Parent = ApplicationManager.GetScriptById(SelectedScript.ParentId)?.CustomName;
                AutoStopTrade = ApplicationManager.GetBooleanString(SelectedScript.AutoStopTrade);
                AutoStopTradeSeconds = SelectedScript.AutoStopTradeSeconds.ToString();
                Requotable = ApplicationManager.GetBooleanString(SelectedScript.Requotable);
                MoveIfClosed = ApplicationManager.GetBooleanString(SelectedScript.MoveIfClosed);
                SpreadFromBid = ApplicationManager.GetBooleanString(SelectedScript.SpreadFromBid);
                FeederName = SelectedScript.FeederName;
                // Comparing only the .Date parts means any time on DateTime.MaxValue's day counts
                // as that sentinel and shows as empty text.
                ExpiryDate = SelectedScript.ExpiryDate.Date == DateTime.MaxValue.Date ? "" : ApplicationManager.FormatSystemDateTime(SelectedScript.ExpiryDate, DateTimeFormat_Enum.DateOnly, Format_Enum.Same, false, false);
                ContractSize = SelectedScript.ContractSize.ToString();
                DirectCalculation = ApplicationManager.GetBooleanString(SelectedScript.DirectCalculation);
                RefDirectCalculation = ApplicationManager.GetBooleanString(SelectedScript.RefDirectCalculation);
            }
            catch (Exception ex)
            {
                // An exception stops the sequence, so fields set before the failing line show the
                // new script while later ones still show the previous one.
                ApplicationManager.HandleException(ex, "Empty");
            }
        }
    }
}
