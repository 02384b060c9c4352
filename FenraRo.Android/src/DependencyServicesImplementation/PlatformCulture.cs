using System;

namespace FenraRo.Android.DependencyServicesImplementation
{
    /// <summary>
    /// A platform culture tag such as "es-UY" (or "es_UY"), split into its parts.
    /// </summary>
    public class PlatformCulture
    {
        public PlatformCulture(string platformCultureString)
        {
            if (string.IsNullOrEmpty(platformCultureString))
                throw new ArgumentException("Expected culture identifier", nameof(platformCultureString));
            LanguageCode = platformCultureString.Replace("_", "-").Split('-')[0];
        }

        public string LanguageCode { get; }
    }
}
