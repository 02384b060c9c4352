/*
 * Drives the app through scripted device commands and checks the printed screens for the
 * opportunity detail, the apply page and the favourites tab, plus the text properties of the ad
 * models. Most tests pass a command list to DeviceSession and then slice the combined output with
 * After and LastScreen, so each assertion only sees the screens printed after a given marker.
 * Tests that share a home folder from NewHome run twice against it, and the second run is expected
 * to see the login and application of the first. The class is in the device collection, so xUnit
 * does not run it in parallel with the other tests of that collection.
 */
using System;
using System.IO;
using System.Linq;
using FenraRo.DeviceStandIn;
using FenraRo.Models;
using FenraRo.Services.Navigation;
using FenraRo.ViewModels;
using FenraRo.ViewModels.Base;
using Newtonsoft.Json;
using Xunit;

namespace FenraRo.Tests
{
    /// <summary>The opportunity detail, the apply page and the favourites tab.</summary>
    [Collection("device")]
    public class OpportunityJobsTests
    {
        /// <summary>
        /// Commands that log in from the home screen: open the login form, fill both fields and
        /// submit. Tests prepend them with Concat or run them one by one, so their order must stay
        /// as is.
        /// </summary>
        private static readonly string[] LogIn =
        {
            "tap Iniciar", "type mail maria.fernandez@correo.example", "type ontrase Clave123", "tap Iniciar Sesión",
        };

        /// <summary>
        /// Builds a push command whose JSON payload carries notification type 0 and the given ad
        /// id; the tests follow it with open to show that ad. The id goes into the string
        /// unescaped, so it must not contain a quote.
        /// </summary>
        private static string PushAd(string adId) =>
            "push {\"title\":\"Nuevo aviso\",\"body\":\"Mirá\",\"additionalData\":{\"NotificationType\":\"0\",\"AdId\":\"" + adId + "\",\"CompanyName\":\"X\"}}";

        /// <summary>The screens printed after the first screen that contains marker.</summary>
        private static string After(string output, string marker) => output.Substring(output.IndexOf(marker, StringComparison.Ordinal));

        /// <summary>
        /// Cuts from the last screen header to the end of the output. Like After, it throws
        /// ArgumentOutOfRangeException when the marker is absent, because the index is then -1.
        /// </summary>
        private static string LastScreen(string output) => output.Substring(output.LastIndexOf("==  [", StringComparison.Ordinal));

        [Fact]
        public void OpportunityDetailShowsTheAdOpensARelatedOfferAndAppliesOnce()
        {
            var home = DeviceSession.NewHome();
            // Logs in, opens ad 5001 from a push, opens its first related offer, goes back, taps
            // both detail tabs and applies.
            var output = DeviceSession.RunIn(home, LogIn.Concat(new[]
            {
                PushAd("5001"), "open", "show", "select 1", "show", "back", "show", "tap Descripción", "tap Requisitos",
                "tap Postularme", "show",
            }).ToArray());
            // Slicing from the AdSeen event skips the login screens, so the checks below only
            // match the detail and what follows it.
            var detail = After(output, "ANALYTICS AdSeen AdId=5001");

            Assert.Contains("IsLoggedIn=Yes", detail);
            Assert.Contains("Desarrollador .NET Senior", detail);
            Assert.Contains("$ 90000 - $ 120000", detail);
            Assert.Contains("Revisar código, mentorear", detail);
            Assert.Contains("Ingeniería en Computación | Universitario completo", detail);
            Assert.Contains("Desarrollo .NET | Tecnología e Innovación | 5 años", detail);
            Assert.Contains("Inglés | Avanzado", detail);
            Assert.Contains("Visual Studio | Avanzado", detail);
            // The related offer's AdSeen event marks where the nested detail begins; the success
            // alert and the JobApplication event come after it because the apply happens once back
            // on the first ad.
            var nested = After(detail, "ANALYTICS AdSeen AdId=5002");
            Assert.Contains("Desarrollador Mobile Xamarin", nested);
            Assert.Contains("ALERT Postulado: Postulación realizada con éxito", nested);
            Assert.Contains("ANALYTICS JobApplication AdId=5001 Area=Tecnología e Innovación PositionLevel=Profesional", nested);
            // After applying, the last screen is the first ad again and its apply button is gone.
            Assert.Contains("Desarrollador .NET Senior", LastScreen(output));
            Assert.DoesNotContain("[Postularme]", LastScreen(output));

            // Opened again after a restart, the applied ad cannot be applied to; the server lists it.
            var again = DeviceSession.RunIn(home, PushAd("5001"), "open", "show", "back", "tab 5", "tap Postulaciones", "show", "show");
            Assert.DoesNotContain("[Postularme]", After(again, "ANALYTICS AdSeen AdId=5001"));
            Assert.Contains("Desarrollador .NET Senior", After(again, "[MyApplicationsView]"));
        }

