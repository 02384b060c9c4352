/*
 * Declares logging and analytics: setting up analytics, recording navigation and named custom
 * events, and logging errors with optional string properties.
 */
using System;
using System.Collections.Generic;

namespace FenraRo.Services.LogService
{
    public interface ILoggerService
    {
        void InitializeAnalytics();

        void RegisterNavigationEvent(Type viewModelType, object parameter);

        void RegisterCustomEvent(string eventName, Dictionary<string, string> properties);

        void LogError(Exception ex);

        void LogError(Exception ex, Dictionary<string, string> properties);
    }
}
