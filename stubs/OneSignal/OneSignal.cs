// Stand-in for OneSignal's Com.OneSignal.OneSignal: init, the device's push id and tags, kept in the app data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Com.OneSignal.Abstractions;

namespace Com.OneSignal
{
    public class OneSignal
    {
        private Action<OSNotification> received;
        private Action<OSNotificationOpenedResult> opened;

        public static OneSignal Current { get; } = new OneSignal();

        /// <summary>Whether the device may receive pushes.</summary>
        public bool Registered { get; private set; }

        /// <summary>How a push shows while the app is in focus; null until init ends.</summary>
        public OSInFocusDisplayOption? InFocusDisplay { get; private set; }

        private static string DataFile(string name)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.Create), name);
        }

        public Builder StartInit(string appId)
        {
            return new Builder(this);
        }

        public void RegisterForPushNotifications()
        {
            Registered = true;
        }

        /// <summary>The device's push id is made on the first start and kept; this device has no push token.</summary>
        public void IdsAvailable(Action<string, string> callback)
        {
            var file = DataFile("onesignal-device-id");
            if (!File.Exists(file))
                File.WriteAllText(file, Guid.NewGuid().ToString());
            callback(File.ReadAllText(file).Trim(), null);
        }

        #region Tags
        private static string TagsFile => DataFile("onesignal-tags.json");

        private static Dictionary<string, string> Tags =>
            File.Exists(TagsFile) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(TagsFile)) : new Dictionary<string, string>();

        private static void SaveTags(Dictionary<string, string> tags)
        {
            File.WriteAllText(TagsFile, JsonSerializer.Serialize(tags));
        }

        public void SendTags(IDictionary<string, string> tags)
        {
            var all = Tags;
            foreach (var tag in tags)
                all[tag.Key] = tag.Value;
            SaveTags(all);
        }

        public void DeleteTags(IList<string> keys)
        {
            var all = Tags;
            foreach (var key in keys)
                all.Remove(key);
            SaveTags(all);
        }
        #endregion

        #region Device
        /// <summary>A push reaches the app while it runs.</summary>
        public void NotificationReceived(OSNotification notification)
        {
            received?.Invoke(notification);
        }

        /// <summary>The user opens a push.</summary>
        public void NotificationOpened(OSNotification notification)
        {
            opened?.Invoke(new OSNotificationOpenedResult { notification = notification });
        }
        #endregion

        public class Builder
        {
            private readonly OneSignal oneSignal;
            private Action<OSNotification> received;
            private Action<OSNotificationOpenedResult> opened;

            internal Builder(OneSignal oneSignal)
            {
                this.oneSignal = oneSignal;
            }

            private OSInFocusDisplayOption? inFocusDisplay;

            /// <summary>Both settings the app passes are iOS's; Android has nothing to do with them.</summary>
            public Builder Settings(Dictionary<string, bool> settings)
            {
                return this;
            }

            public Builder InFocusDisplaying(OSInFocusDisplayOption option)
            {
                inFocusDisplay = option;
                return this;
            }

            public Builder HandleNotificationReceived(Action<OSNotification> handler)
            {
                received = handler;
                return this;
            }

            public Builder HandleNotificationOpened(Action<OSNotificationOpenedResult> handler)
            {
                opened = handler;
                return this;
            }

            /// <summary>The handlers take effect once init ends.</summary>
            public void EndInit()
            {
                oneSignal.received = received;
                oneSignal.opened = opened;
                oneSignal.InFocusDisplay = inFocusDisplay;
            }
        }
    }
}
