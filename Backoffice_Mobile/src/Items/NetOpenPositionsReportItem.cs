/*
 * Extends an open-positions row with money strings and a PnL and value computed from the
 * position's script. PosPrice is kept at the script's decimal digits by formatting it to a string
 * and converting it back. posPnl and posValue are recomputed on every read from OpenAmount,
 * PosPrice and PosType.
 */
using Backoffice_Mobile.Classes;
using static Backoffice_Mobile.Classes.Enums;
using System;

namespace Backoffice_Mobile.Items {
    public class NetOpenPositionsReportItem : OpenPositionsReportItem {

        public string OpenCommissionString { get {
                // The commission is shown negated for display.
                return ApplicationManager.FormatMoney(OpenCommission * decimal.MinusOne);
            } }

        public string OpenAmountString { get {
                return ApplicationManager.FormatAmount(OpenAmount);
            } }


        public string PriceAmountDescription { get {
                // Joins the formatted amount and the normalised price, for example "<amount> @
                // <price>".
                return string.Format("{0} @ {1}", OpenAmountString, PosPrice);
            } }


        public string posPnlString {
            get {
                return ApplicationManager.FormatMoney(posPnl);
            }
        }
        public string posValueString {
            get {
                return ApplicationManager.FormatMoney(posValue);
            }
        }

        public decimal posPnl {
            get {
                if(_script != null) {
                    // With no script the PnL is zero. The two MinusOne arguments are passed
                    // through to CalculatePnL unchanged.
                    return _script.CalculatePnL(OpenAmount, PosPrice, PosType, false, decimal.MinusOne, decimal.MinusOne);
                }
                return decimal.Zero;
            }
        }
        public decimal posValue {
            get {
                if(_script != null) {
                    return _script.CalculateValue(OpenAmount, PosPrice, PosType);
                }
                return decimal.Zero;

            }
        }

        private decimal _price;
        /// <summary>
        /// The price is normalised both on write and on read. A script attached after the price was
        /// set still takes effect on the next read.
        /// </summary>
        public decimal PosPrice {
            get {
                if(_script == null) {
                    return _price;
                }
                return Convert.ToDecimal(ApplicationManager.FormatAvgPriceDigits(_price, _script.DecimalDigits));
            }
            set {
                if(value != _price) {
                    if(_script == null) {
                        _price = value;
                    } else {
                        // Formatting and converting back trims the value to the script's digits.
                        // Convert.ToDecimal parses with the current culture.
                        _price = Convert.ToDecimal(ApplicationManager.FormatAvgPriceDigits(value, _script.DecimalDigits));
                    }
                }
            }
        }
    }
}
