// Stand-in for OneSignal's Com.OneSignal.Abstractions: the notification types App.xaml.cs uses.
using System.Collections.Generic;

namespace Com.OneSignal.Abstractions
{
    /// <summary>
    /// Only Notification is defined here, whereas OneSignal's enum also has None and InAppAlert.
    /// </summary>
    public enum OSInFocusDisplayOption
    {
        Notification
    }

    public static class IOSSettingsKeys
    {
        public const string SETTINGS_KEY_AUTOPROMPT = "kOSSettingsKeyAutoPrompt";
        public const string SETTINGS_KEY_IN_APP_LAUNCH_URL = "kOSSettingsKeyInAppLaunchURL";
    }

    public class OSNotificationPayload
    {
        public string title;
        public string body;
        public Dictionary<string, object> additionalData;
    }

    public class OSNotification
    {
        public OSNotificationPayload payload;
    }

    public class OSNotificationOpenedResult
    {
        public OSNotification notification;
    }
}
