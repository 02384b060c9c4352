// Stand-in for Java's java.util.Locale as Xamarin.Android binds it: the default locale is this machine's.
using System.Globalization;

namespace Java.Util
{
    public class Locale
    {
        readonly string language;
        readonly string country;
        readonly string script;

        Locale(string language, string country, string script)
        {
            this.language = language;
            this.country = country;
            this.script = script;
        }

        /// <summary>
        /// The locale of this machine (its current culture, which .NET takes from LANG).
        /// </summary>
        public static Locale Default
        {
            get
            {
                var parts = CultureInfo.CurrentCulture.Name.Split('-');
                var last = parts[parts.Length - 1];
                // The country is the region part: two letters or three digits ("es-UY", "es-419").
                var country = parts.Length > 1 && (last.Length == 2 || last.Length == 3 && char.IsDigit(last[0])) ? last : "";
                // The script is a four-letter part after the language ("sr-Latn-RS").
                var script = parts.Length > 1 && parts[1].Length == 4 ? parts[1] : "";
                return new Locale(parts[0], country, script);
            }
        }

        /// <summary>
        /// Language and country joined by an underscore, like "es_UY"; the language alone when
        /// there is no country; a script follows as Java writes it, "_#Latn" ("sr_RS_#Latn").
        /// </summary>
        public override string ToString()
        {
            var text = country.Length == 0 && script.Length == 0 ? language : language + "_" + country;
            return script.Length == 0 ? text : text + "_#" + script;
        }
    }
}
