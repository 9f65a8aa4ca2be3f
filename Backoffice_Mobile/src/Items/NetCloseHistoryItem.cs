/*
 * Adds display formatting to a closed-position history row: the opening commission with its sign
 * flipped, three prices formatted to the script's decimal digits, and an average percentage
 * string.
 */
using Backoffice_Mobile.Classes;
using static Backoffice_Mobile.Classes.Enums;
using Backoffice_Mobile.ViewsModels;

namespace Backoffice_Mobile.Items {
    public class NetCloseHistoryItem : CloseHistoryItem {
        public string FormattedOpenCommission {
            get {
                // The commission is shown negated, so a stored 5 appears as -5.
                return ApplicationManager.FormatMoney(OpenCommission * decimal.MinusOne);
            }
        }

       
        public string FormattedCloseRefCurrencyPrice {
            get {
                // Without a script the price is printed with default decimal formatting and no
                // digit rounding.
                if (script != null) {
                    return ApplicationManager.FormatAvgPriceDigits(CloseRefCurrencyPrice, script.DecimalDigits);
                } else {
                    return string.Format("{0}", CloseRefCurrencyPrice);
                }
            }
        }

        public string FormattedClosePrice {
            get {
                if(script != null) {
                    return ApplicationManager.FormatAvgPriceDigits(ClosePrice, script.DecimalDigits);
                } else {
                    return string.Format("{0}", ClosePrice);
                }
            }
        }

        public string FormattedOpenPrice {
            get {
                if(script != null) {
                    return ApplicationManager.FormatAvgPriceDigits(OpenPrice, script.DecimalDigits);
                } else {
                    return string.Format("{0}", OpenPrice);
                }
            }
        }

        public decimal PercentageValue { get; set; }
        public long Count { get; set; }
        public string Percentage {
            get {
                // Averages the summed percentage over Count, so 150 over 3 gives "50%". Count must
                // be nonzero, because decimal division by zero throws.
                return ApplicationManager.MathRound(PercentageValue / Count, 2, false).ToString() + "%";
            }
        }
    }
}
