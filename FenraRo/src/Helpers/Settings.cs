using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace FenraRo.Helpers
{
    /// <summary>
    /// The app's settings, kept by Plugin.Settings across launches.
    /// </summary>
    public static class Settings
    {
        private static ISettings AppSettings => CrossSettings.Current;

        public static bool UseMocks
        {
            get => AppSettings.GetValueOrDefault(nameof(UseMocks), false);
            set => AppSettings.AddOrUpdateValue(nameof(UseMocks), value);
        }

        public static string UrlBase
        {
            get => AppSettings.GetValueOrDefault(nameof(UrlBase), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(UrlBase), value);
        }

        /// <summary>
        /// The OneSignal user id of this device.
        /// </summary>
        public static string OneSignalAppInDeviceId
        {
            get => AppSettings.GetValueOrDefault(nameof(OneSignalAppInDeviceId), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(OneSignalAppInDeviceId), value);
        }

        public static string PostulantId
        {
            get => AppSettings.GetValueOrDefault(nameof(PostulantId), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(PostulantId), value);
        }

        /// <summary>
        /// True while a guest browses the tabs without logging in.
        /// </summary>
        public static bool Exploring
        {
            get => AppSettings.GetValueOrDefault(nameof(Exploring), false);
            set => AppSettings.AddOrUpdateValue(nameof(Exploring), value);
        }

        public static bool IsLoggedIn
        {
            get => AppSettings.GetValueOrDefault(nameof(IsLoggedIn), false);
            set => AppSettings.AddOrUpdateValue(nameof(IsLoggedIn), value);
        }

        public static string UserName
        {
            get => AppSettings.GetValueOrDefault(nameof(UserName), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(UserName), value);
        }

        /// <summary>
        /// When not empty, every request goes to this server instead of the host in its URL.
        /// </summary>
        public static string ServerAddress
        {
            get => AppSettings.GetValueOrDefault(nameof(ServerAddress), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(ServerAddress), value);
        }
    }
}
