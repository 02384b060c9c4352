/*
 * Covers the profile tab, logout and restart, the about page, and the Android side: dependency
 * services, renderers, locale mapping and the analytics logger. The UI tests feed command lists to
 * DeviceSession, usually after the Login commands, and inspect the printed screens. Tests that
 * need a restart reuse one home folder from NewHome across several RunIn calls. The other tests
 * build Android and Forms objects directly and check their properties or the captured console
 * output. Tests that change process-wide state, the culture or Console.Out, restore it in a
 * finally block.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using FenraRo.Android.DependencyServicesImplementation;
using FenraRo.Android.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace FenraRo.Tests
{
    [Collection("device")]
    public class ProfileAndAndroidJobsTests
    {
        /// <summary>
        /// Login commands for the user who has applications; LoggedIn puts them before a test's own
        /// commands.
        /// </summary>
        static readonly string[] Login = { "tap Iniciar Sesión", "type mail maria.fernandez@correo.example", "type ontrase Clave123", "tap Iniciar Sesión" };

        /// <summary>
        /// Copies into a new list, so the shared Login array is never changed.
        /// </summary>
        static string[] LoggedIn(params string[] commands)
        {
            var all = new List<string>(Login);
            all.AddRange(commands);
            return all.ToArray();
        }

        /// <summary>
        /// The marker has a single space after ==, so it is looser than the two-space marker of the
        /// other test classes. It throws when no header was printed.
        /// </summary>
        static string Last(string screen) => screen.Substring(screen.LastIndexOf("== ", StringComparison.Ordinal));

        [Fact]
        public void ProfileTabShowsTheUserAndOpensApplicationsAccountDataAndTheWebProfile()
        {
            // Opens the applications list and its second entry, goes back twice, opens account
            // data and its edit button, goes back and opens the web profile. Every step is checked
            // in one combined output.
            var screen = DeviceSession.Run(LoggedIn("tab 5", "tap Mis Postulaciones", "select 2",
                "back", "back", "tap Datos de cuenta", "tap Modificar", "back", "tap Mi Perfil"));

            // The tab line marks the selected tab with an asterisk, here tab 5.
            Assert.Contains("[ProfileView] ==\nTABS 1  | 2  | 3  | 4  | 5 *\nPerfil de Usuario\n(maria-fernandez.jpg)\nMaría", screen);
            Assert.Contains("  1. Desarrollador Mobile Xamarin | Andes Software", screen);
            Assert.Contains("Hace 20 horas", screen);
            Assert.Contains("  2. Analista de Créditos | Banco del Plata", screen);
            Assert.Contains("Hace 2 días", screen);
            // Selecting an application logs navigation to the opportunity detail.
            Assert.Contains("Navigation ViewModel=OpportunityDetailViewModel", screen);
            Assert.Contains("[ProfileInfoView] ==", screen);
            Assert.Contains("Nombre\nMaría\nApellido\nFernández\nEmail\nmaria.fernandez@correo.example", screen);
            // Both web pages open in the external browser rather than inside the app.
            Assert.Contains("BROWSER https://jobs.example/home/login", screen);
            Assert.Contains("BROWSER https://jobs.example/mi-cuenta/mis-datos-personales", screen);
        }

        [Fact]
        public void MyApplicationsOfAUserWithNoneShowTheEmptyMessage()
        {
            // A second user with no applications logs in, accepts the terms and goes through two
            // selection steps before the tabs appear.
            var screen = DeviceSession.Run("tap Iniciar Sesión", "type mail juan.perez@correo.example", "type ontrase Juan2024",
                "tap Iniciar Sesión", "tap Acepto", "select 1", "tap Siguiente", "select 1", "tap Guardar", "tab 5", "tap Mis Postulaciones");

            Assert.Contains("Perfil de Usuario\n(Default.png)\nJuan", screen);
            // Last limits the check to the final screen, so the empty message must be on the list
            // page itself.
            Assert.Contains("[MyApplicationsView] ==\n[(ic_back_nav_white.png)]\nMis Postulaciones\nAún no hay postulaciones.", Last(screen));
        }

        [Fact]
        public void LogoutShowsHomeAndARestartStaysLoggedOutWhileARestartBeforeLogoutShowsTheTabs()
        {
            // One home folder is shared by all the runs here, so login, logout and restart act on
            // the same stored state.
            var home = DeviceSession.NewHome();
            DeviceSession.RunIn(home, Login);
            // A new run after login lands on the tabs with tab 1 selected.
            Assert.Contains("TABS 1 *", Last(DeviceSession.RunIn(home, "show")));

            var logout = DeviceSession.RunIn(home, "tab 5", "tap Cerrar Sesión");
            Assert.Contains("[HomeView] ==", Last(logout));
            // After logout, the push tag file holds an empty JSON object.
            Assert.Equal("{}", File.ReadAllText(Path.Combine(home, "Documents", "onesignal-tags.json")).Trim());

            // Pressing back on the home screen of a fresh run closes the app without reaching the
            // tabs.
            var restart = DeviceSession.RunIn(home, "back");
            Assert.Contains("[HomeView] ==", restart);
            Assert.DoesNotContain("TABS", restart);
            Assert.Contains("(the app has closed)", restart);
        }

        [Fact]
        public void TappingTheVersionLineOpensTheAboutPageWithTheVersionFactsOfASecondStart()
        {
            var home = DeviceSession.NewHome();
            DeviceSession.RunIn(home, Login);
            // This run is the app's second start, which is why every first-launch flag below is
            // false and both previous fields are empty.
            var screen = DeviceSession.RunIn(home, "tab 5", "tap Versión 1.0.0 (0)");

            Assert.Contains("[AboutPageView] ==\nFirstLaunch: False\nFirstLaunchCurrent: False\nFirstLaunchBuild: False\n" +
                "CurrentVersion: 1.0.0\nCurrentBuild: 0\nPreviousVersion:\nPreviousBuild:\nFirstVersion: 1.0.0\nFirstBuild: 0\n" +
                "VersionHistory: 1.0.0\nBuildHistory: 0\nDeviceType: Physical", screen);
        }

        [Fact]
        public void AndroidServicesLogAnalyticsKeepTheDatabaseAndDeviceIdInAppStorageAndTranslateTexts()
        {
            var home = DeviceSession.NewHome();
            // First login of the user with no applications, stopping after the terms are accepted.
            var screen = DeviceSession.RunIn(home, "tap Iniciar Sesión", "type mail juan.perez@correo.example", "type ontrase Juan2024", "tap Iniciar Sesión", "tap Acepto");

            Assert.Contains("ANALYTICS Navigation ViewModel=LoginViewModel", screen);
            Assert.Contains("[No acepto]\n[Acepto]", screen);
            // The database file is named after the user and kept in the home Documents folder.
            Assert.True(File.Exists(Path.Combine(home, "Documents", "FenraRo_Juan.db3")));
            // The device id is stored as exactly sixteen lowercase hex characters.
            Assert.Matches("^[0-9a-f]{16}$", File.ReadAllText(Path.Combine(home, "Documents", "android_id")));
        }

        [Fact]
        public void RenderersAreCreatedForEntriesPickersAndAdViews()
        {
            // Forms must be initialized with the Android context before renderers can be created.
            Forms.Init(global::Android.App.Application.Context, null);
            var context = global::Android.App.Application.Context;

            var entry = Assert.IsType<BorderLessEntryRenderer>(Platform.CreateRendererWithContext(new Entry(), context));
            Assert.Null(entry.Control.Background);

            var picker = Assert.IsType<BorderlessPickerRenderer>(Platform.CreateRendererWithContext(new Picker(), context));
            Assert.Null(picker.Control.Background);
            // The picker's native control also keeps a zero left margin.
            Assert.Equal(0, ((global::Android.Views.ViewGroup.MarginLayoutParams)picker.Control.LayoutParameters).LeftMargin);

            // A medium rectangle AdView maps to the native ad view with the same size and unit id.
            var ad = Assert.IsType<AdViewRenderer>(Platform.CreateRendererWithContext(
                new FenraRo.Controls.AdView { Size = FenraRo.Controls.AdView.Sizes.MediumRectangle, SourceID = "/app_trabajo/top" }, context));
            var banner = Assert.IsType<global::Android.Gms.Ads.AdView>(ad.Control);
            // Checks for the library's own static size instance, not just an equal one.
            Assert.Same(global::Android.Gms.Ads.AdSize.MediumRectangle, banner.AdSize);
            Assert.Equal("/app_trabajo/top", banner.AdUnitId);
        }

        /// <summary>
        /// Each case pairs a device culture with the culture Localize should report: one kept as
        /// is, one language code replaced, Swiss German locales mapped to de-CH, and the Serbian
        /// Latin locale falling back to the language alone.
        /// </summary>
        [Theory]
        [InlineData("es-UY", "es-UY")]
        [InlineData("in-ID", "id-ID")]
        [InlineData("gsw-CH", "de-CH")]
        [InlineData("sr-Latn-RS", "sr")]
        [InlineData("gsw-Latn-CH", "de-CH")]
        public void LocalizeMapsTheAndroidLocaleWithItsFallbacksAndSetsIt(string deviceCulture, string expected)
        {
            var before = CultureInfo.CurrentCulture;
            var localize = new Localize();
            try
            {
                // The device locale is simulated through the current culture, which the test
                // expects GetCurrentCultureInfo to read.
                CultureInfo.CurrentCulture = new CultureInfo(deviceCulture);
                var culture = localize.GetCurrentCultureInfo();
                Assert.Equal(expected, culture.Name);

                // SetLocale must also set the UI culture.
                localize.SetLocale(culture);
                Assert.Equal(expected, CultureInfo.CurrentUICulture.Name);
            }
            finally
            {
                // Runs even when an assertion fails, so later tests see the old culture.
                CultureInfo.CurrentCulture = before;
                CultureInfo.CurrentUICulture = before;
            }
        }

        [Fact]
        public void AnalyticsTrackerLogsEachFormAndANullDictionaryBare()
        {
            var tracker = new AnalyticsTracker();
            var before = Console.Out;
            var log = new StringWriter();
            // Console output goes to a StringWriter, so everything SendEvent prints is captured.
            Console.SetOut(log);
            try
            {
                tracker.SendEvent("AppOpened");
                tracker.SendEvent("AdSeen", "AdId", "5002");
                tracker.SendEvent("JobApplication", new Dictionary<string, string> { { "AdId", "5010" }, { "Company", "Banco del Plata" } });
                // The cast picks the dictionary overload with a null argument; the expected output
                // shows it prints only the event name.
                tracker.SendEvent("Bare", (IDictionary<string, string>)null);
            }
            finally
            {
                // Restored before asserting, so a failure message reaches the real console.
                Console.SetOut(before);
            }
            // Each event is one line: ANALYTICS, the name, then key=value pairs in insertion
            // order. Windows line endings are normalized before comparing.
            Assert.Equal("ANALYTICS AppOpened\nANALYTICS AdSeen AdId=5002\nANALYTICS JobApplication AdId=5010 Company=Banco del Plata\nANALYTICS Bare\n",
                log.ToString().Replace("\r\n", "\n"));
        }
    }
}
