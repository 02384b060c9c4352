/*
 * Backs the profile screen. Each time the screen appears, it loads the stored postulant from the
 * local database and reads the app version and build into properties that raise change
 * notifications. Its commands open the applications, profile info and about screens, open a web
 * profile page through the system launcher, or log out. Logout uses the injected notification
 * service to remove push tags, then navigates home.
 */
using FenraRo.DAL;
using FenraRo.ViewModels.Base;
using FenraRo.Views;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using FenraRo.Models;
using Xamarin.Forms;
using Xamarin.Essentials;
using Newtonsoft.Json;
using FenraRo.Services;
using Plugin.Settings.Abstractions;
using FenraRo.Services.Notification;
using FenraRo.Helpers;


namespace FenraRo.ViewModels
{
    public class ProfileViewModel : ViewModelBase
    {
        private Postulant _postulant;
        public Postulant Postulant
        {
            get => _postulant;
            set
            {
                // The static Equals treats two nulls or the same instance as equal, so reassigning
                // the same postulant on a later appearance raises no change event.
                if (Equals(_postulant, value))
                {
                    return;
                }

                _postulant = value;
                OnPropertyChanged();
            }
        }

        private string _currentVersion;
        public string CurrentVersion
        {
            get => _currentVersion;
            set
            {
                // Ordinal comparison means only an exact character match, or both null, skips the
                // notification.
                if (string.Equals(_currentVersion, value, StringComparison.Ordinal))
                {
                    return;
                }

                _currentVersion = value;
                OnPropertyChanged();
            }
        }

        private string _currentBuild;
        public string CurrentBuild
        {
            get => _currentBuild;
            set
            {
                if (string.Equals(_currentBuild, value, StringComparison.Ordinal))
                {
                    return;
                }

                _currentBuild = value;
                OnPropertyChanged();
            }
        }

        private INotificationService notificationService;

        /// <summary>
        /// Each read of a command property builds a new Command, and the navigation task is not
        /// awaited, so its exceptions are not handled here.
        /// </summary>
        public ICommand MyApplicationsCommand => new Command(() => NavigationService.NavigateToAsync<MyApplicationsViewModel>());
        public ICommand ProfileInfoCommand => new Command(() => NavigationService.NavigateToAsync<ProfileInfoViewModel>());
        public ICommand AboutCommand => new Command(() => NavigationService.NavigateToAsync<AboutPageViewModel>());
        /// <summary>
        /// Logout catches its own exceptions, so this command does not rethrow them.
        /// </summary>
        public ICommand LogoutCommand => new Command(async () => await Logout());
        public ICommand WebProfileCommand => new Command(() => Launcher.OpenAsync($"https://jobs.example/mi-cuenta/mis-datos-personales"));

        //Constructor
        public ProfileViewModel(INotificationService notificationService)
        {
            this.notificationService = notificationService;
        }

        //Al aparecer
        public override async Task OnAppearing()
        {
            // This runs on every appearance, not once in InitializeAsync, so the postulant is read
            // again each time the screen is shown.
            Postulant = await DataBase.Instance.GetDBPostulant();
            CurrentVersion = VersionTracking.CurrentVersion;
            CurrentBuild = VersionTracking.CurrentBuild;
            await base.OnAppearing();
        }

        //Inicializar
        public override async Task InitializeAsync(object navigationData)
        {
            // The navigation data is only passed to the base class.
            await base.InitializeAsync(navigationData);
        }

        //Cerrar Sesión
        public async Task Logout()
        {
            // The session settings are cleared before the database switch, push tag removal and
            // navigation. If any step throws, the later steps are skipped and the error is shown.
            try
            {
                Settings.IsLoggedIn = false;
                Settings.PostulantId = string.Empty;
                Settings.Exploring = false;
                Settings.UserName = string.Empty;
                DataBase.Instance.ChangeDatabase();
                await notificationService.UnregisterOneSignalTags();
                await NavigationService.NavigateToAsync<HomeViewModel>();
                // This runs after the home navigation, so the pages behind home are removed from
                // the back stack.
                await NavigationService.RemoveBackStackAsync();
            }
            catch (Exception exception)
            {
                await ShowGenericError(exception);
            }
        }
    }
}
