/*
 * Start page that offers login, sign-up or exploring without an account. LoginCommand and
 * SignUpCommand only navigate. ExploreCommand fetches a token from the authentication service and
 * stores it through the secure storage service. It then opens the tabbed main page and removes the
 * back stack.
 */
using FenraRo.Exceptions;
using FenraRo.Helpers;
using FenraRo.Models;
using FenraRo.Services.Authentication;
using FenraRo.Services.SecureStorageService;
using FenraRo.ViewModels.Base;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenraRo.ViewModels
{
    public class HomeViewModel : ViewModelBase
    {
        IAuthenticationService authenticationService;
        private ISecureStorageService secureStorageService;

        /// <summary>
        /// Commands are built on each read. Login and Explore use IsNotBusy as their can-execute
        /// check; Sign up has none.
        /// </summary>
        public ICommand LoginCommand => new Command(() => NavigationService.NavigateToAsync<LoginViewModel>(null, false), () => IsNotBusy);
        public ICommand SignUpCommand => new Command(() => NavigationService.NavigateToAsync<SignUpViewModel>(null, false));
        public ICommand ExploreCommand => new Command(async () =>
        {
            try
            {
                IsBusy = true;
                // The token is fetched and stored before any navigation. If either call throws, no
                // page is opened and the user stays here.
                var token = await authenticationService.GetToken();
                await secureStorageService.UpdateAccessToken(token);

                // false is passed as the navigation data for the tabbed page.
                await NavigationService.NavigateToAsync<MenuTabbedViewModel>(false, false);
                // Called only after navigation completes, so it acts on a stack that already holds
                // the tabbed page.
                await NavigationService.RemoveBackStackAsync();
            }
            catch (NotConnectedException)
            {
                await DialogService.ShowAlertAsync("Comprueba tu conexión a la red y vuelva a intentarlo", "Sin conexión", "Entendido");
            }
            catch (Exception exception)
            {
                await ShowGenericError(exception);
            }
            finally
            {
                // Reached on every path, so a failure leaves these commands enabled.
                IsBusy = false;
            }
        }, () => IsNotBusy);

        public HomeViewModel(IAuthenticationService authenticationService,
                ISecureStorageService secureStorageService)
        {
            this.authenticationService = authenticationService;
            this.secureStorageService = secureStorageService;
        }
        public override Task InitializeAsync(object navigationData)
        {
            // Reset each time this page initializes, before the base initialization runs.
            Settings.Exploring = false;
            return base.InitializeAsync(navigationData);
        }
    }
}
