// Stand-in for OneSignal's Android SDK (Com.OneSignal.Android): the extender service that a received push goes through.
using Android.Content;
using Org.Json;

namespace Com.OneSignal.Android
{
    public abstract class NotificationExtenderService
    {
        /// <summary>
        /// Hands a received push to the extender; true when the extender consumed it (no
        /// notification is shown), false when it is shown.
        /// </summary>
        public bool ProcessNotification(OSNotificationReceivedResult result)
        {
            return OnNotificationProcessing(result);
        }

        protected abstract bool OnNotificationProcessing(OSNotificationReceivedResult receivedResult);

        protected abstract void OnHandleIntent(Intent intent);
    }

    public class OSNotificationReceivedResult
    {
        public OSNotificationPayload Payload { get; set; }
    }

    public class OSNotificationPayload
    {
        public string Title { get; set; }
        public string Body { get; set; }
        public JSONObject AdditionalData { get; set; }
    }
}
