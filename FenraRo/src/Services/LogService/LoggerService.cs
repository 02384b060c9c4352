/*
 * Sends navigations, custom events and errors to an IAnalyticsTracker that InitializeAnalytics
 * fetches from DependencyService. Until that call, or when no tracker is registered, each event is
 * dropped without error. Navigation events and errors are both sent as custom events, named
 * "Navigation" and "Error".
 */
using System;
using System.Collections.Generic;
using FenraRo.DependencyServices;
using Xamarin.Forms;

namespace FenraRo.Services.LogService
{
    /// <summary>
    /// Sends navigations, custom events and errors to the platform's analytics tracker.
    /// </summary>
    public class LoggerService : ILoggerService
    {
        private IAnalyticsTracker analyticsTracker;

        public void InitializeAnalytics()
        {
            analyticsTracker = DependencyService.Get<IAnalyticsTracker>();
        }

        public void RegisterNavigationEvent(Type viewModelType, object parameter)
        {
            // For example, HomeViewModel with no parameter sends {"ViewModel": "HomeViewModel"};
            // any parameter is added as its ToString() text.
            var properties = new Dictionary<string, string> { { "ViewModel", viewModelType.Name } };
            if (parameter != null)
            {
                properties.Add("Parameter", parameter.ToString());
            }

            RegisterCustomEvent("Navigation", properties);
        }

        public void RegisterCustomEvent(string eventName, Dictionary<string, string> properties)
        {
            // With the tracker still null, the event is dropped and no exception is thrown.
            analyticsTracker?.SendEvent(eventName, properties);
        }

        public void LogError(Exception ex)
        {
            LogError(ex, null);
        }

        /// <summary>
        /// The error's type and message go with the given properties.
        /// </summary>
        public void LogError(Exception ex, Dictionary<string, string> properties)
        {
            // The caller's dictionary is copied, so adding Type and Message does not change it.
            // The indexer overwrites any "Type" or "Message" keys the caller gave.
            var errorProperties = properties == null ? new Dictionary<string, string>() : new Dictionary<string, string>(properties);
            errorProperties["Type"] = ex.GetType().Name;
            errorProperties["Message"] = ex.Message;
            RegisterCustomEvent("Error", errorProperties);
        }
    }
}
