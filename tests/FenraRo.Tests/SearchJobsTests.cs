/*
 * Exercises searching both through the app and through the search service directly. The UI tests
 * script taps and typing on the search tab, the results, the filter and order pages and the
 * company tiles. They then cut the printed output at screen headers or at the double dashed
 * separator to check each screen in turn. The last test builds a SearchService on two
 * DispatchProxy fakes: one returns a fixed token, and the other records each requested URL and
 * answers with JSON set beforehand. That lets it check the query string, paging and the
 * client-side New filter. The fakes keep their data in static fields, so Fake.Json must be set
 * before each call it should answer.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using FenraRo.Helpers;
using FenraRo.Models;
using FenraRo.Services.HttpClient;
using FenraRo.Services.Search;
using FenraRo.Services.SecureStorageService;
using Newtonsoft.Json;
using Xunit;

namespace FenraRo.Tests
{
    /// <summary>The search tab, the results, filters and order, and results by company.</summary>
    [Collection("device")]
    public class SearchJobsTests
    {
        /// <summary>
        /// Like After, it throws when the marker is missing, because the index is then -1.
        /// </summary>
        private static string LastScreen(string output) => output.Substring(output.LastIndexOf("==  [", StringComparison.Ordinal));

        private static string After(string output, string marker) => output.Substring(output.IndexOf(marker, StringComparison.Ordinal));

        [Fact]
        public void SearchTabShowsTheCountsAndKeepsTypedWordsButNotABlankSearch()
        {
            // Searches for a word, then searches with the field left empty, then taps the first
            // recent search.
            var output = DeviceSession.Run("tap Explorar", "type Trabajo desarrollador", "tap Encontrar", "back",
                "type Trabajo", "tap Encontrar", "back", "select 1");

            var tab = After(output, "[SearchView]");
            Assert.Contains("Tecnología e Innovación\n10\noportunidades", tab);
            Assert.Contains("Profesionales\n15\noportunidades", tab);
            Assert.Contains("Gerenciales\n7\noportunidades", tab);
            Assert.Contains("Todos\n36\noportunidades", tab);
            var results = After(output, "[SearchResultView]");
            Assert.Contains("3\nanuncios\npara\ndesarrollador", results);
            // The blank search shows every ad but is not kept: one recent search only.
            var back = After(After(results, "36\nanuncios\n"), "[SearchView]");
            Assert.Contains("Tus últimas búsquedas\n  1. desarrollador |", back);
            // Only the part before the separator is the recent list, so a second entry there would
            // mean the blank search had been kept.
            Assert.DoesNotContain("  2. ", back.Substring(0, back.IndexOf("-----", StringComparison.Ordinal)));
            // The recent search runs again.
            Assert.Contains("3\nanuncios\npara\ndesarrollador", LastScreen(output));
        }

        [Fact]
        public void ResultsPageAtTheListEndAndSaveFavouriteAndShare()
        {
            // Scrolls the full list four times, then searches a word and saves it, favourites and
            // shares the first ad, opens it, and checks the favourites tab.
            var output = DeviceSession.Run("tap Explorar", "tap Todos", "scroll", "scroll", "scroll", "scroll", "back",
                "type Trabajo desarrollador", "tap Encontrar", "tap round_star", "tap ic_add_to_favorites", "tap ic_share",
                "select 1", "back", "show", "back", "tab 2");

            // Pages of 10 until the 36 ads are all loaded; a further scroll asks nothing.
            var screens = After(output, "36\nanuncios").Split("----------------------------------------\n----------------------------------------");
            // The first screen shows 10 entries and each scroll adds 10: 20 and 30 follow, the
            // third scroll reaches 36, and the fourth loads nothing, so screens[4] still ends at
            // 36.
            Assert.Contains("  10. ", screens[0]);
            Assert.DoesNotContain("  11. ", screens[0]);
            Assert.Contains("  20. ", screens[1]);
            Assert.DoesNotContain("  21. ", screens[1]);
            Assert.Contains("  36. ", screens[4]);
            Assert.DoesNotContain("  37. ", screens[4]);
            // A guest has the All and New tabs only.
            Assert.Contains("Todo\nNuevos\n  1. ", screens[0]);
            // Neither an applied tab nor an applied label appears for a guest.
            Assert.DoesNotContain("Postulado", screens[0]);

            // Everything from the word search on: its first result, the saved-search star, the
            // favourite and share icons, and the seen mark after the ad is opened.
            var word = After(output, "para\ndesarrollador");
            Assert.Contains("  1. Desarrollador .NET Senior | Andes Software | (andes-software.png) |", word);
            Assert.Contains("Salario $ 90000 - $ 120000 |", word);
            Assert.Contains("| Publicado hoy |", word);
            Assert.Contains("(round_star_white.png)", word);
            Assert.Contains("[(ic_add_to_favorites_active.png)]", word);
            Assert.Contains("SHARE Desarrollador .NET Senior Desarrollador .NET Senior https://jobs.example/aviso/5001", word);
            Assert.Contains("ANALYTICS AdSeen AdId=5001", word);
            // Back on the results, the opened ad is marked as seen.
            Assert.Contains("| (ic_viewed.png) | Visto", After(word, "[SearchResultView]"));
            Assert.Contains("Busquedas guardadas\n  1. desarrollador |", After(word, "[SearchView]"));
            Assert.Contains("  1. Desarrollador .NET Senior | Andes Software", After(output, "[FavoritesView]"));
        }

        [Fact]
        public void LoggedInTabsNarrowToNewSeenAndApplied()
        {
            var output = DeviceSession.Run("tap Iniciar", "type mail maria.fernandez@correo.example", "type ontrase Clave123",
                "tap Iniciar Sesión", "tap Todos", "tap Visto", "tap Postulado", "tap Nuevos", "tap Todo");
            // screens[0] to screens[4] are the results under each tab in tap order: 36 for all, 4
            // seen, 2 applied, 10 new and 36 again.
            var screens = After(output, "[SearchResultView]").Split("----------------------------------------\n----------------------------------------");

            Assert.Contains("36\nanuncios", screens[0]);
            Assert.Contains("Todo\nNuevos\nVisto\nPostulado\n", screens[0]);
            Assert.Contains("4\nanuncios", screens[1]);
            Assert.Contains("2\nanuncios", screens[2]);
            // New keeps the page's ads of under three days and counts them.
            Assert.Contains("10\nanuncios", screens[3]);
            // An ad 45 days old is left out of New.
            Assert.DoesNotContain("hace 45 días", screens[3]);
            Assert.Contains("36\nanuncios", screens[4]);
        }

        [Fact]
        public void FilterByAreaAndSalaryThenOrderBySalary()
        {
            // Opens the refine page and the full area list, picks areas 1 and 2, unpicks 2, sets a
            // salary floor and applies, then sorts by the second order option.
            var output = DeviceSession.Run("tap Explorar", "tap Todos", "tap ic_refine_results", "tap Ver todas",
                "select 1", "select 2", "select 2", "back", "pick Seleccionar Más de", "tap Aplicar", "tap ic_sort_list", "select 2", "tap Aplicar");

            // Unselecting an area leaves only the first one chosen.
            Assert.Contains("Áreas\nVer todas\n(ic_arrow_right_blue.png)\n  1. Tecnología e Innovación\nNivel", output);
            Assert.Contains("{Seleccionar: Más de $ 100000 (", output);
            // Takes the output before the order page opens, then its last screen, which is the
            // filtered list.
            var filtered = After(output, "[SearchResultView]").Split("[SearchOrderFilterView]")[0];
            filtered = filtered.Substring(filtered.LastIndexOf("==  [", StringComparison.Ordinal));
            Assert.Contains("3\nanuncios", filtered);
            Assert.Contains("  1. Desarrollador .NET Senior", filtered);
            // After sorting by salary, the same three ads come in another order, and the former
            // first is now last.
            var ordered = LastScreen(output);
            Assert.Contains("3\nanuncios", ordered);
            Assert.Contains("  1. Gerente de Tecnología", ordered);
            Assert.Contains("  2. Arquitecto de Software", ordered);
            Assert.Contains("  3. Desarrollador .NET Senior", ordered);
        }

        [Fact]
        public void CompanyTilesListTheCompaniesOfALevelOrAreaWithCountsAndOpenTheirResults()
        {
            // Opens the management tile and its first company, taps the details link, goes back
            // twice, then opens an area tile.
            var output = DeviceSession.Run("tap Explorar", "tap Gerenciales", "select 1", "tap saber más", "back", "back", "tap Tecnología e Innovación");

            var companies = After(output, "[SearchResultByCompanyView]");
            Assert.Contains("6\nempresas", companies);
            Assert.Contains("  1. (banco-del-plata.png) | Banco del Plata | 2 anuncios", companies);
            // A company with new ads adds a note with their count; a single ad is written in the
            // singular.
            Assert.Contains("  2. (agencia-faro.png) | Agencia Faro | 1 anuncio | ¡1 oportunidades nuevas!", companies);
            var results = After(output, "[SearchResultView]");
            Assert.Contains("Banco del Plata\n2 anuncios\nsaber más", results);
            Assert.Contains("  1. Gerente de Tecnología | Banco del Plata", results);
            Assert.Contains("  2. Gerente de Marketing | Banco del Plata", results);
            Assert.Contains("Entidad financiera con 40 sucursales", results);
            // The area tile lists its own companies with their counts, and that list is the last
            // screen of the output.
            Assert.Contains("4\nempresas\n  1. (telecom-oriental.png) | Telecom Oriental | 4 anuncios", LastScreen(output));
        }

        [Fact]
        public async Task CustomSearchBuildsTheQueryPagesAndFiltersNewOnTheClient()
        {
            // Publication dates are set relative to now: 1, 5 and 2 days ago.
            var now = DateTime.Now;
            Fake.Json = JsonConvert.SerializeObject(new
            {
                meta = new { status = "success" },
                response = new
                {
                    ntotal = "36",
                    data = new[] { -1, -5, -2 }.Select(d => new { puesto = "p" + d, fechaPublicacion = now.AddDays(d) }),
                    filter = new { areas = new { it = new { slug = "it", msg = "IT" } }, salario = new[] { new { slug = "s1", msg = "S1" } } }
                }
            });
            // DispatchProxy.Create builds an object that implements the interface and routes every
            // call to Fake.Invoke.
            var service = new SearchService(DispatchProxy.Create<IRequestProvider, Fake>(), DispatchProxy.Create<ISecureStorageService, Fake>());

            // Every filter field is set, and page 2 is requested.
            var all = await service.CustomSearch(new SearchFilter
            {
                TextFilter = "café & té", Company = new Company { Id = "7" }, Dates = "2024-05-01", Area = "it", Level = "gerente",
                Salary = "s1", Order = "salario", Seen = true, Applied = true
            }, 2);
            // Each set field adds one query parameter, in a fixed order. The text is UTF-8
            // percent-encoded with spaces as %20, the two flags become si, and page and rows come
            // last.
            Assert.Equal("https://api.jobs.example/app/buscadorAvisos?token=tk&query=caf%C3%A9%20%26%20t%C3%A9&id_empresa=7&fecha=2024-05-01" +
                "&areas=it&nivel=gerente&salario=s1&orden=salario&idPostulante=" + Settings.PostulantId + "&vistos=si&postulado=si&page=2&rows=10", Fake.Url);
            Assert.Equal("36", all.AdAmount);
            // Response filters that match the request are flagged as selected.
            Assert.True(all.ResultFilters.Areas["it"].IsSelected);
            Assert.True(all.ResultFilters.Salaries[0].IsSelected);

            // With only New set and no page, the URL carries just the token. The 5-day-old ad is
            // dropped on the client, and the amount becomes the kept count of 2.
            var fresh = await service.CustomSearch(new SearchFilter { New = true });
            Assert.Equal("https://api.jobs.example/app/buscadorAvisos?token=tk", Fake.Url);
            Assert.Equal(new[] { "p-1", "p-2" }, fresh.SearchResults.Select(r => r.Name));
            Assert.Equal("2", fresh.AdAmount);

            // Answers with an empty list; only the URL with the area, page 1 and rows 10 is
            // checked.
            Fake.Json = "{\"meta\":{\"status\":\"success\"},\"response\":{\"list\":[],\"ntotal\":\"0\"}}";
            await service.GetCompaniesForArea("salud", 1);
            Assert.Equal("https://api.jobs.example/app/aviso/getCantidadAvisosByArea?token=tk&area=salud&page=1&rows=10", Fake.Url);
            // An error status makes the calls below return null. The level call still records its
            // URL, which has no paging.
            Fake.Json = "{\"meta\":{\"status\":\"error\"}}";
            Assert.Null(await service.GetCompaniesForLevel("gerente"));
            Assert.Equal("https://api.jobs.example/app/aviso/getCantidadAvisosByArea?token=tk&nivel=gerente", Fake.Url);
            Assert.Null(await service.CustomSearch(new SearchFilter { New = true, Area = "it" }));
            // QuerySearchParam builds its URL from the text and the token alone, without the
            // service.
            Assert.Equal("https://api.jobboard.example/app/buscadorAvisos?token=tk&query=caf%C3%A9%20%26%20t%C3%A9",
                new QuerySearchParam("café & té").GetUrlToSearch("tk"));
        }

        /// <summary>The token store gives "tk"; the request provider records the URL and answers Json.</summary>
        public class Fake : DispatchProxy
        {
            /// <summary>
            /// Last URL requested. Each call overwrites it, so check it before the next call.
            /// </summary>
            public static string Url;
            /// <summary>
            /// Answer body, deserialized anew on every call into the type the called method
            /// returns.
            /// </summary>
            public static string Json;

            protected override object Invoke(MethodInfo method, object[] args)
            {
                // The token call is matched by method name alone, whatever its arguments.
                if (method.Name == nameof(ISecureStorageService.GetAccessToken))
                    return Task.FromResult("tk");
                // Any other method is taken as a request whose first argument is the URL string.
                Url = (string)args[0];
                // The method must return Task of T, and T is the type the JSON is read into; a
                // non-generic return type would throw here.
                var type = method.ReturnType.GetGenericArguments()[0];
                // Task.FromResult is generic, so it is closed over T by reflection to return a
                // Task of the right type.
                return typeof(Task).GetMethod(nameof(Task.FromResult)).MakeGenericMethod(type).Invoke(null, new[] { JsonConvert.DeserializeObject(Json, type) });
            }
        }
    }
}
