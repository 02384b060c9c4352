/*
 * Sets up the app at startup and routes OneSignal push notifications into the app's notification
 * and navigation services. The constructor first registers dependencies and resolves the services
 * in InitApp, then starts OneSignal with handlers that use those services, and finally saves any
 * notifications passed in. Received notifications are turned into Notification models and saved
 * only on iOS, while opened notifications pick a view model by notification type and navigate to
 * it. Navigation itself is initialized only later, in OnStart.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Com.OneSignal;
using FenraRo.Services.LogService;
using FenraRo.Services.Notification;
using static FenraRo.Services.Notification.NotificationService;
using FenraRo.ViewModels.Base;
using FenraRo.Helpers;
using Com.OneSignal.Abstractions;
using Xamarin.Essentials;
using FenraRo.Services.Navigation;
using FenraRo.Models.Notification;
using FenraRo.ViewModels;
using Newtonsoft.Json;
using FenraRo.Models.DTO;
using FenraRo.Converters;

namespace FenraRo
{
    public partial class App : Application
    {
        #region Services
        /// <summary>
        /// Assigned in InitApp, so these fields stay null until the constructor has called it.
        /// </summary>
        private ILoggerService loggerService;
        private INotificationService notificationService;
        private INavigationService navigationService;
        #endregion

        public App(List<Notification> notificationList = null)
        {
            InitializeComponent();

            // Must run before OneSignal is started and before the loop below, because the
            // notification handlers and SaveNotification use the services resolved there.
            this.InitApp();

            // Auto-prompt off keeps the iOS permission prompt from showing during init, and the
            // in-focus option shows a system notification even while the app is in the foreground.
            OneSignal.Current.StartInit("YOUR_ONESIGNAL_APP_ID")
                .Settings(new Dictionary<string, bool>()
                {
                    { IOSSettingsKeys.SETTINGS_KEY_AUTOPROMPT, false },
                    { IOSSettingsKeys.SETTINGS_KEY_IN_APP_LAUNCH_URL, true },
                })
                .InFocusDisplaying(OSInFocusDisplayOption.Notification)
                .HandleNotificationReceived(OnHandleNotificationReceived)
                .HandleNotificationOpened(OnHandleNotificationOpened)
                .EndInit();

            OneSignal.Current.RegisterForPushNotifications();
            // The callback receives the OneSignal user id and push token once they are known.
            OneSignal.Current.IdsAvailable(OnIdsAvailable);

            // A null or empty list is skipped, so calling the constructor with no arguments saves
            // nothing.
            if (notificationList != null && notificationList.Any())
            {
                notificationList.ForEach(n =>
                {
                    notificationService.SaveNotification(n);
                });
            }
        }



        #region Initialization
        /// <summary>
        /// Dependencies are registered with the mock flag read from Settings, so the services
        /// resolved below depend on Settings.UseMocks.
        /// </summary>
        private async void InitApp()
        {
            // Init Versions
            VersionTracking.Track();

            // Is fake data loaded
            var isfakeData = Settings.UseMocks;
            Settings.UrlBase = "https://api-gateway.example/app/";
   
            // Init VM Locator
            ViewModelLocator.RegisterDependencies(isfakeData);

            // Init Services
            notificationService = ViewModelLocator.Resolve<INotificationService>();
            navigationService = ViewModelLocator.Resolve<INavigationService>();
            loggerService = ViewModelLocator.Resolve<ILoggerService>();
            loggerService.InitializeAnalytics();
        }

        /// <summary>
        /// Awaiting here delays navigation setup until the app starts, after the constructor has
        /// resolved navigationService.
        /// </summary>
        protected async override void OnStart()
        {
            base.OnStart();

            await this.InitNavigation();
        }

        private Task InitNavigation()
        {
            return navigationService.InitializeAsync();
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
        #endregion

        #region Methods
        /// <summary>
        /// Only iOS builds and saves a model here; on other platforms this handler leaves the
        /// notification unsaved.
        /// </summary>
        private void OnHandleNotificationReceived(OSNotification notification)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                Notification notificationData = new Notification
                {
                    Title = notification.payload.title,
                    Description = notification.payload.body,
                    Type = notificationService.GetNotificationType(notification)
                };

                // Each case reads its keys with the dictionary indexer, so a listed key must be in
                // additionalData; the ?. only covers a null value. Types without a case are saved
                // with only title, description and type.
                switch (notificationData.Type)
                {
                    case NotificationType.NewAdAvailable:
                        var adId = notification.payload.additionalData["AdId"]?.ToString();
                        var companyName = notification.payload.additionalData["CompanyName"]?.ToString();

                        notificationData.AdId = adId;
                        notificationData.CompanyName = companyName;
                        break;
                    case NotificationType.SearchFilter:
                        var dates = notification.payload.additionalData["Dates"]?.ToString();
                        var areas = notification.payload.additionalData["Areas"]?.ToString();
                        // AvailableJobs is stored here, but the open handler does not pass it on
                        // when navigating.
                        var avJobs = notification.payload.additionalData["AvailableJobs"]?.ToString();

                        notificationData.Areas = areas;
                        notificationData.Dates = dates;
                        notificationData.AvailableJobs = avJobs;
                        break;
                    case NotificationType.Campaign:
                        var url = notification.payload.additionalData["Url"]?.ToString();
                        notificationData.Url = url;
                        break;
                }

                notificationService.SaveNotification(notificationData);
            }
        }

        /// <summary>
        /// On Android the navigation is sent to the main thread, and on other platforms it is
        /// awaited on the calling thread.
        /// </summary>
        private async void OnHandleNotificationOpened(OSNotificationOpenedResult result)
        {
            if (Device.RuntimePlatform == Device.Android)
            {
                Device.InvokeOnMainThreadAsync(() => { HandleNotificationOpenedNavigation(result); });
            }
            else
            {
                await HandleNotificationOpenedNavigation(result);
            }
        }

        /// <summary>
        /// The type picks the target: NewAdAvailable passes the ad id to the detail view,
        /// SearchFilter passes dates and areas in a DTO, and Campaign passes the URL to the browser
        /// view. Any other type leads to no navigation.
        /// </summary>
        private async Task HandleNotificationOpenedNavigation(OSNotificationOpenedResult result)
        {
            var notificationType = notificationService.GetNotificationType(result.notification);
            switch (notificationType)
            {
                case NotificationType.NewAdAvailable:
                    var adId = result.notification.payload.additionalData["AdId"]?.ToString();

                    await navigationService.NavigateToAsync<OpportunityDetailViewModel>(adId);
                    break;
                case NotificationType.SearchFilter:
                    var dates = result.notification.payload.additionalData["Dates"]?.ToString();
                    var areas = result.notification.payload.additionalData["Areas"]?.ToString();

                    var pushData = new PushNotificationFilterDTO
                    {
                        Dates = dates,
                        Areas = areas
                    };

                    await navigationService.NavigateToAsync<SearchResultViewModel>(pushData);
                    break;
                case NotificationType.Campaign:
                    var url = result.notification.payload.additionalData["Url"]?.ToString();

                    await navigationService.NavigateToAsync<OpenBrowserViewModel>(url);
                    break;
            }
        }

        /// <summary>
        /// Only the user id is stored; the push token is not used.
        /// </summary>
        private void OnIdsAvailable(string userID, string pushToken)
        {
            Settings.OneSignalAppInDeviceId = userID;
        }
        #endregion
    }
}