        [Fact]
        public void RelatedOffersAreCappedAtFive()
        {
            // A guest opens ad 5002 from a push; the screen of the second show is the one checked.
            var output = DeviceSession.Run("tap Explorar", PushAd("5002"), "open", "show", "show");
            var screen = LastScreen(output);

            Assert.Contains("Ofertas Relacionadas", screen);
            // Entry 5 present and entry 6 absent show that the related list stops at five items.
            Assert.Contains("  5. ", screen);
            Assert.DoesNotContain("  6. ", screen);
        }

        [Fact]
        public void ApplyingAsAGuestAsksToLogInAWebsiteAdOpensTheBrowserAndAnUnknownAdCloses()
        {
            // Three pushes in one guest run: an unknown id, an ad whose apply asks to log in, and
            // an ad whose apply opens the external browser.
            var output = DeviceSession.Run("tap Explorar",
                PushAd("no-existe"), "open", "show",
                PushAd("5002"), "open", "show", "tap Postularme",
                PushAd("5006"), "open", "show", "tap Postularme");

            // Parameter=no-existe is the navigation line of the unknown ad; everything after it is
            // checked.
            var unknown = After(output, "Parameter=no-existe");
            Assert.Contains("ALERT Anuncio no encontrado: El anuncio que desea ver no se ha encontrado", unknown);
            // The slice ends where ad 5002 is navigated to, so its last screen is what the unknown
            // ad left behind: the search view it was opened over.
            Assert.StartsWith("==  [SearchView]", LastScreen(unknown.Substring(0, unknown.IndexOf("Parameter=5002", StringComparison.Ordinal))));
            Assert.Contains("IsLoggedIn=No", output);
            Assert.Contains("ALERT : Debes iniciar sesión para poder postularte", output);
            Assert.Contains("BROWSER https://telecom-oriental.example/empleos/cientifico-de-datos", output);
            // Neither apply goes through: the guest is stopped, and the other ad leaves the app
            // for the browser.
            Assert.DoesNotContain("ANALYTICS JobApplication", output);
        }

        [Fact]
        public void ApplyForJobPageNeedsSalaryAndCurrencyThenApplies()
        {
            // InProcess hands the test the phone, so a page can be reached by calling the
            // navigation service directly instead of through taps.
            DeviceSession.InProcess(DeviceSession.NewHome(), phone =>
            {
                foreach (var command in LogIn)
                    phone.Run(command);
                // The search result passed as the navigation parameter supplies the company for
                // the greeting and the area and level that reach the JobApplication event.
                ViewModelLocator.Resolve<INavigationService>().NavigateToAsync<ApplyForJobViewModel>(
                    new SearchResult { UrlId = "5003", Company = "Telecom Oriental", Areas = "Tecnología e Innovación", Level = "Técnico" });
                var page = phone.Run("show");
                Assert.Contains("A Telecom Oriental le gustaría saber un poco más sobre ti.", page);

                // An amount with no currency picked: tapping apply gives no alert and no
                // application. Only after the currency is picked does the tap apply.
                var typed = phone.Run("type 0,00 150000") + phone.Run("tap Postularme");
                Assert.DoesNotContain("ALERT", typed);
                phone.Run("pick salariales Dolares");
                var applied = phone.Run("tap Postularme");

                Assert.Contains("ALERT Postulado: Postulación realizada con éxito", applied);
                Assert.Contains("ANALYTICS JobApplication AdId=5003 Area=Tecnología e Innovación PositionLevel=Técnico", applied);
            });
        }

