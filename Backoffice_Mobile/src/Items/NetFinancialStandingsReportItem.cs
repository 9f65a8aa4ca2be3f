/*
 * Extends a financial standings row with credit, equity and assets values, each with BR and SB
 * variants, plus formatted money strings and an averaged percentage. Each setter stores its value
 * through MathRound(value, 2, false).
 */
using Backoffice_Mobile.Classes;

namespace Backoffice_Mobile.Items {
    public class NetFinancialStandingsReportItem : FinancialStandingsReportItem {

        public decimal PercentageValue { get; set; }
        public long Count { get; set; }
        public string Percentage {
            get {
                // PercentageValue divided by Count. A Count of zero throws DivideByZeroException.
                return ApplicationManager.MathRound(PercentageValue / Count, 2, false).ToString() + "%";
            }
        }

        public string AssetsValueString {
            get {
                return ApplicationManager.FormatMoney(AssetsValue);
            }
        }
        public string AssetsValueBRString {
            get {
                return ApplicationManager.FormatMoney(AssetsValueBR);
            }
        }
        public string AssetsValueSBString {
            get {
                return ApplicationManager.FormatMoney(AssetsValueSB);
            }
        }


        private decimal _firstCredit;
        /// <summary>
        /// Credit and Equity pass through MathRound both on set and on read. Their BR and SB
        /// variants round only on set.
        /// </summary>
        public decimal Credit {
            get {
                return ApplicationManager.MathRound(_firstCredit, 2, false);
            }
            set {
                if (value != _firstCredit) {
                    // The comparison uses the raw value against the stored rounded one, so an
                    // equal-after-rounding value is simply rounded and stored again.
                    _firstCredit = ApplicationManager.MathRound(value, 2, false);
                }
            }
        }
        private decimal _creditBR;
        /// <summary>
        /// Holds the BR share of credit. It defaults to zero until set.
        /// </summary>
        public decimal CreditBR {
            get {
                return _creditBR;
            }
            set {
                if (value != _creditBR) {
                    _creditBR = ApplicationManager.MathRound(value, 2, false);
                }
            }
        }
        private decimal _creditSB;
        public decimal CreditSB {
            get {
                return _creditSB;
            }
            set {
                if (value != _creditSB) {
                    _creditSB = ApplicationManager.MathRound(value, 2, false);
                }
            }
        }


        private decimal _firstEquity;
        public decimal Equity {
            get {
                return ApplicationManager.MathRound(_firstEquity ,2, false);
            }
            set {
                if (value != _firstEquity) {
                    _firstEquity = ApplicationManager.MathRound(value, 2,false);
                }
            }
        }

        private decimal _equityBR;
        /// <summary>
        /// Holds the BR share of equity, rounded on set like the other variants.
        /// </summary>
        public decimal EquityBR {
            get {
                return _equityBR;
            }
            set {
                if (value != _equityBR) {
                    _equityBR = ApplicationManager.MathRound(value,2, false);
                }
            }
        }

        private decimal _equitySB;
        public decimal EquitySB {
            get {
                return _equitySB;
            }
            set {
                if (value != _equitySB) {
                    _equitySB = ApplicationManager.MathRound(value, 2, false);
                }
            }
        }


        private decimal _assetsValue;
        /// <summary>
        /// AssetsValue and its variants feed the three *String properties above through
        /// FormatMoney.
        /// </summary>
        public decimal AssetsValue {
            get {
                return _assetsValue;
            }
            set {
                if (value != _assetsValue) {
                    _assetsValue = ApplicationManager.MathRound(value, 2, false);
                }
            }
        }

        private decimal _assetsValueBR;
        public decimal AssetsValueBR {
            get {
                return _assetsValueBR;
            }
            set {
                if (value != _assetsValueBR) {
                    _assetsValueBR = ApplicationManager.MathRound(value, 2, false);
                }
            }
        }

        private decimal _assetsValueSB;
        public decimal AssetsValueSB {
            get {
                return _assetsValueSB;
            }
            set {
                if (value != _assetsValueSB) {
                    _assetsValueSB = ApplicationManager.MathRound(value, 2, false);
                }
            }
        }
    }
}
