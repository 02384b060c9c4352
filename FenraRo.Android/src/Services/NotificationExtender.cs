/*
 * OneSignal extender service that turns each incoming push into the app's notification model and
 * stores it. It reads the title and body from the payload, takes the type from the
 * "NotificationType" entry of the additional data, and copies extra keys depending on that type.
 * It then saves the result through the notification service, which is resolved from
 * ViewModelLocator inside the handler. Returning false lets OneSignal go on to display the
 * notification in the usual way.
 */
using System;
using Android.App;
using FenraRo.Services.Notification;
using Android.Content;
using Com.OneSignal.Android;
using Org.Json;
using FenraRo.ViewModels.Base;
using FenraRo.Models.Notification;

namespace FenraRo.Android.Services
{
    [Service(Name = "uy.com.ralvalor.trabajo.NotificationExtender", Permission = "android.permission.BIND_JOB_SERVICE", Exported = false)]
    public sealed class NotificationExtender : NotificationExtenderService
    {
        /// <summary>
        /// The field is assigned again on every call to OnNotificationProcessing.
        /// </summary>
        INotificationService notificationService;
        public NotificationExtender()
        {
        }

        protected override void OnHandleIntent(Intent intent)
        {

        }
        /// <summary>
        /// The stored text is parsed as the integer value of the enum, so "2" becomes
        /// (NotificationType)2. Missing additional data or a blank entry gives Unknown, and text
        /// that is not a number makes int.Parse throw FormatException.
        /// </summary>
        public NotificationType GetNotificationType(OSNotificationReceivedResult notification)
        {
            var notificationPayload = notification.Payload;
            var additionalData = notificationPayload.AdditionalData;

            if(additionalData != null && !string.IsNullOrWhiteSpace(additionalData.OptString("NotificationType")))
                return (NotificationType)int.Parse(additionalData.GetString("NotificationType"));
            else
                return NotificationType.Unknown;
        }
        protected override bool OnNotificationProcessing(OSNotificationReceivedResult receivedResult)
        {
            // Dependencies are registered before Resolve so that the notification service can be
            // found.
            ViewModelLocator.RegisterDependencies(false);
            notificationService = ViewModelLocator.Resolve<INotificationService>();
            var notification = new Models.Notification.Notification()
            {
                Title = receivedResult.Payload.Title,
                Description = receivedResult.Payload.Body,
                Type = GetNotificationType(receivedResult)
            };
            // Only NewAdAvailable, SearchFilter and Campaign read extra keys; a missing key gives "".
            // Other types are saved with only title, description and type.
            switch (notification.Type)
            {
                case NotificationType.NewAdAvailable:
                    var adId = receivedResult.Payload.AdditionalData.OptString("AdId");
                    var companyName = receivedResult.Payload.AdditionalData.OptString("CompanyName");
                    notification.AdId = adId;
                    notification.CompanyName = companyName;
                    break;
                case NotificationType.SearchFilter:
                    var dates = receivedResult.Payload.AdditionalData.OptString("Dates");
                    var areas = receivedResult.Payload.AdditionalData.OptString("Areas");
                    var availableJobs = receivedResult.Payload.AdditionalData.OptString("AvailableJobs");
                    notification.Areas = areas;
                    notification.Dates = dates;
                    notification.AvailableJobs = availableJobs;
                    break;
                case NotificationType.Campaign:
                    var url = receivedResult.Payload.AdditionalData.OptString("Url");
                    notification.Url = url;
                    break;
            }
            // Wait blocks until the save has finished, so the notification is stored before
            // processing returns. A failed save surfaces here as an AggregateException.
            notificationService.SaveNotification(notification).Wait();
            return false;
        }
    }
}
