/*
 * Android implementation of the shared analytics interface, registered with the Xamarin.Forms
 * dependency service, that sends named events to Firebase Analytics. The two shorter overloads
 * pass their arguments to the dictionary overload, which copies the parameters into an Android
 * Bundle and logs the event.
 */
using Android.OS;
using CrossCurrentActivity = Plugin.CurrentActivity.CrossCurrentActivity;
using Firebase.Analytics;
using FenraRo.DependencyServices;
using System.Collections.Generic;
using FenraRo.Android.DependencyServicesImplementation;

[assembly: Xamarin.Forms.Dependency(typeof(AnalyticsTracker))]
namespace FenraRo.Android.DependencyServicesImplementation
{
    public class AnalyticsTracker : IAnalyticsTracker
    {
        public void SendEvent(string eventId)
        {
            SendEvent(eventId, null);
        }
        public void SendEvent(string eventId, string paramName, string value)
        {
            SendEvent(eventId, new Dictionary<string, string> { { paramName, value } });
        }
        public void SendEvent(string eventId, IDictionary<string, string> parameters)
        {
            var firebaseAnalytics = FirebaseAnalytics.GetInstance(CrossCurrentActivity.Current.AppContext);
            // Null parameters log the event with no bundle at all, while an empty dictionary logs
            // an empty bundle.
            if (parameters == null)
            {
                firebaseAnalytics.LogEvent(eventId, null);
                return;
            }
            var bundle = new Bundle();
            foreach (var parameter in parameters)
            {
                // Every value is stored as a string extra under its key.
                bundle.PutString(parameter.Key, parameter.Value);
            }
            firebaseAnalytics.LogEvent(eventId, bundle);
        }
    }
}
