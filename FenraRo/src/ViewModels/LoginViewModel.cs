/*
 * Signs a user in and routes them to the right first screen. LoginCommand runs Login, which checks
 * the input and calls the authentication service. When a Postulant comes back, OnLoginSuccess
 * stores the user name and id and shows the terms popup if needed. ContinueLogin then sets
 * Settings, caches the postulant and applications through DataBase.Instance, and fetches the
 * notification user. It goes to MenuTabbed when that user has both subscriptions and frequencies,
 * and to onboarding otherwise, registering this device on the way if it is not listed. The static
 * Settings and the shared DataBase.Instance hold the state that outlives this view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using FenraRo.DAL;
using FenraRo.DependencyServices;
using FenraRo.Exceptions;
using FenraRo.Helpers;
using FenraRo.Models;
using FenraRo.Models.Notification;
using FenraRo.Resources;
using FenraRo.Services;
using FenraRo.Services.Authentication;
using FenraRo.Services.Notification;
using FenraRo.Services.SecureStorageService;
using FenraRo.Services.TermsAndConditionsService;
using FenraRo.ViewModels.Base;
using FenraRo.Views;
using Xamarin.Forms;

namespace FenraRo.ViewModels
{
    public class LoginViewModel : ViewModelBase
    {
        /// <summary>
        /// Written to secure storage by UpdateNotificationUserKey whenever the stored key is
        /// missing or different.
        /// </summary>
        private const string NotificationsSubscriptionKey = "<notifications-subscription-key>";

        /// <summary>
        /// Taken from the Xamarin.Forms DependencyService in the constructor rather than passed in.
        /// ContinueLogin uses it for the device identifier that becomes AppId.
        /// </summary>
        private readonly IDeviceInfo deviceInfo;
        private readonly IApplicationService applicationService;
        private readonly IAuthenticationService authenticationService;
        private INotificationService notificationService;
        private ISecureStorageService secureStorageService;
        private ITermsAndConditionsService termsAndConditionsService;

        public ICommand FBSignInCommand;

        private string userName;
        public string UserName
        {
            get => userName;
            set
            {
                if (userName == value) return;
                userName = value;
                OnPropertyChanged(nameof(UserName));
            }
        }

        private string password;
        public string Password
        {
            get => password;
            set
            {
                if (password == value) return;
                password = value;
                OnPropertyChanged(nameof(Password));
            }
        }

        /// <summary>
        /// Reads Settings.Exploring on every read and raises no change notification of its own, so
        /// a binding sees a new value only when it reads the property again.
        /// </summary>
        public bool NotExploring
        {
            get { 
                return !Settings.Exploring;
            }
        }

        public static string MessageFromNotification = "";

        /// <summary>
        /// Each read builds a new Command, and the pop is started without being awaited. The other
        /// command properties below follow the same pattern.
        /// </summary>
        public ICommand BackCommand
        {
            get
            {
                return new Command(() => {
                    NavigationService.PopAsync(false);
                });
            }
        }

        /// <summary>
        /// Runs Login. CanExecute is tied to IsNotBusy, and a fresh Command is built on each read
        /// of this property.
        /// </summary>
        public ICommand LoginCommand => new Command(async () => await Login(), () => IsNotBusy);

        public ICommand SignUpCommand
        {
            get
            {
                return new Command(() => {
                    NavigationService.NavigateToAsync<SignUpViewModel>(null, false);
                });
            }
        }

        /// <summary>
        /// Opens the password-change page outside the app through the Xamarin.Essentials Launcher.
        /// The returned task is not awaited.
        /// </summary>
        public ICommand ChangePasswordCommand
        {
            get
            {
                return new Command(() => {
                    Xamarin.Essentials.Launcher.OpenAsync("https://jobs.example/home/login");
                });
            }
        }

        public ICommand ForgotPasswordCommand
        {
            get
            {
                return new Command(() => {
                    NavigationService.NavigateToAsync<ForgotPasswordViewModel>(null, false);
                });
            }
        }


        public LoginViewModel(IAuthenticationService authenticationService, INotificationService notificationService, ISecureStorageService secureStorageService, IApplicationService applicationService, ITermsAndConditionsService termnsAndConditionsService)
        {
            this.applicationService = applicationService;
            this.termsAndConditionsService = termnsAndConditionsService;
            this.authenticationService = authenticationService;
            this.notificationService = notificationService;
            this.secureStorageService = secureStorageService;
            deviceInfo = DependencyService.Get<IDeviceInfo>();

        }

        public override Task InitializeAsync(object navigationData)
        {
            return base.InitializeAsync(navigationData);
        }

        async Task Login()
        {
            try
            {
                // Set before the input check. The early return below still goes through finally,
                // which clears the flag.
                IsBusy = true;

                // Values made only of whitespace count as empty. For example, a user name of three
                // spaces shows the alert and makes no network call.
                if (string.IsNullOrWhiteSpace(UserName) || string.IsNullOrWhiteSpace(Password))
                {
                    await DialogService.ShowAlertAsync("Debes ingresar nombre de usuario y contraseña para iniciar sesión", null, "OK");
                    return;
                }
                        
                // A result without a Postulant is treated as wrong credentials. A null result
                // throws on the next line and ends in the generic catch.
                Records records = await authenticationService.Login(UserName, Password);
                Postulant postulant = records.Postulant;

                if (postulant != null)
                {
                    await OnLoginSuccess(records, postulant);
                }
                else
                {
                    await DialogService.ShowAlertAsync("Usuario y/o contraseña incorrecta", "Error", "OK");
                }
            }
            catch (NotConnectedException)
            {
                await DialogService.ShowAlertAsync("Comprueba tu conexión a la red y vuelva a intentarlo", "Sin conexión", "Entendido");
            }
            catch (Exception ex)
            {
                // Every failure other than NotConnectedException is logged and shown through
                // ShowGenericError. This includes exceptions from the awaited OnLoginSuccess
                // chain.
                LoggerService.LogError(ex);
                await ShowGenericError(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async Task OnLoginSuccess(Records records, Postulant postulant)
        {
            // The null-conditional chain stores null when any level is missing instead of
            // throwing.
            Settings.UserName = records?.User?.User?.Name;
            // Runs before the user id is stored and before ContinueLogin writes the postulant and
            // applications, so those writes come after this call.
            DataBase.Instance.ChangeDatabase();
            // Has no null checks: a record without User throws here, and the exception reaches
            // Login's generic catch.
            string userId = records.User.Id_User;
            await secureStorageService.UpdateAppUserId(userId);

            // Only the WithoutAnswer state shows the popup. Any other answer goes straight to
            // ContinueLogin.
            if (await IsTermsAndConditionsWithoutAnswer(postulant))
            {
                TermsAndConditions termnsAndConditions = await termsAndConditionsService.GetTermsAndConditions();

                // ContinueLogin runs inside the popup's result callback after the answer is sent,
                // whatever that answer is. So a user who declines still completes the login steps.
                await NavigationService.NavigateToPopupWithResultAsync<TermsAndConditionsViewModel, bool>(async (acceptance) =>
                {
                    await UpdateTermnsAndConditions(postulant, acceptance);
                    await ContinueLogin(postulant, userId);
                },
                termnsAndConditions);  
            }
            else
            {
                await ContinueLogin(postulant, userId);
            }
        }

        private async Task UpdateTermnsAndConditions(Postulant postulant, bool acceptance)
        {
            await termsAndConditionsService.UpdateTermsAndConditions(postulant.PostulantId, acceptance);
        }

        private async Task ContinueLogin(Postulant postulant, string userId)
        {
            // These flags and the postulant id are stored before the network calls below. Nothing
            // here undoes them if a later step throws.
            Settings.IsLoggedIn = true;
            Settings.Exploring = false;
            Settings.PostulantId = postulant.PostulantId;
            await UpdateNotificationUserKey();

            // The device identifier becomes the AppId of any DeviceInfo registered or added below.
            string appId = deviceInfo.GetDeviceIdentifier();

            // Save profile in db
            await DataBase.Instance.SavePostulantAsync(postulant);

            // A user the API does not know gives null, and that sends the user to onboarding with
            // a fresh notification user; a failed lookup throws and ends in the error alert.
            NotificationUser notificationUser = await GetNotificationUser(userId);

            // Fetched and cached locally before routing, whichever branch follows.
            var applications = await applicationService.GetApplications();
            await DataBase.Instance.AddApplications(applications);


            if (notificationUser != null)
            {
                List<Subscription> subscriptions = notificationUser.Subscriptions;
                List<Frequency> frequencies = notificationUser.Frequencies;
                // Set on the user from the API before either route uses it. Onboarding receives it
                // as navigation data.
                notificationUser.IsAlreadyRegistered = true;

                // Both lists must be non-empty to reach the menu. For example, two subscriptions
                // and no frequencies lead to onboarding.
                if (subscriptions != null && subscriptions.Count() > 0 && frequencies != null && frequencies.Count() > 0)
                {
                    await GoToMenuTabbed(userId, appId, notificationUser, subscriptions, frequencies);     
                }
                else
                {
                    await GoToOnBoardingFlow(userId, appId, notificationUser);
                }
            }
            else
            {
                await secureStorageService.UpdateAppUserId(userId);
                // Builds a new user with empty lists and this device as its only entry. It is
                // passed to onboarding as navigation data.
                notificationUser = new NotificationUser()
                {
                    AppUserId = userId,
                    Email = postulant.Email,
                    Subscriptions = new List<Subscription>(),
                    Frequencies = new List<Frequency>(),
                    Devices = new List<DeviceInfo>()
                };

                // The device is only added locally. This branch makes no RegisterUserDevice call.
                notificationUser.Devices.Add(new DeviceInfo { OneSignalUserId = Settings.OneSignalAppInDeviceId, AppId = appId });

                await NavigationService.NavigateToAsync<OnBoarding.OnBoardingViewModel>(notificationUser, false);
                await NavigationService.RemoveBackStackAsync();
            }
        }

        /// <summary>
        /// A failure is passed on, so it is not taken for a user who does not exist.
        /// </summary>
        private async Task<NotificationUser> GetNotificationUser(string userId)
        {
            try
            {
                return await notificationService.GetNotificationUser(userId);
            }
            catch (Exception)
            {
                throw;
            }
        }

        private async Task GoToMenuTabbed(string userId, string appId, NotificationUser user, List<Subscription> subscriptions, List<Frequency> frequencies)
        {
            var tags = new Dictionary<string, string>();
            // One "Frequency" tag: with more than one frequency, the last one is kept.
            frequencies.ForEach((f) => tags["Frequency"] = f.Id.ToString());
            // Each subscription uses its Id as both key and value; a repeated Id is kept once.
            subscriptions.ForEach((s) => tags[s.Id] = s.Id);
            // Example: frequencies with Ids 1 and 3 and subscriptions "a" and "b" give the tags
            // Frequency=3, a=a and b=b.
            notificationService.RegisterOneSignalTags(tags);

            // Registration is requested only when the current OneSignal id is not among the user's
            // devices. A false result leaves Devices unchanged, and navigation still goes ahead.
            if (!IsDeviceRegistered(user, Settings.OneSignalAppInDeviceId))
            {
                bool isRegisteredSuccess = await notificationService.RegisterUserDevice(userId, Settings.OneSignalAppInDeviceId, appId);
                if (isRegisteredSuccess)
                {
                   user.Devices.Add(new DeviceInfo { OneSignalUserId = Settings.OneSignalAppInDeviceId, AppId = appId });
                }
            }            

            await NavigationService.NavigateToAsync<MenuTabbedViewModel>(null, false);
            await NavigationService.RemoveBackStackAsync();
        }



        private async Task GoToOnBoardingFlow(string userId, string appId, NotificationUser user)
        {
            // Same registration rule as GoToMenuTabbed. Here the updated Devices list matters
            // because this user object is handed to onboarding.
            if (!IsDeviceRegistered(user, Settings.OneSignalAppInDeviceId))
            {
                bool isRegisteredSuccess = await notificationService.RegisterUserDevice(userId, Settings.OneSignalAppInDeviceId, appId);
                if (isRegisteredSuccess)
                {
                    user.Devices.Add(new DeviceInfo { OneSignalUserId = Settings.OneSignalAppInDeviceId, AppId = appId });
                }
            }

            await NavigationService.NavigateToAsync<OnBoarding.OnBoardingViewModel>(user, false);
            await NavigationService.RemoveBackStackAsync();
        }

        private async Task UpdateNotificationUserKey()
        {
            var key = await secureStorageService.GetOneSignalUserKey();
            // Writes only when nothing is stored or the stored key differs, so repeated logins
            // with the same key skip the write.
            if (string.IsNullOrEmpty(key) || !key.Equals(NotificationsSubscriptionKey))
            {
                await secureStorageService.UpdateOneSignalUserKey(NotificationsSubscriptionKey);
            }                
        }

        /// <summary>
        /// Matches only on OneSignalUserId. Entries with an empty id are never a match.
        /// </summary>
        private bool IsDeviceRegistered(NotificationUser user, string oneSignalUserId)
        {
            // Returns at the first match. An empty Devices list gives false, which leads the
            // callers to a registration call.
            foreach (var device in user.Devices)
            {
                if (!string.IsNullOrEmpty(device.OneSignalUserId) && device.OneSignalUserId.Equals(oneSignalUserId))
                {
                    return true;
                }
            }

            return false;
        }

        private async Task<bool> IsTermsAndConditionsWithoutAnswer(Postulant postulant)
        {
            // Awaits the service answer and compares it with WithoutAnswer. Any other enum value
            // gives false.
            return await termsAndConditionsService.IsTermsAndConditionsAnswered(postulant.PostulantId) == Models.Enums.TermsAndConditionsAnswerEnum.WithoutAnswer;
        }
    }
}
