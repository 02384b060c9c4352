/*
 * Checks news and notifications in three ways: device runs read by screen index, direct reads of
 * the SQLite database a run leaves in its install, and in-process calls to App,
 * NotificationService, the Android NotificationExtender and FeedParser. Pushes are typed as "push"
 * commands carrying a OneSignal-style payload. Its additionalData.NotificationType (0 ad, 1
 * search, 2 campaign) decides where opening the push leads. The parser tests pin how article HTML
 * is split into a body, images and links.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Com.OneSignal.Abstractions;
using FenraRo.Android.Services;
using FenraRo.Models.Notification;
using FenraRo.Services.Notification;
using FenraRo.Utils.Syndication;
using FenraRo.ViewModels.Base;
using SQLite;
using Xunit;

namespace FenraRo.Tests
{
    [Collection("device")]
    public class NewsAndNotificationJobsTests
    {
        /// <summary>
        /// Must match the line the device prints around each screen, or Screens returns nothing
        /// useful.
        /// </summary>
        private const string Separator = "----------------------------------------\n";
        /// <summary>
        /// Device commands: type 0 carries an ad id and a company, type 1 the filters and job count
        /// of a search, and type 2 a web address to open.
        /// </summary>
        private const string AdPush = "push {\"title\":\"Nuevo aviso\",\"body\":\"Desarrollador .NET Senior\",\"additionalData\":{\"NotificationType\":\"0\",\"AdId\":\"5001\",\"CompanyName\":\"Andes Software\"}}";
        private const string SearchPush = "push {\"title\":\"Búsqueda\",\"body\":\"Avisos de Tecnología\",\"additionalData\":{\"NotificationType\":\"1\",\"Dates\":\"ultimos-3-dias\",\"Areas\":\"tecnologias-de-la-informacion\",\"AvailableJobs\":\"4\"}}";
        private const string CampaignPush = "push {\"title\":\"Campaña\",\"body\":\"Feria de empleo\",\"additionalData\":{\"NotificationType\":\"2\",\"Url\":\"https://jobs.example/feria\"}}";
        /// <summary>
        /// Four commands, so the first command after the login lands at screen index 5.
        /// </summary>
        private static readonly string[] Login = { "tap Iniciar Sesión", "type email maria.fernandez@correo.example", "type contraseña Clave123", "tap Iniciar Sesión" };

        /// <summary>What the device showed: [0] at the start, [i] after command i.</summary>
        private static string[] Screens(string output)
        {
            // Splitting leaves the screens at odd indexes and any text printed between a closing
            // and the next opening separator at even ones. E.g. "x"+S+"A"+S+"y"+S+"B"+S gives five
            // parts; Length/2 = 2, so the screens are parts[1] and parts[3].
            var parts = output.Split(Separator);
            return Enumerable.Range(0, parts.Length / 2).Select(i => parts[2 * i + 1]).ToArray();
        }

        [Fact]
        public void NewsTabListsTheFeedUnderTagsAndOpensANewsWithItsLinks()
        {
            // s[2] follows the news tab, s[3] follows select 4 (Tecnología in the tag list of
            // s[2]), s[4] follows refresh, s[5] follows the detail opened by select 7, and s[6]
            // follows its link.
            var s = Screens(DeviceSession.Run("tap Explorar", "tab 3", "select 4", "refresh", "select 7", "select 1",
                "back", "select 1", "select 10", "select 1"));

            Assert.Contains("  1. Todas\n  2. Consejos\n  3. Mercado laboral\n  4. Tecnología", s[2]);
            Assert.Contains("Cinco claves para una entrevista por videollamada", s[2]);
            Assert.Contains("Feria de empleo en Montevideo", s[2]);
            // Both the filtered list and the refreshed list keep only the Tecnología news, so
            // refreshing keeps the chosen tag.
            foreach (var tagged in new[] { s[3], s[4] })
            {
                Assert.Contains("(tecnologia.png) | Área de Estudios | El sector tecnológico sigue liderando la demanda de empleo", tagged);
                Assert.DoesNotContain("Cinco claves", tagged);
            }
            Assert.DoesNotContain("ERROR", s[4]);
            Assert.Contains("[NewsDetailView]", s[5]);
            Assert.Contains("Informe de Mercado", s[5]);
            Assert.Contains("Foto: Área de Estudios", s[5]);
            // The detail prints the body as HTML with the link text in place, and lists the link
            // below it.
            Assert.Contains("<p>Consultá el informe completo o volvé al inicio.</p>", s[5]);
            Assert.Contains("Links:\n  1. informe completo\n", s[5]);
            Assert.Contains("BROWSER https://jobs.example/informes/tecnologia-2024.pdf", s[6]);
            // A relative link opens nothing.
            Assert.Contains("Links:\n  1. informe del sector\n", s[9]);
            Assert.DoesNotContain("CRASH", s[10]);
            Assert.DoesNotContain("BROWSER", s[10]);
        }

        [Fact]
        public void NotificationsTabListsNewestFirstAndOpensEachByType()
        {
            // Three pushes and then tab 4 make command 8. The list is newest first, so select 3
            // opens the ad pushed first, select 2 the search and select 1 the campaign.
            var s = Screens(DeviceSession.Run(Login.Concat(new[] { AdPush, SearchPush, CampaignPush, "tab 4", "select 3", "back", "select 2", "back", "select 1" }).ToArray()));

            Assert.Contains("[NotificationsView]", s[8]);
            Assert.Contains("  1. Campaña | Feria de empleo | (ic_publish_time.png) | Ahora\n"
                + "  2. Búsqueda | Avisos de Tecnología | 4 nuevos puestos de trabajo | (ic_publish_time.png) | Ahora\n"
                + "  3. Andes Software | Nuevo aviso | Desarrollador .NET Senior", s[8]);
            Assert.Contains("Navigation ViewModel=OpportunityDetailViewModel Parameter=5001", s[9]);
            Assert.Contains("[OpportunityDetailView]", s[9]);
            Assert.Contains("[SearchResultView]", s[11]);
            // The search opens with the pushed job count and without a result outside the pushed
            // filters.
            Assert.Contains("\n4\nanuncios\n", s[11]);
            Assert.DoesNotContain("Científico de Datos", s[11]);
            Assert.Contains("BROWSER https://jobs.example/feria", s[13]);
        }

        [Fact]
        public void PushesAreStoredAndOpenByTypeAndAPushWithNoTypeIsUnknown()
        {
            var home = DeviceSession.NewHome();
            // Each push is opened with "open" as it arrives. After the campaign the app stays on
            // the search page, and the push with no NotificationType opens nothing.
            var s = Screens(DeviceSession.RunIn(home, Login.Concat(new[] { AdPush, "open", "back", SearchPush, "open", "back", CampaignPush, "open",
                "push {\"title\":\"Hola\",\"body\":\"Sin tipo\"}", "open", "tab 4", "tab 1", "tap Todos", "select 1" }).ToArray()));

            Assert.Contains("NOTIFICATION Nuevo aviso: Desarrollador .NET Senior", s[5]);
            Assert.Contains("[OpportunityDetailView]", s[6]);
            Assert.Contains("\n4\nanuncios\n", s[9]);
            Assert.Contains("BROWSER https://jobs.example/feria", s[12]);
            Assert.Contains("[SearchView]", s[12]);
            Assert.Contains("NOTIFICATION Hola: Sin tipo", s[13]);
            Assert.DoesNotContain("Navigation", s[14]);
            Assert.Contains("[SearchView]", s[14]);
            Assert.Contains("  1. Hola | Sin tipo", s[15]);
            // Pages opened after the pushes still log their navigation.
            Assert.Contains("ANALYTICS Navigation ViewModel=OpportunityDetailViewModel", s[18]);

            // The run leaves one database file in the install's Documents folder; Single fails if
            // there is none or more than one.
            var database = Directory.GetFiles(Path.Combine(home, "Documents"), "FenraRo_Mar*.db3").Single();
            using var connection = new SQLiteConnection(database);
            // Keyed by title, and the four pushes have distinct titles; a repeated title would
            // make ToDictionary throw.
            var stored = connection.Table<Notification>().ToList().ToDictionary(n => n.Title);
            Assert.Equal(NotificationType.Unknown, stored["Hola"].Type);
            Assert.Equal("5001", stored["Nuevo aviso"].AdId);
            Assert.Equal("Andes Software", stored["Nuevo aviso"].CompanyName);
            Assert.Equal(("ultimos-3-dias", "tecnologias-de-la-informacion", "4"), (stored["Búsqueda"].Dates, stored["Búsqueda"].Areas, stored["Búsqueda"].AvailableJobs));
            Assert.Equal("https://jobs.example/feria", stored["Campaña"].Url);
        }

        [Fact]
        public void AppSavesTheNotificationListItIsGiven()
        {
            // A fresh HOME with its Documents folder is made before App starts; the previous test
            // finds the database under HOME/Documents.
            var home = Path.Combine(Path.GetTempPath(), "fenraro-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(home, "Documents"));
            // HOME is set for the whole test process, and App below is created with it in place.
            Environment.SetEnvironmentVariable("HOME", home);
            Xamarin.Forms.Forms.Init(global::Android.App.Application.Context, null);
            var title = "Guardada " + Guid.NewGuid().ToString("N");

            // The App is given one campaign notification; the loop below waits for it to show up
            // in the notification service.
            new App(new List<Notification> { new Notification { Title = title, Type = NotificationType.Campaign, Url = "https://jobs.example/x" } });

            var service = ViewModelLocator.Resolve<INotificationService>();
            Notification saved = null;
            // Polls at most 50 times. Thread.Sleep(100) sits in the increment, so it runs after
            // every query, including a successful one. That allows about 5 seconds in all, with
            // one 100 ms pause even when the first read finds the notification.
            for (int i = 0; i < 50 && saved == null; i++, Thread.Sleep(100))
                saved = service.GetNotifications().Result.FirstOrDefault(n => n.Title == title);
            Assert.NotNull(saved);
            Assert.Equal("https://jobs.example/x", saved.Url);
            // No date was given, so a non-default date shows that saving stamped one.
            Assert.NotEqual(default(DateTime), saved.Date);
        }

        [Theory]
        [InlineData("{\"NotificationType\":\"0\"}", NotificationType.NewAdAvailable)]
        [InlineData("{\"NotificationType\":\"1\"}", NotificationType.SearchFilter)]
        [InlineData("{\"NotificationType\":\"2\"}", NotificationType.Campaign)]
        [InlineData("{\"NotificationType\":\" \"}", NotificationType.Unknown)]
        [InlineData("{\"AdId\":\"5001\"}", NotificationType.Unknown)]
        [InlineData(null, NotificationType.Unknown)]
        public void NotificationTypeComesFromThePayloadsNotificationType(string json, NotificationType expected)
        {
            // null stands for a push with no additionalData; otherwise the JSON becomes the
            // object-valued dictionary the OneSignal abstraction holds.
            var data = json == null ? null : System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(json).ToDictionary(p => p.Key, p => (object)p.Value);
            var pushed = new OSNotification { payload = new OSNotificationPayload { additionalData = data } };
            // The Android reader gets the same JSON as an Org.Json JSONObject, so both readers
            // face the same cases.
            var received = new Com.OneSignal.Android.OSNotificationReceivedResult
            {
                Payload = new Com.OneSignal.Android.OSNotificationPayload { AdditionalData = json == null ? null : new Org.Json.JSONObject(json) }
            };

            // Both readers must agree: a blank value, a missing key and missing data all give
            // Unknown. Null constructor arguments are enough for this call.
            Assert.Equal(expected, new NotificationService(null, null).GetNotificationType(pushed));
            Assert.Equal(expected, new NotificationExtender().GetNotificationType(received));
        }

        [Fact]
        public void NonNumericNotificationTypeThrows()
        {
            var pushed = new OSNotification { payload = new OSNotificationPayload { additionalData = new Dictionary<string, object> { ["NotificationType"] = "nuevo" } } };

            // Only NotificationService is checked: a non-numeric type throws FormatException
            // instead of giving Unknown.
            Assert.Throws<FormatException>(() => new NotificationService(null, null).GetNotificationType(pushed));
        }

        [Fact]
        public void FeedParserTakesImagesAndLinksOutOfTheBody()
        {
            // Four paragraphs: text with a link, an image alone, a link wrapping an image, and a
            // link whose only text is a space.
            var parser = new FeedParser("<p>Leé la <a href=\"https://x.example/guia\">guía</a>.</p>"
                + "<p><img src=\"https://x.example/a.jpg\" width=\"680\" height=\"400\" /></p>"
                + "<p><a href=\"https://x.example/cv\"><img src=\"https://x.example/cv.jpg\" /></a></p>"
                + "<p><a href=\"https://x.example/vacio\"> </a></p>");

            parser.Parse();

            // Link text stays in the body without its anchor, and the image-only paragraph is
            // dropped. Links with no text are titled Más información, but only the image link's
            // title reaches the body; the space-only link is listed and left out of the body. Each
            // kept paragraph is followed by <br>.
            Assert.Equal("<p>Leé la guía.</p><br><p>Más información</p><br>", parser.Body);
            // Width and height are kept as strings, and are empty when the tag has none.
            Assert.Equal(new[] { ("https://x.example/a.jpg", "680", "400"), ("https://x.example/cv.jpg", "", "") },
                parser.Images.Select(i => (i.Url, i.StringWidth, i.StringHeight)));
            Assert.Equal(new[] { ("guía", "https://x.example/guia"), ("Más información", "https://x.example/cv"), ("Más información", "https://x.example/vacio") },
                parser.Links.Select(l => (l.Title, l.Url)));
        }

        [Fact]
        public void FeedParserDropsEmptyParagraphsButKeepsOnesWithAttributes()
        {
            var parser = new FeedParser("<p></p><p>&nbsp;</p><p class=\"separador\"></p><p>Texto</p>");

            parser.Parse();

            // <p></p> and a paragraph holding only &nbsp; are dropped, while an empty paragraph
            // with attributes is kept.
            Assert.Equal("<p class=\"separador\"></p><br><p>Texto</p><br>", parser.Body);
        }

        [Fact]
        public void FeedParserExcludesTheSitesRootLinks()
        {
            var parser = new FeedParser("<p><a href=\"https://jobs.example/\">inicio</a> <a href=\"https://jobs.example\">portada</a> <a href=\"https://jobs.example/avisos\">avisos</a></p>");

            parser.Parse();

            // Links to the site root, with or without the trailing slash, are left out of Links,
            // but the text of each link stays in the body.
            Assert.Equal(new[] { "https://jobs.example/avisos" }, parser.Links.Select(l => l.Url));
            Assert.Equal("<p>inicio portada avisos</p><br>", parser.Body);
        }
    }
}