        [Fact]
        public void FavouritesTabListsOpensSharesAndRemovesAFavourite()
        {
            // Favourites the first listed ad, opens tab 2, opens and leaves the favourite, shares
            // it and taps the favourite icon again, which removes it.
            var output = DeviceSession.Run("tap Explorar", "tap Todos", "show", "tap ic_add_to_favorites", "back", "tab 2", "show",
                "select 1", "show", "back", "tap ic_share", "tap ic_add_to_favorites", "show");
            var favourites = After(output, "[FavoritesView]");

            Assert.Contains("  1. Chofer de Reparto | Logística Rambla", favourites);
            Assert.Contains("ANALYTICS AdSeen AdId=5029", favourites);
            Assert.Contains("SHARE Chofer de Reparto Chofer de Reparto https://jobs.example/aviso/5029", favourites);
            // Toggling the icon from the favourites tab leaves the list empty.
            Assert.Contains("Aún no hay favoritos.", LastScreen(output));
        }

        [Fact]
        public void AdSalaryAndDescriptionTexts()
        {
            // With ShowSalary 1, both bounds give a range, a minimum of 0 leaves only the maximum,
            // and a maximum of 1 leaves only the minimum.
            Assert.Equal("$ 1500 - $ 3000", new Ad { ShowSalary = "1", MinSalary = "1500", MaxSalary = "3000" }.Salary);
            Assert.Equal("$ 3000", new Ad { ShowSalary = "1", MinSalary = "0", MaxSalary = "3000" }.Salary);
            Assert.Equal("$ 1500", new Ad { ShowSalary = "1", MinSalary = "1500", MaxSalary = "1" }.Salary);
            // A hidden salary, or a minimum of 1 with a maximum of 0, gives the unspecified text.
            Assert.Equal("Sin especificar", new Ad { ShowSalary = "0", MinSalary = "1500", MaxSalary = "3000" }.Salary);
            Assert.Equal("Sin especificar", new Ad { ShowSalary = "1", MinSalary = "1", MaxSalary = "0" }.Salary);

            // Description trims Functions, drops a leading dot from Responsibilities and joins the
            // two with a newline. A lone dot adds nothing, and blank plus null gives the
            // placeholder.
            Assert.Equal("Vender\nCobrar", new Ad { Functions = " Vender ", Responsibilities = ".Cobrar" }.Description);
            Assert.Equal("Vender", new Ad { Functions = "Vender", Responsibilities = "." }.Description);
            Assert.Equal("SIN DESCRIPCIÓN", new Ad { Functions = " ", Responsibilities = null }.Description);
        }

        [Fact]
        public void OffersComeBackFromJsonWithTheirTextsAndADateLessOfferIsNotDaysOld()
        {
            // A round trip through Newtonsoft.Json: the computed Description and the flags built
            // from the strings 1 and 0 must still work on the deserialized copy.
            var related = JsonConvert.DeserializeObject<RelatedAd>(JsonConvert.SerializeObject(
                new RelatedAd { Functions = "Vender", Responsibilities = "Cobrar", ShowSalary = "1", ShowCompany = "0" }));
            Assert.Equal("Vender\nCobrar", related.Description);
            Assert.True(related.CanShowSalary);
            Assert.False(related.CanShowCompany);

            // On a search result, the assigned Description is not what comes back; the getter
            // gives Functions followed by a newline.
            var offer = new SearchResult { Functions = "Vender", Description = "otra" };
            Assert.Equal("Vender\n", offer.Description);
            // A result with no publication date counts as zero days old.
            Assert.Equal(0, new SearchResult().DaysFromPublication);
        }
    }
}
