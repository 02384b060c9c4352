/*
 * Walks a user through choosing notification areas and a frequency, then saves them.
 * InitializeAsync loads the available areas (tags) and frequencies, resolves the notification
 * user, and marks that user's saved choices. These steps run in that order because marking needs
 * both lists to exist. Selection state lives in the IsSelected flag of each item in AllAreas and
 * AllFrequencies. After each change the list is replaced by a new ObservableCollection holding the
 * same items, so the setters raise the derived properties. Saving either updates an existing
 * registration or registers the user, then shows a success modal while the app moves to the tabbed
 * menu.
 */
namespace FenraRo.ViewModels.OnBoarding
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using FenraRo.Models.Notification;
    using FenraRo.Helpers;
    using FenraRo.Services.Notification;
    using FenraRo.Services.SecureStorageService;
    using FenraRo.ViewModels.Base;
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;

    public class OnBoardingViewModel : ViewModelBase
    {
        private readonly INotificationService notificationService;
        private readonly ISecureStorageService secureStorageService;
        /// <summary>
        /// Holds every area the service offers; the selected ones are the items whose IsSelected is
        /// true, not a separate list.
        /// </summary>
        private IList<Subscription> allAreas;
        private IList<Frequency> allFrequencies;
        private bool areasWereSelected;
        private Subscription selectedArea;
        private Frequency selectedFrequency;
        private NotificationUser notificationUser;
        private bool registerIsRequired;

        public IList<Subscription> AllAreas
        {
            get
            {
                return this.allAreas;
            }
            set
            {
                if (Equals(this.allAreas, value))
                {
                    return;
                }

                this.allAreas = value;
                // SelectedAreas, ThereAreSelectedAreas, SelectAreaEnabled and
                // CleanSelectedAreasCommand are all derived on read, so a new AllAreas is the only
                // point where bound views learn they changed.
                this.RaisePropertyChanged(() => SelectedAreas);
                this.RaisePropertyChanged(() => ThereAreSelectedAreas);
                this.RaisePropertyChanged(() => SelectAreaEnabled);
                this.RaisePropertyChanged(() => CleanSelectedAreasCommand);
                this.RaisePropertyChanged(() => AllAreas);
            }
        }

        /// <summary>
        /// Evaluated again on every read, and null while AllAreas is null.
        /// </summary>
        public IList<Subscription> SelectedAreas => AllAreas?.Where(a => a.IsSelected).ToList();

        public IList<Frequency> AllFrequencies
        {
            get
            {
                return this.allFrequencies;
            }
            set
            {
                if (Equals(this.allFrequencies, value))
                {
                    return;
                }

                this.allFrequencies = value;
                this.RaisePropertyChanged(() => ThereIsSelectedFrequency);
                this.RaisePropertyChanged(() => AllFrequencies);
            }
        }

        public bool ThereAreSelectedAreas => SelectedAreas != null && SelectedAreas.Count != 0;

        public bool ThereIsSelectedFrequency => AllFrequencies == null ? false : AllFrequencies.Any(f => f.IsSelected);

        /// <summary>
        /// Caps selection at three areas: with two selected this is true, with three it is false,
        /// which blocks adding a fourth but still allows removing one.
        /// </summary>
        public bool SelectAreaEnabled => SelectedAreas.Count < 3;

        public bool AreasWereSelected
        {
            get
            {
                return this.areasWereSelected;
            }

            set
            {
                if (this.areasWereSelected == value)
                {
                    return;
                }

                this.areasWereSelected = value;
                this.RaisePropertyChanged(() => AreasWereNotSelected);
                this.RaisePropertyChanged(() => AreasWereSelected);
            }
        }

        public bool AreasWereNotSelected => !AreasWereSelected;

        public Subscription SelectedArea
        {
            get
            {
                return this.selectedArea;
            }
            set
            {
                if (Equals(this.selectedArea, value))
                {
                    return;
                }

                this.selectedArea = value;
                // The toggle runs before SelectedArea itself is announced, so AllAreas is already
                // rebuilt when views react.
                this.OnSelectedAreaChanged();
                this.RaisePropertyChanged(() => SelectedArea);
            }
        }
        
        public Frequency SelectedFrequency
        {
            get
            {
                return this.selectedFrequency;
            }
            set
            {
                if (Equals(this.selectedFrequency, value))
                {
                    return;
                }

                this.selectedFrequency = value;
                this.OnSelectedFrequencyChanged();
                this.RaisePropertyChanged(() => SelectedFrequency);
            }
        }

        public NotificationUser NotificationUser
        {
            get
            {
                return this.notificationUser;
            }

            set
            {
                if (Equals(this.notificationUser, value))
                {
                    return;
                }

                this.notificationUser = value;
                this.RaisePropertyChanged(() => NotificationUser);
            }
        }

        /// <summary>
        /// Read from Settings on each get; no change notification is raised for it here.
        /// </summary>
        public string UserName => Settings.UserName;

        public bool RegisterIsRequired
        {
            get => this.registerIsRequired;
            set
            {
                if (this.registerIsRequired == value)
                {
                    return;
                }

                this.registerIsRequired = value;
                this.RaisePropertyChanged(() => RegisterIsRequired);
            }
        }

        public ICommand RegisterTagsCommand => new Command(async () => await RegisterTagsAndNavigate());

        /// <summary>
        /// Uses a direct cast, so a parameter that is not a Subscription throws
        /// InvalidCastException, while null sets SelectedArea to null and toggles nothing.
        /// </summary>
        public ICommand SelectedAreaCommand => new Command<object>((area) =>
            {
                this.SelectedArea = (Subscription) area;
            });

        public ICommand CleanSelectedAreasCommand => new Command(() => CleanSelectedAreas());

        /// <summary>
        /// Nothing in this class sets the flag back to false, so once set it stays true until the
        /// view model is recreated.
        /// </summary>
        public ICommand AreasWereSelectedCommand => new Command(() =>
        {
            AreasWereSelected = true;
        });
       
        public OnBoardingViewModel(INotificationService notificationService, ISecureStorageService secureStorageService)
        {
            this.notificationService = notificationService;
            this.secureStorageService = secureStorageService;
        }

        public override async Task InitializeAsync(object navigationData)
        {
            try
            {
                // Both catalogues are loaded before the user, because
                // LoadUserSubscriptionsAndFrequencies looks up the user's saved ids in them.
                await SetAllAreas();
                await SetAllFrequencies();
                await SetNotificationUser(navigationData);
                LoadUserSubscriptionsAndFrequencies();
                await base.InitializeAsync(navigationData);
            }
            catch (Exception exception)
            {
                // Any failure skips the remaining steps, including the base initialization, and
                // shows the generic error.
                await ShowGenericError(exception);
            }
        }

        private async Task SetAllFrequencies()
        {
            var frequencies = await notificationService.GetFrequencies();
            this.AllFrequencies = new ObservableCollection<Frequency>(frequencies);
        }

        public void OnSelectedFrequencyChanged()
        {
            if (this.SelectedFrequency != null)
            {
                // Keeps exactly one frequency selected by Id: with ids 1, 2 and 3, choosing 2
                // leaves only 2 selected. ForEach here is the Xamarin.Forms.Internals extension.
                this.AllFrequencies.ForEach(
                    f =>
                    {
                        if (f.Id == this.SelectedFrequency.Id)
                        {
                            f.IsSelected = true;
                        }
                        else
                        {
                            f.IsSelected = false;
                        }
                    });
                // Rebuilding with the same items makes the setter raise ThereIsSelectedFrequency.
                this.AllFrequencies = new ObservableCollection<Frequency>(this.AllFrequencies);
            }
        }

        private bool ThereIsFrequencyRegistered(NotificationUser user)
        {
            return user != null && user.Frequencies != null && user.Frequencies.Count > 0;
        }

        private async Task SetAllAreas()
        {
            var tags = await notificationService.GetTags();
            AllAreas = new ObservableCollection<Subscription>(tags);
        }
        
        public void OnSelectedAreaChanged()
        {
            if (this.SelectedArea != null)
            {
                // Single requires the chosen Id to match exactly one area; a missing or duplicated
                // Id throws.
                var selectedArea = this.AllAreas.Single(a => a.Id == this.SelectedArea.Id);
                // Toggles when below the cap or when deselecting: with three selected, tapping an
                // unselected area does nothing, and tapping a selected one clears it.
                if (SelectAreaEnabled || selectedArea.IsSelected)
                {
                    selectedArea.IsSelected = !selectedArea.IsSelected;
                    this.AllAreas = new ObservableCollection<Subscription>(AllAreas);
                }
            }
        }

        private void CleanSelectedAreas()
        {
            this.AllAreas.ForEach(a => a.IsSelected = false);
            // Re-wrapping after clearing makes the derived properties report no selection, and
            // SelectAreaEnabled becomes true again.
            this.AllAreas = new ObservableCollection<Subscription>(this.AllAreas);
        }

        private async Task SetNotificationUser(object navigationData)
        {
            // A user passed in through navigation is preferred; otherwise the user is fetched with
            // the stored app user id, and one the API does not know is registered as new.
            if (navigationData != null && navigationData is NotificationUser)
            {
                this.NotificationUser = navigationData as NotificationUser;
            }
            else
            {
                var appUserId = await secureStorageService.GetAppUserId();
                // A user the service returns null for becomes a new local user with only AppUserId
                // set, which RegisterTags later registers.
                this.NotificationUser = await notificationService.GetNotificationUser(appUserId) ?? new NotificationUser { AppUserId = appUserId };
            }
        }

        private void LoadUserSubscriptionsAndFrequencies()
        {
            if (NotificationUser != null)
            {
                if (ThereAreTagsRegistered(NotificationUser))
                {
                    this.NotificationUser.Subscriptions.ForEach(
                        (subscription) =>
                        {
                            // Saved subscriptions whose Id is not among the loaded areas are
                            // skipped rather than added.
                            var subscriptionArea = this.AllAreas.SingleOrDefault(a => a.Id == subscription.Id);
                            if (subscriptionArea != null)
                            {
                                subscriptionArea.IsSelected = true;
                            }
                        });
                    this.AllAreas = new ObservableCollection<Subscription>(this.AllAreas);
                }

                if (ThereIsFrequencyRegistered(NotificationUser))
                {
                    // Only one frequency is expected; with more saved, the first one is shown.
                    var selectedFrequency = this.NotificationUser.Frequencies.FirstOrDefault();
                    if (selectedFrequency != null)
                    {
                        var allSelectedFrequency = this.AllFrequencies.SingleOrDefault(f => f.Id == selectedFrequency.Id);
                        if (allSelectedFrequency != null)
                        {
                            allSelectedFrequency.IsSelected = true;
                        }
                        this.AllFrequencies = new ObservableCollection<Frequency>(this.AllFrequencies);
                    }
                }
            }
        }

        private async Task RegisterTagsAndNavigate()
        {
            // RegisterTags catches and reports its own errors, so navigation to home still happens
            // after a failed save.
            await RegisterTags();
            await NavigateToHome();
        }

        private async Task RegisterTags()
        {
            try
            {
                // Only areas flagged IsSelected are sent, which can be an empty list when nothing
                // is chosen.
                var selectedAreas = this.AllAreas.Where(subscriptions => subscriptions.IsSelected).ToList();
                var notificationsConfiguration = new NotificationsConfiguration
                {
                    Subscriptions = selectedAreas,
                    Frequencies = ThereIsSelectedFrequency ? AllFrequencies.Where(f => f.IsSelected).ToList() : new List<Frequency>()
                };

                // The user object is updated first, so RegisterNotificationUser sends the current
                // choices and the in-memory user matches what was saved.
                this.NotificationUser.Subscriptions = notificationsConfiguration.Subscriptions;
                this.NotificationUser.Frequencies = notificationsConfiguration.Frequencies;

                if (NotificationUser.IsAlreadyRegistered)
                {
                    // An existing registration is updated with the new configuration plus an empty
                    // second Subscription list.
                    await notificationService.UpdateNotificationsConfiguration(notificationsConfiguration, new List<Subscription>());
                }
                else
                {
                    await notificationService.RegisterNotificationUser(NotificationUser);
                }
            }
            catch (Exception exception)
            {
                await ShowGenericError(exception);
            }
        }

        private async Task NavigateToHome()
        {
            // Shows the success modal first. The tabbed menu navigation is then started beneath it
            // without being awaited, and the modal stays up for 3000 ms before it is closed and
            // RemoveBackStackAsync runs last.
            await NavigationService.NavigateToModalAsync<NotificationsSuccessfullyConfiguredViewModel>();
            NavigationService.NavigateToAsync<MenuTabbedViewModel>(null, false);
            await Task.Delay(3000);

            await NavigationService.NavigateBackModalAsync();

            await NavigationService.RemoveBackStackAsync();
        }

        private bool ThereAreTagsRegistered(NotificationUser user)
        {
            // Used before marking saved subscriptions, so a user with null or empty Subscriptions
            // leaves every area unselected.
            return user != null && user.Subscriptions != null && user.Subscriptions.Count > 0;
        }
    }
}
