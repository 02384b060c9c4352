/*
 * Requests a password-recovery email for the address the user types. UserEmail feeds
 * ButtonEnabled. PasswordRecoveryCommand runs PasswordRecovery, which asks the authentication
 * service to send the email, reports the outcome in a dialog and then pops back to the previous
 * page. Any exception shows an alert and leaves the user on this page.
 */
using FenraRo.Exceptions;
using FenraRo.Models;
using FenraRo.Services.Authentication;
using FenraRo.ViewModels.Base;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace FenraRo.ViewModels
{
    public class ForgotPasswordViewModel : ViewModelBase
    {
        string url = "https://jobs.example/home/login";
        public string Url
        {
            get => url;
            set
            {
                if (string.Equals(url, value))
                    return;
                url = value;
                OnPropertyChanged(nameof(Url));
            }
        }

        readonly IAuthenticationService authenticationService;

        string _userEmail;
        public string UserEmail
        {
            get => _userEmail;
            set
            {
                if (string.Equals(_userEmail, value))
                    return;
                _userEmail = value;
                // ButtonEnabled is computed from UserEmail and has no setter, so this notice is
                // what updates the button.
                OnPropertyChanged(nameof(ButtonEnabled));
                OnPropertyChanged(nameof(UserEmail));
            }
        }
        /// <summary>
        /// Whitespace-only input counts as empty: "  " disables the button and "a" enables it. No
        /// email format check is made here.
        /// </summary>
        public bool ButtonEnabled =>
           !(string.IsNullOrWhiteSpace(UserEmail));

        public ICommand BackCommand => new Command(() => NavigationService.PopAsync(false));
        public ICommand PasswordRecoveryCommand => new Command(async () => await PasswordRecovery());

        public ForgotPasswordViewModel(IAuthenticationService authenticationService)
        {
            this.authenticationService = authenticationService;
        }
        async Task PasswordRecovery()
        {
            try
            {
                IsBusy = true;
                // The typed email is passed as entered, without trimming. The boolean result only
                // picks which dialog is shown.
                var recoveryMailSent = await authenticationService.ForgotPasswordWeb(UserEmail);
                if (recoveryMailSent)
                {
                    await DialogService.ShowAlertAsync("El email fue enviado a la casilla de correo proporcionada. El proceso puede demorar unos minutos, disculpe la demora.", "Recuperar Contraseña", "OK");
                }
                else
                {
                    await DialogService.ShowAlertAsync("El email no pudo ser enviado. Por favor intente más tarde, disculpe la molestia.", "Error", "OK");
                }
                // Reached after either dialog, so the page closes on success and on a false result
                // alike. An exception skips this step and keeps the page open for another try.
                await NavigationService.PopAsync(false);
            }
            catch (NotConnectedException e)
            {
                await DialogService.ShowAlertAsync("Comprueba tu conexión a la red y vuelva a intentarlo", "Sin conexión",
                                                    "Entendido");
            }
            catch (RequestProviderException e)
            {
                await DialogService.ShowAlertAsync(e.Message, "Error", "OK");
            }
            catch (BusinessLogicException e)
            {
                await DialogService.ShowAlertAsync(e.Message, "Error", "OK");
            }
            catch (Exception e)
            {
                await DialogService.ShowAlertAsync(e.Message, "Error", "OK");
            }
            finally
            {
                // Clears the busy flag on every path, including after the pop.
                IsBusy = false;
            }
        }
    }
}
