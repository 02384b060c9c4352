/*
 * Shows the user's notifications newest first and lets the user open one. The list is fetched from
 * INotificationService on appearing and on pull-to-refresh, and each load replaces the whole
 * collection. IsBusy covers a first load and the opening of a notification, while Refreshing
 * drives the refresh indicator. Opening a notification routes by its type to an ad detail page, a
 * filtered search, or an external browser.
 */
namespace FenraRo.ViewModels.Notifications
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using FenraRo.Models;
    using FenraRo.Models.DTO;
    using FenraRo.Models.Notification;
    using FenraRo.Services.Ad;
    using FenraRo.Services.Notification;
    using FenraRo.ViewModels.Base;
    using Xamarin.Forms;
    using Xamarin.Essentials;

    public class NotificationsViewModel : ViewModelBase
    {
        private INotificationService notificationService;
        private IAdService adService;

        private bool refreshing;
        
        public bool Refreshing
        {
            get => this.refreshing;
            set
            {
                if (this.refreshing == value)
                {
                    return;
                }

                this.refreshing = value;
                this.RaisePropertyChanged(() => Refreshing);
            }
        }

        /// <summary>
        /// Has no setter of its own, so the Notifications setter raises its change; it is true for
        /// both a null and an empty list.
        /// </summary>
        public bool ThereAreNoNotifications =>
            this.Notifications == null || !Notifications.Any();
        
        /// <summary>
        /// Each read builds a new Command, so a binding gets a fresh instance every time it reads
        /// the property.
        /// </summary>
        public ICommand RefreshCommand => new Command(async () => await Refresh());

        private ObservableCollection<Notification> notifications;
        public ObservableCollection<Notification> Notifications
        {
            get
            {
                return this.notifications;
            }
            set
            {
                if (Equals(this.notifications, value))
                {
                    return;
                }

                this.notifications = value;
                this.RaisePropertyChanged(() => ThereAreNoNotifications);
                this.RaisePropertyChanged(() => Notifications);
            }
        }

        public NotificationsViewModel(INotificationService notificationService, IAdService adService)
        {
            this.notificationService = notificationService;
            this.adService = adService;
        }

        public override Task InitializeAsync(object navigationData)
        {
            return base.InitializeAsync(navigationData);
        }
        
        public async Task Refresh()
        {
            // Refreshing is reset in finally, so the indicator stops even when loading fails and
            // the alert is shown.
            this.Refreshing = true;
            try
            {
                await LoadNotifications();
            }
            catch (Exception exception)
            {
                await this.DialogService.ShowAlertAsync("No se ha podido cargar las notificaciones", "Error", "OK");

            }
            finally
            {
                Refreshing = false;
            }
        }

        public override async Task OnAppearing()
        {
            try
            {
                // A first or empty load shows the busy state and is awaited. Later appearances
                // start a reload without awaiting it, so the page appears at once with the current
                // list.
                if (this.Notifications == null || this.Notifications.Count == 0)
                {
                    this.IsBusy = true;
                    await LoadNotifications();
                }
                else
                {
                    LoadNotifications();
                }
            }
            catch (Exception exception)
            {
                await this.DialogService.ShowAlertAsync("No se ha podido cargar las notificaciones", "Error", "OK");
            }
            finally
            {
                this.IsBusy = false;
            }

            // The base hook runs only after the first-load path has finished or failed.
            await base.OnAppearing();
        }

        private async Task<List<Notification>> LoadNotifications()
        {
            // Sorts by Date, newest first; items dated day 1, day 3 and day 2 are shown as day 3,
            // day 2, day 1.
            var notifications = new ObservableCollection<Notification>(
                (await notificationService.GetNotifications()).OrderByDescending(x => x.Date));
            
            // A new collection instance is assigned each time, so the setter's equality check
            // passes and both Notifications and ThereAreNoNotifications are raised.
            this.Notifications = notifications;

            // Returns a separate list copy; the callers in this class discard it.
            return notifications.ToList();
        }

        public async Task HandleNotificationOpenedNavigation(Notification notification)
        {
            try
            {
                this.IsBusy = true;
                // Types not listed here fall through, and only IsBusy is toggled.
                switch (notification.Type)
                {
                    case NotificationType.NewAdAvailable:
                        var adId = notification.AdId;
                        // The ad id itself is the navigation data for the opportunity detail page.
                        await NavigationService.NavigateToAsync<OpportunityDetailViewModel>(adId, false);
                        break;
                    case NotificationType.SearchFilter:
                        var dates = notification.Dates;
                        var areas = notification.Areas;
                        // Dates and areas from the push are packed into one DTO so the search
                        // results page receives them as a single navigation argument.
                        var filterPushObject = new PushNotificationFilterDTO
                        {
                            Dates = dates,
                            Areas = areas
                        };
                        await NavigationService.NavigateToAsync<SearchResultViewModel>(filterPushObject, false);
                        break;
                    case NotificationType.Campaign:
                        // External launch mode hands the campaign Url to the system browser
                        // instead of an in-app one.
                        await Browser.OpenAsync(notification.Url, BrowserLaunchMode.External);
                        break;
                }
            }
            catch(Exception exception)
            {
                await ShowGenericError(exception);
            }
            finally
            {
                this.IsBusy = false;
            }
        }
    }
}
