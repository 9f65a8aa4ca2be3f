/*
 * Turns a bound value into a display label for XAML bindings. Eight of the converters follow one
 * pattern: each holds a default label and an alternate label. Each returns the default when the
 * bound value is null, and otherwise lets Classes.ApplicationManager.CommissionAsPremium() pick
 * the label, so one screen can show commission-style or premium-style wording. The bound value is
 * only tested for null and never read. HasDataConverter instead returns a bool that tells whether
 * the value holds anything, and every ConvertBack returns an empty string whatever it is given.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;

namespace Backoffice_Mobile.Converters
{
    /// <summary>
    /// Picks the heading for the profit-and-loss figure: "PnL" normally, "Market Difference" when
    /// CommissionAsPremium() returns true.
    /// </summary>
    public class PnLConverter : IValueConverter
    {

        /// <summary>
        /// Default label, also returned for a null value; premiumString is the alternate used in
        /// premium mode.
        /// </summary>
        private string commissionString = "PnL";
        private string premiumString = "Market Difference";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value returns the default before the manager is asked, so the mode setting
            // never changes the label of an unbound or not-yet-loaded value.
            if(value == null)
            {
                return commissionString;
            }
            // The mode is read on every conversion, not cached, so a binding that refreshes after
            // the mode changes gets the new label.
            if (Classes.ApplicationManager.CommissionAsPremium())
            {
                return premiumString;
            }
            return commissionString;
        }

        /// <summary>
        /// Returns an empty string whatever is passed; labels are never turned back into values.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Same logic as PnLConverter; only the alternate differs, "Market Diff" instead of "Market
    /// Difference".
    /// </summary>
    public class ShowrtPnLConverter : IValueConverter
    {

        private string commissionString = "PnL";
        private string premiumString = "Market Diff";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return commissionString;
            }

            if (Classes.ApplicationManager.CommissionAsPremium())
            {
                return premiumString;
            }
            return commissionString;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Example: a non-null value with CommissionAsPremium() true gives "Value"; with it false, or
    /// with a null value, the result is "Equity".
    /// </summary>
    public class EquityConverter : IValueConverter
    {

        private string commissionString = "Equity";
        private string premiumString = "Value";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return commissionString;
            }

            if (Classes.ApplicationManager.CommissionAsPremium())
            {
                return premiumString;
            }
            return commissionString;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Swaps "Used Margin" for "Used Value" in premium mode, by the same null-then-mode check.
    /// </summary>
    public class UsedMarginConverter : IValueConverter
    {

        private string commissionString = "Used Margin";
        private string premiumString = "Used Value";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return commissionString;
            }

            if (Classes.ApplicationManager.CommissionAsPremium())
            {
                return premiumString;
            }
            return commissionString;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Swaps "Free Margin" for "Free Value" in premium mode.
    /// </summary>
    public class FreeMarginConverter : IValueConverter
    {

        private string commissionString = "Free Margin";
        private string premiumString = "Free Value";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return commissionString;
            }

            if (Classes.ApplicationManager.CommissionAsPremium())
            {
                return premiumString;
            }
            return commissionString;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Swaps "Credit" for "Trust" in premium mode.
    /// </summary>
    public class CreditConverter : IValueConverter
    {

        private string commissionString = "Credit";
        private string premiumString = "Trust";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return commissionString;
            }

            if (Classes.ApplicationManager.CommissionAsPremium())
            {
                return premiumString;
            }
            return commissionString;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Swaps "Account" for "User" in premium mode.
    /// </summary>
    public class AccountConverter : IValueConverter
    {

        private string commissionString = "Account";
        private string premiumString = "User";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return commissionString;
            }

            if (Classes.ApplicationManager.CommissionAsPremium())
            {
                return premiumString;
            }
            return commissionString;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Swaps "Commission" for "Premium" in premium mode.
    /// </summary>
    public class CommissionConverter : IValueConverter
    {

        private string commissionString = "Commission";
        private string premiumString = "Premium";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return commissionString;
            }

            if (Classes.ApplicationManager.CommissionAsPremium())
            {
                return premiumString;
            }
            return commissionString;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Returns a bool telling whether the bound value has content; the checks run from the most
    /// specific type to a catch-all.
    /// </summary>
    public class HasDataConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            if (value == null)
            {
                return false;
            }

            // A string counts only if it holds a non-whitespace character: "   " gives false, " a
            // " gives true.
            if (value is string)
            {
                return !string.IsNullOrWhiteSpace((string)value);
            }

            // Any IList, such as an array or List<T>, counts only with at least one element;
            // collections that aren't IList fall through to true.
            if (value is IList)
            {
                return ((IList)value).Count > 0;
            }

            // Every other non-null value gives true, including a boxed 0 or false.
            return true;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.Empty;
        }
    }
}
