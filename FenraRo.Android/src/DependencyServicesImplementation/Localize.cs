using System;
using System.Globalization;
using System.Threading;
using Java.Util;
using FenraRo.DependencyServices;
using FenraRo.Android.DependencyServicesImplementation;

[assembly: Xamarin.Forms.Dependency(typeof(Localize))]
namespace FenraRo.Android.DependencyServicesImplementation
{
    public class Localize : ILocalize
    {
        /// <summary>
        /// Sets the formatting and UI culture on the calling thread only. Other threads keep their
        /// own.
        /// </summary>
        public void SetLocale(CultureInfo cultureInfo)
        {
            Thread.CurrentThread.CurrentCulture = cultureInfo;
            Thread.CurrentThread.CurrentUICulture = cultureInfo;
        }
        /// <summary>
        /// Maps the Android default locale to a .NET culture. It tries the full tag, then the
        /// language part, then English, so it always returns a culture.
        /// </summary>
        public CultureInfo GetCurrentCultureInfo()
        {
            Locale locale = Locale.Default;
            var netLanguage = AndroidToDotnetLanguage(locale.ToString().Replace("_", "-")); // turns it into something like en-AU

            CultureInfo ci = null;
            try
            {
                ci = new CultureInfo(netLanguage);
            }
            catch (CultureNotFoundException)
            {
                // Android locale not valid .NET culture (eg. "en-ES" : English in Spain)
                // fallback to first characters, in this case "en"
                try
                {
                    var fallback = ToDotnetFallbackLanguage(new PlatformCulture(netLanguage));
                    ci = new CultureInfo(fallback);
                }
                catch (CultureNotFoundException)
                {
                    // Android language not valid .NET culture, falling back to English
                    ci = new CultureInfo("en");
                }
            }
            return ci;
        }

        /// <summary>
        /// Renames Android tags that .NET names differently. Any other tag passes through
        /// unchanged, and an invalid one is left to the fallback above.
        /// </summary>
        string AndroidToDotnetLanguage(string androidLanguage)
        {
            System.Console.WriteLine("Android Language:" + androidLanguage);
            var netLanguage = androidLanguage;
            //certain languages need to be converted to CultureInfo equivalent
            switch (androidLanguage)
            {
                case "in-ID":  // "Indonesian (Indonesia)" has different code in  .NET 
                    netLanguage = "id-ID"; // correct code for .NET
                    break;
                case "gsw-CH":  // "Schwiizertüütsch (Swiss German)" not supported .NET culture
                    netLanguage = "de-CH"; // closest supported
                    break;
            }
            System.Console.WriteLine(".NET Language/Locale:" + netLanguage);
            return netLanguage;
        }
        /// <summary>
        /// Only "gsw" gets a regional mapping. Any other code is returned as is and may still be
        /// rejected by CultureInfo.
        /// </summary>
        string ToDotnetFallbackLanguage(PlatformCulture platformCulture)
        {
            System.Console.WriteLine(".NET Fallback Language:" + platformCulture.LanguageCode);
            var netLanguage = platformCulture.LanguageCode; // use the first part of the identifier (two chars, usually);
            switch (platformCulture.LanguageCode)
            {
                case "gsw":
                    netLanguage = "de-CH";  // equivalent to German (Switzerland) for this app
                    break;
            }
            System.Console.WriteLine(".NET Fallback Language/Locale:" + netLanguage + " (application-specific)");
            return netLanguage;
        }
    }
}
