/*
 * Compares the bound value with ConverterParameter as doubles, both read with the invariant
 * culture, so a XAML parameter such as 0.5 parses the same on any device.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace FenraRo.Converters
{
    /// <summary>
    /// True when the bound number is greater than the number given as ConverterParameter.
    /// </summary>
    public class GreaterThanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || parameter == null)
            {
                return false;
            }

            return System.Convert.ToDouble(value, CultureInfo.InvariantCulture) > System.Convert.ToDouble(parameter, CultureInfo.InvariantCulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
