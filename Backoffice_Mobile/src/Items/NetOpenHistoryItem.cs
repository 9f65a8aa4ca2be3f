/*
 * Extends an open-history row with a position PnL and value that are set from outside, their money
 * strings, a script-formatted position price and an averaged percentage.
 */
using Backoffice_Mobile.Classes;
using static Backoffice_Mobile.Classes.Enums;
using Backoffice_Mobile.ViewsModels;

namespace Backoffice_Mobile.Items {
    public class NetOpenHistoryItem : OpenHistoryItem {
        public decimal PercentageValue { get; set; }
        public long Count { get; set; }
        public string Percentage {
            get {
                // A Count of zero throws, because decimal division by zero is not allowed.
                return ApplicationManager.MathRound(PercentageValue / Count, 2, false).ToString() + "%";
            }
        }

        /// <summary>
        /// Stored as given. Unlike posPnl on NetOpenPositionsReportItem, it is not computed from
        /// the script.
        /// </summary>
        public decimal PosPnl { get; set; }
        public string FormattedPosPnl {
            get {
                return ApplicationManager.FormatMoney(PosPnl);
            }
        }

        public decimal PosValue { get; set; }
        public string FormattedPosValue {
            get {
                return ApplicationManager.FormatMoney(PosValue);
            }
        }

        public string FormattedPosPrice {
            get {
                // PosPrice comes from the base class. Without a script it is printed unformatted.
                if(script != null) {
                    return ApplicationManager.FormatAvgPriceDigits(PosPrice, script.DecimalDigits);
                } else {
                    return string.Format("{0}", PosPrice);
                }
            }
        }
    }
}
