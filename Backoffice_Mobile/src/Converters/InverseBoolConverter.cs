/*
 * Negates a bound bool in both directions, so a two-way binding round-trips. A null or non-bool
 * value fails at the unboxing cast.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Backoffice_Mobile.Converters
{
    public class InverseBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }
    }
}
