/*
 * Talks to the notification users' API and keeps the device's OneSignal tags in line with it. Each
 * API call builds its URL from Settings.UrlBase, reads the key from secure storage and passes it
 * with KeyParamName as its parameter name; IsSuccess then decides from the response's meta status.
 * RegisterNotificationUser and UpdateNotificationsConfiguration change the device tags only after
 * the API accepted the change, and both use BuildTags so the key layout is the same each time.
 * Stored notifications go to and come from the DataBase singleton, with no API call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Com.OneSignal;
using FenraRo.DAL;
using FenraRo.Exceptions;
using FenraRo.Helpers;
using FenraRo.Models;
using FenraRo.Models.Notification;
using FenraRo.Services.HttpClient;
using FenraRo.Services.SecureStorageService;
using NotificationModel = Com.OneSignal.Abstractions.OSNotification;

namespace FenraRo.Services.Notification
{
    /// <summary>
    /// The notification users' API (under Settings.UrlBase, keyed by the subscription key kept at
    /// login), the device's OneSignal tags and the notifications stored on the device.
    /// </summary>
    public class NotificationService : INotificationService
    {
        /// <summary>
        /// Passed to every request as the name of the key parameter.
        /// </summary>
        private const string KeyParamName = "subscription-key";
        /// <summary>
        /// Tag key shared by BuildTags and UnregisterOneSignalTags, so BuildTags produces at most
        /// one frequency tag.
        /// </summary>
        private const string FrequencyTag = "Frequency";

        private readonly IRequestProvider requestProvider;
        private ISecureStorageService secureStorageService;

        public NotificationService(IRequestProvider requestProvider, ISecureStorageService secureStorageService)
        {
            this.requestProvider = requestProvider;
            this.secureStorageService = secureStorageService;
        }

        /// <summary>
        /// The payload's "NotificationType" is a numeric string; missing or blank gives Unknown,
        /// non-numeric throws (same rule as the Android extender).
        /// </summary>
        public NotificationType GetNotificationType(NotificationModel notification)
        {
            var additionalData = notification?.payload?.additionalData;

            // For example a value of "2" gives (NotificationType)2. A null notification, payload
            // or dictionary also gives Unknown.
            if (additionalData != null && additionalData.TryGetValue("NotificationType", out object value) && !string.IsNullOrWhiteSpace(value?.ToString()))
                return (NotificationType)int.Parse(value.ToString());

            return NotificationType.Unknown;
        }

        public async Task<bool> RegisterNotificationUser(NotificationUser notificationUser)
        {
            var url = string.Format("{0}notificaciones/usuarios", Settings.UrlBase);
            var key = await secureStorageService.GetOneSignalUserKey();
            var response = await requestProvider.PostAsync<ApiResponse<object>, NotificationUser>(url, notificationUser, key, string.Empty, KeyParamName);

            if (!IsSuccess(response))
                return false;

            // Tags go out only after the API reported success; on failure the device tags are left
            // as they were.
            RegisterOneSignalTags(BuildTags(notificationUser.Subscriptions, notificationUser.Frequencies));
            return true;
        }

        public async Task<bool> RegisterUserDevice(string appUserId, string oneSignalUserId, string appId)
        {
            // The user id is escaped as one path segment; a null id makes Uri.EscapeDataString
            // throw before any request.
            var url = string.Format("{0}notificaciones/usuarios/{1}/dispositivos", Settings.UrlBase, Uri.EscapeDataString(appUserId));
            var key = await secureStorageService.GetOneSignalUserKey();
            var device = new DeviceInfo { OneSignalUserId = oneSignalUserId, AppId = appId };
            var response = await requestProvider.PostAsync<ApiResponse<object>, DeviceInfo>(url, device, key, string.Empty, KeyParamName);

            return IsSuccess(response);
        }

        /// <summary>
        /// Null when the API does not know the user.
        /// </summary>
        public async Task<NotificationUser> GetNotificationUser(string appUserId)
        {
            var url = string.Format("{0}notificaciones/usuarios/{1}", Settings.UrlBase, Uri.EscapeDataString(appUserId));
            var key = await secureStorageService.GetOneSignalUserKey();
            var response = await requestProvider.GetAsync<ApiResponse<NotificationUser>>(url, key, null, KeyParamName);

            return IsSuccess(response) ? response.ObjectResponse : null;
        }

        /// <summary>
        /// Saves the configuration for the stored app user, then moves the device's tags from the
        /// old subscriptions to the new configuration.
        /// </summary>
        public async Task<bool> UpdateNotificationsConfiguration(NotificationsConfiguration notificationsConfiguration, List<Subscription> oldSubscriptions)
        {
            var appUserId = await secureStorageService.GetAppUserId();
            // A missing app user id becomes an empty path segment, since Uri.EscapeDataString
            // throws on null.
            var url = string.Format("{0}notificaciones/usuarios/{1}/configuracion", Settings.UrlBase, Uri.EscapeDataString(appUserId ?? string.Empty));
            var key = await secureStorageService.GetOneSignalUserKey();
            var response = await requestProvider.PostAsync<ApiResponse<object>, NotificationsConfiguration>(url, notificationsConfiguration, key, string.Empty, KeyParamName);

            if (!IsSuccess(response))
                return false;

            // Only area ids are deleted here; the Frequency key is left to the SendTags below,
            // which replaces it when the new configuration has a frequency. An area kept in the
            // new configuration is deleted and then sent again.
            if (oldSubscriptions != null && oldSubscriptions.Any())
                OneSignal.Current.DeleteTags(oldSubscriptions.Select(s => s.Id).ToList());

            RegisterOneSignalTags(BuildTags(notificationsConfiguration.Subscriptions, notificationsConfiguration.Frequencies));
            return true;
        }

        public async Task<List<Subscription>> GetTags()
        {
            var url = string.Format("{0}notificaciones/tags", Settings.UrlBase);
            var key = await secureStorageService.GetOneSignalUserKey();
            var response = await requestProvider.GetAsync<ApiResponse<List<Subscription>>>(url, key, null, KeyParamName);

            // Never null: a failed response or a missing list both give an empty list. Exceptions
            // from the request provider are not caught here.
            return IsSuccess(response) ? response.ObjectResponse ?? new List<Subscription>() : new List<Subscription>();
        }

        public async Task<List<Frequency>> GetFrequencies()
        {
            var url = string.Format("{0}notificaciones/frecuencias", Settings.UrlBase);
            var key = await secureStorageService.GetOneSignalUserKey();
            var response = await requestProvider.GetAsync<ApiResponse<List<Frequency>>>(url, key, null, KeyParamName);

            return IsSuccess(response) ? response.ObjectResponse ?? new List<Frequency>() : new List<Frequency>();
        }

        public void RegisterOneSignalTags(IDictionary<string, string> tags)
        {
            OneSignal.Current.SendTags(tags);
        }

        /// <summary>
        /// Removes the frequency tag and every area tag the API offers. Offline, only the
        /// frequency tag can be named, and that alone stops the alerts.
        /// </summary>
        public async Task UnregisterOneSignalTags()
        {
            // The frequency key goes in first so it is still deleted when fetching the areas fails
            // offline.
            var keys = new List<string> { FrequencyTag };

            try
            {
                // A response that is not a success adds nothing, leaving only the frequency key;
                // exceptions other than NotConnectedException escape and skip DeleteTags.
                keys.AddRange((await GetTags()).Select(t => t.Id));
            }
            catch (NotConnectedException)
            {
            }

            OneSignal.Current.DeleteTags(keys);
        }

        public async Task SaveNotification(FenraRo.Models.Notification.Notification notification)
        {
            await DataBase.Instance.SaveNotificationAsync(notification);
        }

        public async Task<List<FenraRo.Models.Notification.Notification>> GetNotifications()
        {
            return await DataBase.Instance.GetNotificationsAsync();
        }

        private static bool IsSuccess<T>(ApiResponse<T> response)
        {
            // A null response, null meta or any status other than "success", in any letter case,
            // counts as failure.
            return string.Equals(response?.ResponseMeta?.Status, "success", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Same tags as at login: "Frequency" with the frequency id, and each area id as key and value.
        /// </summary>
        private static Dictionary<string, string> BuildTags(List<Subscription> subscriptions, List<Frequency> frequencies)
        {
            var tags = new Dictionary<string, string>();
            // Every frequency writes the same key, so the last one wins: frequencies with ids 1
            // and 3 give Frequency = "3". A null list adds nothing.
            frequencies?.ForEach(f => tags[FrequencyTag] = f.Id.ToString());
            // Each area id is both key and value, so ids "it" and "ventas" give it=it and
            // ventas=ventas; a repeated id collapses into one tag.
            subscriptions?.ForEach(s => tags[s.Id] = s.Id);
            return tags;
        }
    }
}
