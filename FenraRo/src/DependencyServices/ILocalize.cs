/*
 * Reads the current CultureInfo and sets the locale from a given one.
 */
using System.Globalization;

namespace FenraRo.DependencyServices
{
    public interface ILocalize
    {
        CultureInfo GetCurrentCultureInfo();
        void SetLocale(CultureInfo cultureInfo);
    }
}
