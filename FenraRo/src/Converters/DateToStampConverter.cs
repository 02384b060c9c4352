/*
 * Turns a DateTime into a Spanish relative stamp by testing the elapsed time against growing
 * thresholds, where the first match wins; it works one way only, since ConvertBack throws.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace FenraRo.Converters
{
    /// <summary>
    /// Shows a date as the time passed since it ("Hace 5 minutos", "Ayer", ...), and as the date
    /// itself once it is a week old.
    /// </summary>
    public class DateToStampConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is DateTime date))
            {
                return string.Empty;
            }

            var elapsed = DateTime.Now - date;
            // A date in the future gives a negative span, so it also shows Ahora.
            if (elapsed.TotalMinutes < 1)
            {
                return "Ahora";
            }

            if (elapsed.TotalHours < 1)
            {
                return Stamp((int)elapsed.TotalMinutes, "minuto");
            }

            if (elapsed.TotalDays < 1)
            {
                return Stamp((int)elapsed.TotalHours, "hora");
            }

            // Reached only after a full day has passed, so a date on yesterday's calendar day
            // still reads Ayer; at 10:00, a date 30 hours back falls at 04:00 yesterday.
            if (date.Date == DateTime.Today.AddDays(-1))
            {
                return "Ayer";
            }

            if (elapsed.TotalDays < 7)
            {
                // Rounds up, so 2.1 days gives Hace 3 días, while minutes and hours above are
                // truncated.
                return Stamp((int)Math.Ceiling(elapsed.TotalDays), "día");
            }

            return date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        private static string Stamp(int amount, string unit)
        {
            return $"Hace {amount} {unit}{(amount == 1 ? string.Empty : "s")}";
        }
    }
}
