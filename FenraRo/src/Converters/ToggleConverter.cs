/*
 * Maps a bool to one of two objects set in XAML, such as two colors or texts; binding back is not
 * supported.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace FenraRo.Converters
{
    /// <summary>
    /// Gives TrueValue for true and FalseValue for anything else.
    /// </summary>
    public class ToggleConverter : IValueConverter
    {
        public object TrueValue { get; set; }

        public object FalseValue { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or a non-bool gives FalseValue, and either value left unset gives null.
            return value is bool boolValue && boolValue ? TrueValue : FalseValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
