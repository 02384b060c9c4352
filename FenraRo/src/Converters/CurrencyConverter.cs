using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace FenraRo.Converters
{
    /// <summary>
    /// An amount typed as a cash register does: the digits typed fill it from the cents up
    /// ("150000" is 1500,00), so the text can be formatted again after every key.
    /// </summary>
    public class CurrencyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var amount = System.Convert.ToDouble(value ?? 0d, CultureInfo.InvariantCulture);
            // Zero shows the entry's placeholder.
            return amount == 0 ? string.Empty : amount.ToString("N2", culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var digits = new string((value as string ?? string.Empty).Where(char.IsDigit).ToArray());
            return long.TryParse(digits, out var cents) ? cents / 100d : 0d;
        }
    }
}
