using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using FenraRo.Exceptions;
using FenraRo.Models;
using FenraRo.Models.Enums;
using FenraRo.Services;
using FenraRo.Services.HttpClient;
using FenraRo.Services.SecureStorageService;
using FenraRo.Services.TermsAndConditionsService;
using Xunit;

namespace FenraRo.Tests
{
    /// <summary>Explore as a guest, log in, terms, onboarding, sign up, forgot password.</summary>
    [Collection("device")]
    public class AccountJobsTests
    {
        /// <summary>
        /// Opens the login page, fills the email and password fields and submits. Tests put it in
        /// front of any run that needs Juan logged in.
        /// </summary>
        private static readonly string[] LoginJuan =
        {
            "tap Iniciar", "type email juan.perez@correo.example", "type Contrase Juan2024", "tap Iniciar"
        };

        /// <summary>
        /// Cuts the output from the last place the marker appears to the end, so asserts see only
        /// the latest screen of that kind; e.g. After("[A] x [A] y", "[A]") gives "[A] y". If the
        /// marker is absent, LastIndexOf returns -1 and Substring throws, which fails the test.
        /// </summary>
        private static string After(string screen, string marker) => screen.Substring(screen.LastIndexOf(marker, StringComparison.Ordinal));

        [Fact]
        public void GuestExploresTheTabsWithSearchCountsAndCannotGoBackHome()
        {
            // After tab 4 and then back, the asserts expect the guest tab bar with four tabs, the
            // login page, and back ending the app instead of returning home.
            var screen = DeviceSession.Run("tap Explorar", "tab 4", "back");

            Assert.Contains("Navigation ViewModel=MenuTabbedViewModel", screen);
            Assert.Contains("TABS 1 * | 2  | 3  | 4 \n", screen);
            Assert.Contains("Todos\n36\noportunidades", screen);
            Assert.Contains("[LoginView]", screen);
            // Trailing separator dashes and newlines are trimmed and one newline is added back, so
            // the check holds however the output ends after the closing message.
            Assert.EndsWith("(the app has closed)\n", screen.TrimEnd('-', '\n') + "\n");

            // With no server to answer, exploring shows the error and can be tried again.
            var offline = DeviceSession.RunIn(DeviceSession.NewHome("http://127.0.0.1:1"), "tap Explorar", "tap Explorar");
            Assert.DoesNotContain("CRASH", offline);
            // Three parts from the split mean the error alert appeared exactly twice, once for
            // each tap on Explorar, so the retry failed the same way instead of crashing.
            Assert.Equal(3, offline.Split("ALERT Error: Ha ocurrido un error inesperado").Length);
        }

        [Fact]
        public void LoginRefusesBlankAndWrongThenOpensTheUserTabsAlsoAfterARestart()
        {
            // Both runs use one install, so the second run is a restart that finds the saved
            // session.
            var home = DeviceSession.NewHome();
            // María's alerts are kept with two frequencies: one frequency tag is sent.
            using (var http = new HttpClient())
                http.PostAsync(DeviceSession.ServerOf(home) + "/app/notificaciones/usuarios/701/configuracion", new StringContent(
                    "{\"suscripciones\":[{\"id\":\"salud\"}],\"frecuencias\":[{\"id\":1},{\"id\":2}]}", Encoding.UTF8, "application/json")).Wait();
            // The first tap opens login and the second submits blank fields; then a wrong password
            // is tried, then the right one.
            var screen = DeviceSession.RunIn(home, "tap Iniciar", "tap Iniciar",
                "type email maria.fernandez@correo.example", "type Contrase mala", "tap Iniciar",
                "type Contrase Clave123", "tap Iniciar", "tab 4", "tab 5");

            Assert.Contains("ALERT : Debes ingresar nombre de usuario y contraseña para iniciar sesión", screen);
            Assert.Contains("ALERT Error: Usuario y/o contraseña incorrecta", screen);
            Assert.Contains("TABS 1 * | 2  | 3  | 4  | 5 \n", screen);
            Assert.Contains("[NotificationsView]", screen);
            Assert.Contains("[ProfileView]", screen);
            // The name is looked for only after the last profile screen, so a match elsewhere in
            // the output does not count.
            Assert.Contains("María", After(screen, "[ProfileView]"));

            // A run with only "show" prints the screen the app opens with; a kept session goes
            // straight to the user's five tabs.
            var restart = DeviceSession.RunIn(home, "show");
            Assert.DoesNotContain("[HomeView]", restart);
            Assert.Contains("TABS 1 * | 2  | 3  | 4  | 5 \n", restart);
        }

