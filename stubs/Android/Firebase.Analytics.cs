// Stand-in for Xamarin.Firebase.Analytics: each logged event is written to the device's log (standard output).
using System;
using System.Linq;
using Android.Content;
using Android.OS;

namespace Firebase.Analytics
{
    public class FirebaseAnalytics
    {
        static readonly FirebaseAnalytics instance = new FirebaseAnalytics();

        public static FirebaseAnalytics GetInstance(Context context)
        {
            return instance;
        }

        /// <summary>
        /// Writes "ANALYTICS name key=value ..." with the bundle's values (none for a null bundle).
        /// </summary>
        public void LogEvent(string name, Bundle parameters)
        {
            var values = parameters?.Strings.Select(p => " " + p.Key + "=" + p.Value) ?? Enumerable.Empty<string>();
            Console.Out.WriteLine("ANALYTICS " + name + string.Concat(values));
        }
    }
}
