// Stand-in for the job board's HTTP API (the jobs API, the notification users' API and the news feed):
// an ASP.NET Core minimal app serving the paths the app's services call, answered from an in-memory
// store seeded from seed.json. Dates in the seed are hours before the server's start.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace FenraRo.Server
{
    public static class ServerHost
    {
        public static void Main(string[] args) => Build(args).Run();

        /// <summary>
        /// Starts the server on the given address (e.g. http://127.0.0.1:5080); the caller stops it.
        /// </summary>
        public static WebApplication Start(string url)
        {
            var app = Build(new[] { "--urls", url });
            // Blocks until the server listens, so the caller can send requests as soon as this
            // returns.
            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }

        private static WebApplication Build(string[] args)
        {
            // The content root is the build output folder, so the server does not depend on the
            // working directory.
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            var app = builder.Build();
            // The resource name must match the embedded seed's logical name. A missing resource
            // gives a null stream, and deserializing it throws.
            using (var seed = typeof(ServerHost).Assembly.GetManifestResourceStream("seed.json"))
            {
                Api.Map(app, Store.Load(seed));
            }
            return app;
        }
    }

    #region Store

    public class Named { public string Slug { get; set; } public string Name { get; set; } public int Min { get; set; } public int Max { get; set; } public int Days { get; set; } }
    public class CompanyRow { public string Id { get; set; } public string Slug { get; set; } public string Name { get; set; } public string Description { get; set; } }
    /// <summary>
    /// Published is a field, which System.Text.Json skips by default, so the seed cannot set it;
    /// Store.Load derives it from Hours.
    /// </summary>
    public class AdRow
    {
        public string Id { get; set; } public string Title { get; set; } public string Company { get; set; } public bool HideCompany { get; set; }
        public string Area { get; set; } public string Level { get; set; } public string Location { get; set; } public int Min { get; set; } public int Max { get; set; }
        public double Hours { get; set; } public string Functions { get; set; } public string Responsibilities { get; set; } public string Website { get; set; }
        public List<List<string>> Studies { get; set; } public List<List<string>> Experience { get; set; }
        public List<List<string>> Languages { get; set; } public List<List<string>> Programs { get; set; }
        public DateTime Published;
        /// <summary>
        /// An amount of 0 or 1 counts as none. Max wins over Min: Min 1500 and Max 0 give 1500, Min
        /// 1 and Max 1 give 0.
        /// </summary>
        public int SalaryValue => Max > 1 ? Max : Min > 1 ? Min : 0;
    }
    public class UserRow
    {
        public string Id { get; set; } public string IdUser { get; set; } public string IdPostulante { get; set; } public string Email { get; set; } public string Password { get; set; }
        public string Nombres { get; set; } public string Apellidos { get; set; } public DateTime FechaNac { get; set; } public string TipoDoc { get; set; } public string NumDoc { get; set; } public string UrlFoto { get; set; }
        public DateTime Registered { get; set; } public int Terms { get; set; } public DateTime? LastLogin;
    }
    public class ApplicationRow { public string Postulant { get; set; } public string Ad { get; set; } public double Hours { get; set; } public DateTime Date; }
    public class SeenRow { public string Postulant { get; set; } public List<string> Ads { get; set; } }
    public class TermsRow { public string Title { get; set; } public List<Dictionary<string, string>> Sections { get; set; } }
    /// <summary>
    /// These names are fixed by attribute because the API's options keep C# names as written, with
    /// no camel-casing.
    /// </summary>
    public class Subscription { [JsonPropertyName("id")] public string Id { get; set; } [JsonPropertyName("nombre")] public string Nombre { get; set; } }
    public class Frequency { [JsonPropertyName("id")] public int Id { get; set; } [JsonPropertyName("nombre")] public string Nombre { get; set; } }
    public class DeviceRow { [JsonPropertyName("idOneSignal")] public string IdOneSignal { get; set; } [JsonPropertyName("idApp")] public string IdApp { get; set; } }
    public class NotificationUser
    {
        [JsonPropertyName("idUsuarioApp")] public string IdUsuarioApp { get; set; }
        [JsonPropertyName("email")] public string Email { get; set; }
        [JsonPropertyName("suscripciones")] public List<Subscription> Suscripciones { get; set; } = new List<Subscription>();
        [JsonPropertyName("frecuencias")] public List<Frequency> Frecuencias { get; set; } = new List<Frequency>();
        [JsonPropertyName("dispositivos")] public List<DeviceRow> Dispositivos { get; set; } = new List<DeviceRow>();
    }
    public class NotificationsConfiguration
    {
        [JsonPropertyName("suscripciones")] public List<Subscription> Suscripciones { get; set; }
        [JsonPropertyName("frecuencias")] public List<Frequency> Frecuencias { get; set; }
    }
    /// <summary>
    /// The positional names become the JSON names, and cant is a string, so the facet filters
    /// compare it with "0".
    /// </summary>
    public record FilterOption(string msg, string slug, string cant);
    public class NotificationsRow { public List<Frequency> Frequencies { get; set; } public List<NotificationUser> Users { get; set; } }
    public class NewsRow
    {
        public string Id { get; set; } public string Title { get; set; } public string Description { get; set; } public string Author { get; set; } public string Source { get; set; }
        public string SourceUrl { get; set; } public string Credit { get; set; } public List<string> Tags { get; set; } public double Hours { get; set; } public string Html { get; set; }
    }

    /// <summary>
    /// The seed as read from seed.json, plus what happens while the server runs (tokens, seen ads,
    /// applications, terms answers, notification users).
    /// </summary>
    public class Store
    {
        public List<Named> Areas { get; set; } public List<Named> Levels { get; set; } public List<Named> Salaries { get; set; } public List<Named> Dates { get; set; }
        public List<CompanyRow> Companies { get; set; } public List<AdRow> Ads { get; set; } public List<UserRow> Users { get; set; }
        public List<ApplicationRow> Applications { get; set; } public List<SeenRow> Seen { get; set; } public TermsRow Terms { get; set; }
        public NotificationsRow Notifications { get; set; } public List<NewsRow> News { get; set; }

        /// <summary>
        /// Every seed Hours value counts back from this moment.
        /// </summary>
        public readonly DateTime Started = DateTime.Now;
        /// <summary>
        /// Guest tokens map to null and login tokens to their user.
        /// </summary>
        public readonly Dictionary<string, UserRow> Tokens = new Dictionary<string, UserRow>();
        /// <summary>
        /// Kestrel serves requests concurrently and these lists are not thread-safe, so every
        /// handler that touches them holds this lock.
        /// </summary>
        public readonly object Lock = new object();

        public static Store Load(Stream seed)
        {
            // Case-insensitive, so lower-case seed keys fill these properties. Fields such as
            // Started and Tokens are never read from the seed.
            var store = JsonSerializer.Deserialize<Store>(seed, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
            // An ad with Hours 26 is published 26 hours before the start. Ads and Applications
            // must be present in the seed, or ForEach throws.
            store.Ads.ForEach(a => a.Published = store.Started.AddHours(-a.Hours));
            store.Applications.ForEach(a => a.Date = store.Started.AddHours(-a.Hours));
            return store;
        }

        public string AreaName(string slug) => Areas.FirstOrDefault(a => a.Slug == slug)?.Name;
        public string LevelName(string slug) => Levels.FirstOrDefault(a => a.Slug == slug)?.Name;
        /// <summary>
        /// Throws when the ad's company id is missing from Companies, so every ad must name an
        /// existing company.
        /// </summary>
        public CompanyRow Company(AdRow ad) => Companies.First(c => c.Id == ad.Company);
        public AdRow Ad(string id) => Ads.FirstOrDefault(a => a.Id == id);
        /// <summary>
        /// An empty or null id matches nobody, even a user whose IdPostulante is empty.
        /// </summary>
        public UserRow Postulant(string id) => Users.FirstOrDefault(u => !string.IsNullOrEmpty(id) && u.IdPostulante == id);

        public HashSet<string> SeenBy(string postulant) =>
            new HashSet<string>(Seen.Where(s => s.Postulant == postulant).SelectMany(s => s.Ads));

        public HashSet<string> AppliedBy(string postulant) =>
            new HashSet<string>(Applications.Where(a => a.Postulant == postulant).Select(a => a.Ad));

        /// <summary>
        /// Keeps one row per postulant and lists each ad once, however often it is viewed.
        /// </summary>
        public void MarkSeen(string postulant, string ad)
        {
            var row = Seen.FirstOrDefault(s => s.Postulant == postulant);
            if (row == null) Seen.Add(row = new SeenRow { Postulant = postulant, Ads = new List<string>() });
            if (!row.Ads.Contains(ad)) row.Ads.Add(ad);
        }
    }

    #endregion

    #region API

    public static class Api
    {
        /// <summary>
        /// A null naming policy keeps names exactly as written. Relaxed escaping leaves accented
        /// letters unescaped, and numbers may arrive as strings, e.g. a frequency id of "2".
        /// </summary>
        private static readonly JsonSerializerOptions Json = new JsonSerializerOptions
        {
            PropertyNamingPolicy = null,
            PropertyNameCaseInsensitive = true,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
            NumberHandling = JsonNumberHandling.AllowReadingFromString
        };

        /// <summary>
        /// Every answer but the terms page and the feed is wrapped as meta (status "success" or
        /// "error", message) plus response.
        /// </summary>
        private static object Ok(object response) => new { meta = new { status = "success", message = "" }, response };

        private static object Error(string message, object response = null) => new { meta = new { status = "error", message }, response };

        public static void Map(WebApplication app, Store s)
        {
            // Handlers must be synchronous because they run inside lock, which cannot contain an
            // await.
            void Get(string path, Func<HttpContext, object> answer) =>
                app.MapGet(path, (HttpContext c) => { lock (s.Lock) return Results.Json(answer(c), Json); });
            void Post(string path, Func<HttpContext, object> answer) =>
                app.MapPost(path, (HttpContext c) => { lock (s.Lock) return Results.Json(answer(c), Json); });
            void PostBody<T>(string path, Func<HttpContext, T, object> answer) =>
                app.MapPost(path, async (HttpContext c) =>
                {
                    T body;
                    // The body is read before taking the lock, since the read awaits. Malformed
                    // JSON, or a literal null, gets the "Cuerpo inválido" error envelope rather
                    // than an HTTP error status.
                    try { body = await JsonSerializer.DeserializeAsync<T>(c.Request.Body, Json); }
                    catch (JsonException) { body = default(T); }
                    lock (s.Lock) return Results.Json(body == null ? Error("Cuerpo inválido") : answer(c, body), Json);
                });

            #region Jobs API

            Get("/app/token", c =>
            {
                // Format "N" gives 32 hex digits without dashes.
                var token = "invitado-" + Guid.NewGuid().ToString("N");
                s.Tokens[token] = null;
                return Ok(new { token });
            });

            app.MapPost("/app/login", async (HttpContext c) =>
            {
                // A form field takes precedence over a query parameter of the same name. The form
                // is read outside the lock because the read awaits.
                var form = c.Request.HasFormContentType ? await c.Request.ReadFormAsync() : null;
                string F(string name) => form?[name].FirstOrDefault() ?? Q(c, name);
                lock (s.Lock) return Results.Json(Login(s, c, F("email"), F("password")), Json);
            });

            Post("/app/recuperarClave", c =>
            {
                var email = Q(c, "email")?.Trim();
                // The reply only reports whether the email, trimmed and compared
                // case-insensitively, is registered.
                return s.Users.Any(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase))
                    ? Ok(new { enviado = true, msg = $"Te enviamos un correo a {email} con los pasos para recuperar tu contraseña." })
                    : Error("El correo ingresado no está registrado.", new { enviado = false, msg = "El correo ingresado no está registrado." });
            });

            Get("/app/buscadorAvisos", c => Ok(Search(s, c)));

            Get("/app/aviso/getCantidadAvisosByArea", c =>
            {
                string area = Q(c, "area"), level = Q(c, "nivel");
                // Ads that hide their company never count here. Companies are ordered by ad count,
                // then by name for ties.
                var companies = s.Ads.Where(a => !a.HideCompany && (area == null || a.Area == area) && (level == null || a.Level == level))
                    .GroupBy(a => a.Company)
                    .Select(g => new { company = s.Companies.First(x => x.Id == g.Key), count = g.Count(), fresh = g.Count(IsNew) })
                    .OrderByDescending(x => x.count).ThenBy(x => x.company.Name).ToList();
                var (page, rows) = Paging(c);
                var list = companies.Skip(page * rows).Take(rows).Select(x => new
                {
                    id = x.company.Id, nombre = x.company.Name, logo = Logo(x.company), descripcion = x.company.Description,
                    cantidad = x.count, cantidadNuevos = x.fresh
                });
                // ntotal counts all companies before paging and is sent as a string.
                return Ok(new { list, ntotal = companies.Count.ToString() });
            });

            Get("/app/aviso/detalle", c =>
            {
                var ad = s.Ad(Q(c, "urlId"));
                if (ad == null) return Error("El aviso no existe o ya no está disponible.");
                var postulant = Q(c, "idPostulante");
                // Viewing with a postulant id records the ad as seen, which is what the "vistos"
                // search filter reads.
                if (!string.IsNullOrEmpty(postulant)) s.MarkSeen(postulant, ad.Id);
                return Ok(new { list = Detail(s, ad) });
            });

            Get("/app/aviso/relacionados", c =>
            {
                string id = Q(c, "idAnuncioWeb"), area = Q(c, "idArea"), position = Q(c, "idPuesto");
                // Same area, excluding the ad itself. Ads of the same level come first (true sorts
                // above false), then the newest, with no paging.
                var list = s.Ads.Where(a => a.Area == area && a.Id != id)
                    .OrderByDescending(a => a.Level == position).ThenByDescending(a => a.Published)
                    .Select(a => Related(s, a));
                return Ok(new { list });
            });

            Post("/app/aviso/postular", c =>
            {
                string postulant = Q(c, "idPostulante"), id = Q(c, "urlId");
                var ad = s.Ad(id);
                // The postulant is checked before the ad, so an unknown user gets the login
                // message even for a missing ad.
                if (s.Postulant(postulant) == null) return Error("Debes iniciar sesión para postular.");
                if (ad == null) return Error("El aviso no existe o ya no está disponible.");
                if (s.AppliedBy(postulant).Contains(ad.Id)) return Error("Ya te postulaste a este aviso.");
                // Hours stays 0 here; only Date is read after Store.Load.
                s.Applications.Add(new ApplicationRow { Postulant = postulant, Ad = ad.Id, Date = DateTime.Now });
                return Ok(new { msg = "Postulación registrada" });
            });

            Get("/app/listarPostulaciones", c =>
            {
                var postulant = Q(c, "idPostulante");
                if (s.Postulant(postulant) == null) return Error("Postulante desconocido.");
                var list = s.Applications.Where(a => a.Postulant == postulant).OrderByDescending(a => a.Date).Select(a =>
                {
                    var ad = s.Ad(a.Ad);
                    // Each application must point to an existing ad, or this lookup fails.
                    var company = s.Company(ad);
                    return new
                    {
                        urlId = ad.Id, puesto = ad.Title, empresaRs = ad.HideCompany ? "" : company.Name, logo = ad.HideCompany ? "" : Logo(company),
                        funciones = ad.Functions, salarioMin = ad.Min.ToString(), salarioMax = ad.Max.ToString(), fhPostulacion = Iso(a.Date)
                    };
                });
                return Ok(new { list });
            });

            Get("/app/getTransferenciaDatosPostulante", c =>
            {
                var user = s.Postulant(Q(c, "idPostulante"));
                return user == null ? Error("Postulante desconocido.") : Ok(new { results = new { transferenciaDatos = user.Terms } });
            });

            Post("/app/updateTransferenciaDatosPostulante", c =>
            {
                var user = s.Postulant(Q(c, "idPostulante"));
                // Only 0 (reject) and 1 (accept) are stored; anything else, or a missing value, is
                // an error.
                if (user == null || !int.TryParse(Q(c, "transferencia_datos"), out var answer) || answer < 0 || answer > 1)
                    return Error("Datos inválidos.");
                user.Terms = answer;
                return Ok(new { results = new { msg = answer == 1 ? "Aceptaste la transferencia de datos." : "Rechazaste la transferencia de datos." } });
            });

            // Sent without the meta/response envelope. Each seed section needs "subtitle" and
            // "description" keys, or the indexer throws.
            Get("/home/transferencia-datos-terceros-mobile-rest", c => new
            {
                Titulo = s.Terms.Title,
                dsc = s.Terms.Sections.Select(x => new { subtitulo = x["subtitle"], descripcion = x["description"] })
            });

            #endregion

            #region Notification users' API

            NotificationUser NotificationUser(string id) => s.Notifications.Users.FirstOrDefault(u => u.IdUsuarioApp == id);

            Get("/app/notificaciones/usuarios/{id}", c =>
            {
                var user = NotificationUser((string)c.Request.RouteValues["id"]);
                return user == null ? Error("Usuario no registrado para notificaciones.") : Ok(user);
            });

            PostBody<NotificationUser>("/app/notificaciones/usuarios", (c, user) =>
            {
                if (string.IsNullOrWhiteSpace(user.IdUsuarioApp)) return Error("Falta el usuario.");
                // Null lists become empty so that later device and configuration changes can work
                // on them.
                user.Suscripciones ??= new List<Subscription>();
                user.Frecuencias ??= new List<Frequency>();
                user.Dispositivos ??= new List<DeviceRow>();
                // Posting a user replaces any earlier user with the same id rather than merging.
                s.Notifications.Users.RemoveAll(u => u.IdUsuarioApp == user.IdUsuarioApp);
                s.Notifications.Users.Add(user);
                return Ok(null);
            });

            PostBody<DeviceRow>("/app/notificaciones/usuarios/{id}/dispositivos", (c, device) =>
            {
                var user = NotificationUser((string)c.Request.RouteValues["id"]);
                if (user == null) return Error("Usuario no registrado para notificaciones.");
                // A device with the same OneSignal id is replaced, so repeated registration keeps
                // one entry.
                user.Dispositivos.RemoveAll(d => d.IdOneSignal == device.IdOneSignal);
                user.Dispositivos.Add(device);
                return Ok(null);
            });

            PostBody<NotificationsConfiguration>("/app/notificaciones/usuarios/{id}/configuracion", (c, configuration) =>
            {
                var user = NotificationUser((string)c.Request.RouteValues["id"]);
                if (user == null) return Error("Usuario no registrado para notificaciones.");
                // A list missing from the body clears that setting instead of keeping the old one.
                user.Suscripciones = configuration.Suscripciones ?? new List<Subscription>();
                user.Frecuencias = configuration.Frecuencias ?? new List<Frequency>();
                return Ok(null);
            });

            Get("/app/notificaciones/tags", c => Ok(s.Areas.Select(a => new Subscription { Id = a.Slug, Nombre = a.Name })));

            Get("/app/notificaciones/frecuencias", c => Ok(s.Notifications.Frequencies));

            #endregion

            app.MapGet("/noticias/feed", () => Results.Text(Feed(s), "application/rss+xml; charset=utf-8", Encoding.UTF8));
        }

        private static object Login(Store s, HttpContext c, string email, string password)
        {
            var user = s.Users.FirstOrDefault(u => string.Equals(u.Email, email?.Trim(), StringComparison.OrdinalIgnoreCase));
            if (user == null || user.Password != password)
                return Error("Usuario y/o contraseña incorrecta", new { list = new { postulante = (object)null } });

            var token = "usuario-" + Guid.NewGuid().ToString("N");
            s.Tokens[token] = user;
            // ultimo_login reports the previous login, or the registration on the first login. It
            // is read before LastLogin is overwritten.
            var lastLogin = user.LastLogin ?? user.Registered;
            user.LastLogin = DateTime.Now;
            // Subtracts one year while this year's birthday, compared by day of year, is still
            // ahead.
            var age = DateTime.Today.Year - user.FechaNac.Year - (DateTime.Today.DayOfYear < user.FechaNac.DayOfYear ? 1 : 0);
            return Ok(new
            {
                list = new
                {
                    token,
                    postulante = new
                    {
                        id = user.Id, idUser = user.IdUser, idPostulante = user.IdPostulante, nombres = user.Nombres, apellidos = user.Apellidos,
                        idPais = "1", slug = Slug(user.Nombres + " " + user.Apellidos), email = user.Email, fechaNac = Iso(user.FechaNac),
                        tipoDoc = user.TipoDoc, numDoc = user.NumDoc, edad = age, urlfoto = user.UrlFoto
                    },
                    usuario = new Dictionary<string, object>
                    {
                        ["0"] = new
                        {
                            id = user.IdUser, idUser = user.IdUser, email = user.Email, nombre = user.Nombres, apellido = user.Apellidos, rol = "postulante",
                            token_activacion = "", token_expiracion = "", ultimo_login = Iso(lastLogin), fh_registro = Iso(user.Registered),
                            ip = c.Connection.RemoteIpAddress?.ToString()
                        },
                        ["idUser"] = user.IdUser,
                        ["id_usuario"] = user.IdUser
                    }
                }
            });
        }

        /// <summary>
        /// Filters, orders and pages the ads; each facet counts the ads that match every other
        /// filter, so the options stay choosable.
        /// </summary>
        private static object Search(Store s, HttpContext c)
        {
            // Without idPostulante, a login token gives its user. A guest token maps to null, so
            // postulant stays null.
            var postulant = Q(c, "idPostulante");
            if (postulant == null && s.Tokens.TryGetValue(Q(c, "token") ?? "", out var user)) postulant = user?.IdPostulante;
            HashSet<string> seen = s.SeenBy(postulant), applied = s.AppliedBy(postulant);
            // Normalized, so case and accents are ignored. An empty query gives no words, and All
            // over no words is true.
            var words = Normalize(Q(c, "query")).Split(' ', StringSplitOptions.RemoveEmptyEntries);
            HashSet<string> areas = Set(Q(c, "areas")), levels = Set(Q(c, "nivel"));
            var salary = s.Salaries.FirstOrDefault(x => x.Slug == Q(c, "salario"));
            var since = Since(s, Q(c, "fecha"));
            var company = Q(c, "id_empresa");
            bool onlySeen = Q(c, "vistos") == "si", onlyApplied = Q(c, "postulado") == "si";

            // Each facet below is counted with every filter except its own, so picking one option
            // does not hide the others of the same facet.
            var filters = new Dictionary<string, Func<AdRow, bool>>
            {
                ["query"] = a => words.All(w => Text(s, a).Contains(w)),
                ["empresa"] = a => company == null || a.Company == company && !a.HideCompany,
                ["fecha"] = a => since == null || a.Published >= since.Value.from && a.Published < since.Value.to,
                ["areas"] = a => areas == null || areas.Contains(a.Area),
                ["nivel"] = a => levels == null || levels.Contains(a.Level),
                ["salario"] = a => salary == null || InRange(salary, a),
                ["postulante"] = a => (!onlySeen || seen.Contains(a.Id)) && (!onlyApplied || applied.Contains(a.Id))
            };
            List<AdRow> Matching(string except) => s.Ads.Where(a => filters.Where(f => f.Key != except).All(f => f.Value(a))).ToList();
            Dictionary<string, object> Facet(IEnumerable<AdRow> ads, Func<AdRow, string> key, Func<string, string> name) =>
                ads.GroupBy(key).OrderByDescending(g => g.Count()).ToDictionary(g => g.Key, g => (object)Option(name(g.Key), g.Key, g.Count()));

            var results = Matching(null);
            var order = Q(c, "orden");
            // "salario" sorts by SalaryValue, "relevancia" by how many query words the title
            // holds, and anything else by date. Ties always fall back to the newest.
            var ordered = order == "salario" ? results.OrderByDescending(a => a.SalaryValue).ThenByDescending(a => a.Published)
                : order == "relevancia" ? results.OrderByDescending(a => words.Count(w => Normalize(a.Title).Contains(w))).ThenByDescending(a => a.Published)
                : results.OrderByDescending(a => a.Published);
            var (page, rows) = Paging(c);
            var byDate = Matching("fecha");
            var byCompany = Matching("empresa").Where(a => !a.HideCompany);
            var bySalary = Matching("salario");

            return new
            {
                data = ordered.Skip(page * rows).Take(rows).Select(a => new
                {
                    idAnuncioWeb = a.Id, awid = a.Id, slugAviso = Slug(a.Title) + "-" + a.Id, puesto = a.Title,
                    empresaRs = a.HideCompany ? "" : s.Company(a).Name, logoanuncio = a.HideCompany ? "" : Logo(s.Company(a)),
                    funciones = a.Functions, responsabilidades = a.Responsibilities, fechaPublicacion = Iso(a.Published),
                    diasFp = ((int)Math.Ceiling((DateTime.Now - a.Published).TotalDays)).ToString(),
                    salarioMin = a.Min.ToString(), salarioMax = a.Max.ToString(), Level = a.Level, Areas = a.Area,
                    idpostulante = postulant ?? "", Seen = seen.Contains(a.Id), Applied = applied.Contains(a.Id)
                }),
                ntotal = results.Count.ToString(),
                filter = new
                {
                    empresa = byCompany.GroupBy(a => a.Company).OrderByDescending(g => g.Count())
                        .Select(g => Option(s.Companies.First(x => x.Id == g.Key).Name, g.Key, g.Count())),
                    salario = s.Salaries.Select(r => Option(r.Name, r.Slug, bySalary.Count(a => InRange(r, a)))).Where(o => o.cant != "0"),
                    fecha = s.Dates.Select(d => Option(d.Name, d.Slug, byDate.Count(a => a.Published >= DateTime.Now.AddDays(-d.Days))))
                        .Where(o => o.cant != "0").ToDictionary(o => o.slug, o => o),
                    areas = Facet(Matching("areas"), a => a.Area, s.AreaName),
                    nivel = Facet(Matching("nivel"), a => a.Level, s.LevelName),
                    ubigeo = Facet(results, a => Slug(a.Location), slug => results.First(a => Slug(a.Location) == slug).Location)
                }
            };
        }

        private static object Detail(Store s, AdRow a)
        {
            var company = s.Company(a);
            var area = s.AreaName(a.Area);
            return new
            {
                urlId = a.Id, idAnuncioWeb = a.Id, idArea = a.Area, idPuesto = a.Level, puesto = a.Title,
                empresaRs = a.HideCompany ? "" : company.Name, mostrarEmpresa = a.HideCompany ? "0" : "1", logo = a.HideCompany ? "" : Logo(company),
                salarioMin = a.Min.ToString(), salarioMax = a.Max.ToString(), mostrarSalario = a.SalaryValue > 0 ? "1" : "0",
                ubicacion = a.Location, fhPub = Iso(a.Published), funciones = a.Functions, responsabilidades = a.Responsibilities,
                area, nivelPuesto = s.LevelName(a.Level), urlWeb = a.Website ?? "",
                estudios = a.Studies.Select(x => new { carrera = x[0], nivelEstudio = x[1] }),
                experiencias = a.Experience.Select(x => new { nombre = x[0], rubro = area, nivelPuesto = x[1], area }),
                idiomas = a.Languages.Select(x => new { idioma = x[0], nivel = x[1] }),
                programas = a.Programs.Select(x => new { programa = x[0], nivel = x[1] })
            };
        }

        private static object Related(Store s, AdRow a)
        {
            var company = s.Company(a);
            return new
            {
                idAnuncioWeb = a.Id, puesto = a.Title, funciones = a.Functions, responsabilidades = a.Responsibilities,
                slug = Slug(a.Title) + "-" + a.Id, urlId = a.Id, codigoAdecsys = "AV" + a.Id, idEmpresa = a.Company, idArea = a.Area, idPuesto = a.Level,
                fhPub = Iso(a.Published), salarioMin = a.Min.ToString(), salarioMax = a.Max.ToString(), fhVencimientoProceso = Iso(a.Published.AddDays(30)),
                mostrarSalario = a.SalaryValue > 0 ? "1" : "0", mostrarEmpresa = a.HideCompany ? "0" : "1",
                empresaRs = a.HideCompany ? "" : company.Name, logo = a.HideCompany ? "" : Logo(company), ubicacion = a.Location
            };
        }

        private static string Feed(Store s)
        {
            XNamespace content = "http://purl.org/rss/1.0/modules/content/", dc = "http://purl.org/dc/elements/1.1/", media = "http://search.yahoo.com/mrss/";
            // Fewer hours before the start means newer, so items run newest first. pubDate is RFC
            // 1123 in UTC.
            var items = s.News.OrderBy(n => n.Hours).Select(n => new XElement("item",
                new XElement("guid", n.Id),
                new XElement("title", n.Title),
                new XElement("link", "https://jobs.example/noticias/" + n.Id),
                new XElement("pubDate", s.Started.AddHours(-n.Hours).ToUniversalTime().ToString("r", CultureInfo.InvariantCulture)),
                new XElement(dc + "creator", n.Author),
                n.Tags.Select(t => new XElement("category", t)),
                new XElement("description", n.Description),
                new XElement("source", new XAttribute("url", n.SourceUrl), n.Source),
                string.IsNullOrEmpty(n.Credit) ? null : new XElement(media + "credit", n.Credit),
                new XElement(content + "encoded", new XCData(n.Html))));
            var rss = new XElement("rss", new XAttribute("version", "2.0"),
                new XAttribute(XNamespace.Xmlns + "content", content), new XAttribute(XNamespace.Xmlns + "dc", dc), new XAttribute(XNamespace.Xmlns + "media", media),
                new XElement("channel",
                    new XElement("title", "Noticias"),
                    new XElement("link", "https://jobs.example/noticias"),
                    new XElement("description", "Novedades del mercado laboral y consejos para tu búsqueda de empleo"),
                    items));
            // XElement.ToString writes no XML declaration, so it is prepended by hand.
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" + rss;
        }

        #region Helpers

        private static string Q(HttpContext c, string name)
        {
            // Blank counts as absent, so "?area=" applies no filter.
            var value = c.Request.Query[name].FirstOrDefault();
            return string.IsNullOrWhiteSpace(value) ? null : value;
        }

        /// <summary>
        /// page is zero-based and at least 0; rows defaults to 10 and is at least 1.
        /// page=2&amp;rows=10 skips 20 items.
        /// </summary>
        private static (int page, int rows) Paging(HttpContext c) =>
            (Math.Max(0, int.TryParse(Q(c, "page"), out var page) ? page : 0), Math.Max(1, int.TryParse(Q(c, "rows"), out var rows) ? rows : 10));

        /// <summary>
        /// Null means no filter. "a, b,,c" gives {a, b, c}.
        /// </summary>
        private static HashSet<string> Set(string csv) => csv == null ? null : new HashSet<string>(csv.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));

        /// <summary>
        /// New means published less than three days ago.
        /// </summary>
        private static bool IsNew(AdRow a) => (DateTime.Now - a.Published).TotalDays < 3;

        /// <summary>
        /// Ads without a salary never match. Min is inclusive and Max exclusive, and Max 0 means no
        /// upper bound: in 1000–2000, 1999 matches and 2000 does not.
        /// </summary>
        private static bool InRange(Named range, AdRow a) => a.SalaryValue > 0 && a.SalaryValue >= range.Min && (range.Max == 0 || a.SalaryValue < range.Max);

        /// <summary>
        /// A date-facet slug or a number of days means "published since then"; one date (yyyy-MM-dd)
        /// means since that day, two dates separated by a comma mean that period, both days included.
        /// </summary>
        private static (DateTime from, DateTime to)? Since(Store s, string fecha)
        {
            if (fecha == null) return null;
            // A facet slug is tried first, then a plain number of days, so "7" means the last
            // seven days.
            var days = s.Dates.FirstOrDefault(d => d.Slug == fecha)?.Days ?? (int.TryParse(fecha, out var n) ? n : (int?)null);
            if (days != null) return (DateTime.Now.AddDays(-days.Value), DateTime.MaxValue);
            var dates = fecha.Split(',').Select(d => DateTime.TryParse(d.Trim(), CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) ? date : (DateTime?)null).ToList();
            // Any unparsable date drops the whole date filter. Dates after the second are ignored.
            if (dates.Any(d => d == null)) return null;
            // The end is midnight after the second date, so that day is included.
            return (dates[0].Value.Date, dates.Count > 1 ? dates[1].Value.Date.AddDays(1) : DateTime.MaxValue);
        }

        private static FilterOption Option(string name, string slug, int count) => new FilterOption(name, slug, count.ToString());

        /// <summary>
        /// Local time with no offset or zone.
        /// </summary>
        private static string Iso(DateTime date) => date.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);

        private static string Logo(CompanyRow company) => $"https://jobs.example/logos/{company.Slug}.png";

        private static string Text(Store s, AdRow a) =>
            Normalize(string.Join(" ", a.Title, a.HideCompany ? "" : s.Company(a).Name, s.AreaName(a.Area), a.Location, a.Functions, a.Responsibilities));

        private static string Normalize(string text)
        {
            var builder = new StringBuilder();
            // FormD splits accented letters into a base letter and combining marks. The marks are
            // dropped, so "Ingeniería" becomes "ingenieria".
            foreach (var ch in (text ?? "").Normalize(NormalizationForm.FormD))
            {
                if (CharUnicodeInfo.GetUnicodeCategory(ch) != UnicodeCategory.NonSpacingMark) builder.Append(char.ToLowerInvariant(ch));
            }
            return builder.ToString();
        }

        /// <summary>
        /// Splits on every character that is not a letter or digit and drops empty pieces: "Jefe de
        /// Ventas (Lima)" gives "jefe-de-ventas-lima".
        /// </summary>
        private static string Slug(string text) =>
            string.Join("-", Normalize(text).Split(Normalize(text).Where(ch => !char.IsLetterOrDigit(ch)).Distinct().ToArray(), StringSplitOptions.RemoveEmptyEntries));

        #endregion
    }

    #endregion
}