        [Fact]
        public void TermsPopupPreviewsReadsMoreAndItsAnswerIsKeptByTheServer()
        {
            var home = DeviceSession.NewHome();
            // Juan logs in on a fresh install, opens the full terms with Leer and then refuses
            // them.
            var screen = DeviceSession.RunIn(home, LoginJuan.Concat(new[] { "tap Leer", "tap No acepto" }).ToArray());

            // The last popup is the one Leer opened, so it holds the full text without the Leer
            // más link. The preview, with its ellipsis, is looked for anywhere in the output.
            var popup = After(screen, "POPUP");
            Assert.StartsWith("POPUP  [TermsAndConditionsView]\nTransferencia de datos a terceros", popup);
            Assert.Contains("Nunca se comparten tu contraseña ni los datos de tu documento sin que te postules a un aviso con...\nLeer más", screen);
            Assert.Contains("Plazo de conservación", popup);
            Assert.DoesNotContain("Leer más", popup);
            // Refusing the terms still moves on to onboarding.
            Assert.Contains("[OnBoardingView]", After(screen, "[No acepto]"));

            // Asked again, the server has the answer: no popup on the next login.
            var again = DeviceSession.RunIn(home, new[] { "tab 5", "tap Cerrar" }.Concat(LoginJuan).ToArray());
            Assert.DoesNotContain("POPUP", again);
            Assert.Contains("[OnBoardingView]", again);
        }

        [Fact]
        public void OnboardingTakesThreeAreasAndOneFrequencyThenTheNextLoginGoesToTheTabs()
        {
            var home = DeviceSession.NewHome();
            // Areas take three choices: 1, 2 and 3 are taken, 4 is refused, 3 is unselected,
            // Limpiar clears them, then 1, 2 and 5 are taken and 6 is refused. Frequencies keep
            // one choice, so selecting 1 after 2 leaves only 1.
            var screen = DeviceSession.RunIn(home, LoginJuan.Concat(new[]
            {
                "tap [Acepto]", "select 1", "select 2", "select 3", "select 4", "select 3", "tap Limpiar",
                "select 1", "select 2", "select 5", "select 6", "tap Siguiente", "select 2", "select 1", "tap Guardar",
            }).ToArray());

            // The chunks between separator lines are indexed so that shown[0] is the start and
            // shown[i] follows command i. The four login commands plus Acepto give shown[5], and
            // select 4, the ninth command, gives shown[9].
            var shown = screen.Split("----------------------------------------\n", StringSplitOptions.RemoveEmptyEntries);
            Assert.Contains("Hola Juan", shown[5]);
            // A fourth area is refused, a selected one can be unselected, clean clears all.
            Assert.Contains("3. Ventas y Atención al Cliente | (ic_check.png)\n  4. Marketing y Comunicación\n", shown[9]);
            Assert.Contains("1. Tecnología e Innovación | (ic_check.png)\n  2. Administración y Finanzas | (ic_check.png)\n  3. Ventas y Atención al Cliente\n", shown[10]);
            Assert.DoesNotContain("ic_check", shown[11]);
            Assert.Contains("5. Salud | (ic_check.png)\n  6. Logística y Operaciones\n", shown[15]);
            // One frequency stays selected.
            Assert.Contains("1. Diaria | (ic_check.png)\n  2. Semanal\n", shown[18]);
            Assert.Contains("Navigation ViewModel=NotificationsSuccessfullyConfiguredViewModel", shown[19]);
            Assert.Contains("TABS 1 * | 2  | 3  | 4  | 5 \n", shown[19]);

            // On the same install, tab 5 and Cerrar come before LoginJuan, so the next login is
            // checked with onboarding already saved.
            var again = DeviceSession.RunIn(home, new[] { "tab 5", "tap Cerrar" }.Concat(LoginJuan).ToArray());
            Assert.DoesNotContain("[OnBoardingView]", again);
            // Only the screens after the last move to the tab bar are checked.
            Assert.Contains("TABS 1 * | 2  | 3  | 4  | 5 \n", After(again, "Navigation ViewModel=MenuTabbedViewModel"));
        }

