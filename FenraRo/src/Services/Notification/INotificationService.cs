/*
 * Declares the push-notification contract around OneSignal: classifying received notifications,
 * registering users and devices, reading and updating subscription settings, managing OneSignal
 * tags, and saving and listing notifications.
 */
using FenraRo.Models.Notification;
using System.Collections.Generic;
using System.Threading.Tasks;
using NotificationModel = Com.OneSignal.Abstractions.OSNotification;

namespace FenraRo.Services.Notification
{
    public interface INotificationService
    {
        NotificationType GetNotificationType(NotificationModel notification);

        Task<bool> RegisterNotificationUser(NotificationUser notificationUser);

        Task<bool> RegisterUserDevice(string appUserId, string oneSignalUserId, string appId);

        Task<NotificationUser> GetNotificationUser(string appUserId);

        /// <summary>
        /// Receives the previous subscription list along with the new configuration.
        /// </summary>
        Task<bool> UpdateNotificationsConfiguration(NotificationsConfiguration notificationsConfiguration, List<Subscription> oldSubscriptions);

        Task<List<Subscription>> GetTags();

        Task<List<Frequency>> GetFrequencies();

        /// <summary>
        /// Synchronous, while removing tags is asynchronous.
        /// </summary>
        void RegisterOneSignalTags(IDictionary<string, string> tags);

        Task UnregisterOneSignalTags();

        Task SaveNotification(FenraRo.Models.Notification.Notification notification);

        Task<List<FenraRo.Models.Notification.Notification>> GetNotifications();

    }
}