        [Fact]
        public void SignUpAndForgotPasswordShowTheirWebPagesAndBackReturns()
        {
            // Each page must show its web address. Back from sign-up must return home and back
            // from forgot password must return to login, each checked after that page's last
            // appearance.
            var screen = DeviceSession.Run("tap Registrarme", "back", "tap Iniciar", "tap Olvidaste", "back");

            Assert.Contains("[SignUpView]", screen);
            Assert.Contains("WEB https://trabajo.example/registro/", screen);
            Assert.Contains("[HomeView]", After(screen, "[SignUpView]"));
            Assert.Contains("[ForgotPasswordView]", screen);
            Assert.Contains("WEB https://jobs.example/home/login", screen);
            Assert.Contains("[LoginView]", After(screen, "[ForgotPasswordView]"));
        }

        [Fact]
        public void ForgotPasswordSendsTheRecoveryForAKnownEmailRefusesAnUnknownOneAndReturnsToLogin()
        {
            // Three tries: a blank email, a known email, then an unknown one after opening the
            // page again from login.
            var screen = DeviceSession.Run("tap Iniciar", "tap Olvidaste", "tap [Recuperar contraseña]",
                "type email maria.fernandez@correo.example", "tap [Recuperar contraseña]",
                "tap Olvidaste", "type email nadie@correo.example", "tap [Recuperar contraseña]");

            // A blank email leaves the button disabled.
            Assert.Contains("ERROR nothing happens on tapping [Recuperar contraseña]", screen);
            // The alert line is followed directly by the login header, so the app returns to login
            // after either answer.
            Assert.Contains("ALERT Recuperar Contraseña: El email fue enviado a la casilla de correo proporcionada. " +
                "El proceso puede demorar unos minutos, disculpe la demora.\n==  [LoginView]", screen);
            Assert.Contains("ALERT Error: El email no pudo ser enviado. Por favor intente más tarde, disculpe la molestia.\n==  [LoginView]", screen);
        }

        [Fact]
        public async Task RequestProviderThrowsOnAnHttpErrorStatus()
        {
            // The shared in-process server has no such path; the exception must carry the 404
            // status.
            var error = await Assert.ThrowsAsync<RequestProviderException>(() =>
                new RequestProvider().GetAsync<ApiResponse<AuthResponse>>(DeviceSession.ServerAddress + "/app/no-such-path"));

            Assert.Equal(HttpStatusCode.NotFound, error.HttpStatusCode);
        }

        [Fact]
        public async Task AnAnswerWithNoDataGivesNoApplicationsAndTermsNotAccepted()
        {
            // Fake.Json is static and shared with SearchJobsTests. Parallelization is disabled for
            // the assembly, so no other test changes it while this one runs. This answer has meta
            // but no data.
            SearchJobsTests.Fake.Json = "{\"meta\":{\"status\":\"error\"}}";
            var requests = DispatchProxy.Create<IRequestProvider, SearchJobsTests.Fake>();
            var storage = DispatchProxy.Create<ISecureStorageService, SearchJobsTests.Fake>();

            // With no data, applications come back as an empty list and the terms answer as
            // NotAccepted, rather than as an exception.
            Assert.Empty(await new ApplicationService(requests, storage).GetApplications());
            Assert.Equal(TermsAndConditionsAnswerEnum.NotAccepted, await new TermsAndConditionsService(requests, storage).IsTermsAndConditionsAnswered("3001"));
        }
    }
}
