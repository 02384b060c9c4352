/*
 * Job ad as Json.NET reads it from Spanish-keyed JSON, with display text computed from the raw
 * fields. The four lists start empty, so a missing key leaves an empty list, but an explicit null
 * replaces it, which is why the Show flags also test for null. Flags such as ShowCompany and
 * ShowSalary arrive as strings and are compared with "0". The date properties read DateTime.Now on
 * every get, so their text changes as time passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace FenraRo.Models
{
    /// <summary>
    /// The full ad of the detail page, with its requirements (studies, experience, languages and
    /// programs).
    /// </summary>
    public class Ad
    {
        [JsonProperty("urlId")]
        public string UrlId { get; set; }

        [JsonProperty("idAnuncioWeb")]
        public string AwId { get; set; }

        [JsonProperty("idArea")]
        public string AreaId { get; set; }

        [JsonProperty("idPuesto")]
        public string PositionId { get; set; }

        [JsonProperty("puesto")]
        public string Title { get; set; }

        [JsonProperty("empresaRs")]
        public string Company { get; set; }

        [JsonProperty("mostrarEmpresa")]
        public string ShowCompany { get; set; }

        [JsonProperty("logo")]
        public string CompanyLogo { get; set; }

        [JsonProperty("salarioMin")]
        public string MinSalary { get; set; }

        [JsonProperty("salarioMax")]
        public string MaxSalary { get; set; }

        [JsonProperty("mostrarSalario")]
        public string ShowSalary { get; set; }

        [JsonProperty("ubicacion")]
        public string Location { get; set; }

        /// <summary>
        /// IsNew, DaysFromPublication and TimeSincePublication subtract this from the local
        /// DateTime.Now, so it is treated as local time.
        /// </summary>
        [JsonProperty("fhPub")]
        public DateTime PublicationDate { get; set; }

        [JsonProperty("funciones")]
        public string Functions { get; set; }

        [JsonProperty("responsabilidades")]
        public string Responsibilities { get; set; }

        [JsonProperty("area")]
        public string PositionArea { get; set; }

        [JsonProperty("nivelPuesto")]
        public string PositionLevel { get; set; }

        /// <summary>
        /// When set, applying happens on this website instead of in the app.
        /// </summary>
        [JsonProperty("urlWeb")]
        public string Website { get; set; }

        [JsonProperty("estudios")]
        public List<AdStudy> Studies { get; set; } = new List<AdStudy>();

        [JsonProperty("experiencias")]
        public List<AdExperience> Experiences { get; set; } = new List<AdExperience>();

        [JsonProperty("idiomas")]
        public List<AdLanguage> Languages { get; set; } = new List<AdLanguage>();

        [JsonProperty("programas")]
        public List<AdProgram> Programs { get; set; } = new List<AdProgram>();

        public bool ShowStudies => Studies != null && Studies.Any();

        public bool ShowExperience => Experiences != null && Experiences.Any();

        public bool ShowLanguages => Languages != null && Languages.Any();

        public bool ShowPrograms => Programs != null && Programs.Any();

        /// <summary>
        /// "Anónimo" when the company is hidden ("0") or blank.
        /// </summary>
        public string CompanyFullName => ShowCompany == "0" || string.IsNullOrWhiteSpace(Company) ? "Anónimo" : Company;

        /// <summary>
        /// Same text rules as RelatedAd; a hidden salary ("0") gives "Sin especificar".
        /// </summary>
        public string Salary
        {
            get
            {
                // A hidden salary, or a bound that does not parse as an int, gives Sin
                // especificar; MinSalary "1500" with MaxSalary "abc" fails here.
                if (ShowSalary == "0" || !int.TryParse(MinSalary, out int min) || !int.TryParse(MaxSalary, out int max))
                    return "Sin especificar";
                // A maximum of 0 or 1 counts as none: min 2000 with max 0 gives "$ 2000", and min
                // 1 with max 1 gives Sin especificar.
                if (max == 0 || max == 1)
                    return min == 0 || min == 1 ? "Sin especificar" : $"$ {min}";
                // Min 0 with max 3000 gives "$ 3000". The range prints the raw strings rather than
                // the parsed ints, so "02000" stays as typed.
                return min == 0 ? $"$ {max}" : $"$ {MinSalary} - $ {MaxSalary}";
            }
        }

        /// <summary>
        /// Functions and responsibilities on separate lines; "SIN DESCRIPCIÓN" when both are blank.
        /// </summary>
        public string Description
        {
            get
            {
                // Drops parts that are blank or only a dot, then trims spaces and leading dots: "
                // .Atender clientes " becomes "Atender clientes".
                var parts = new[] { Functions, Responsibilities }
                    .Where(p => !string.IsNullOrWhiteSpace(p) && p.Trim() != ".")
                    .Select(p => p.Trim().TrimStart('.'));
                var description = string.Join("\n", parts);
                return description.Length == 0 ? "SIN DESCRIPCIÓN" : description;
            }
        }

        /// <summary>
        /// Less than three days old, as in the search results.
        /// </summary>
        public bool IsNew => (DateTime.Now - PublicationDate).TotalDays < 3.0;

        /// <summary>
        /// Rounds up, so 2.2 days gives 3.
        /// </summary>
        public int DaysFromPublication => (int)Math.Ceiling((DateTime.Now - PublicationDate).TotalDays);

        public string TimeSincePublication
        {
            get
            {
                // Truncates, so 1.9 days reads "Publicado hace 1 día", and at 2.2 days this shows
                // 2 while DaysFromPublication shows 3.
                int days = (int)(DateTime.Now - PublicationDate).TotalDays;
                if (days < 1)
                    return "Publicado hoy";
                return days == 1 ? "Publicado hace 1 día" : $"Publicado hace {days} días";
            }
        }
    }

    /// <summary>
    /// The four requirement types below only map JSON keys and contain no logic; each string
    /// property is null when its key is absent.
    /// </summary>
    public class AdStudy
    {
        [JsonProperty("carrera")]
        public string Carreer { get; set; }

        [JsonProperty("nivelEstudio")]
        public string StudyLevel { get; set; }
    }

    public class AdExperience
    {
        [JsonProperty("nombre")]
        public string Name { get; set; }

        [JsonProperty("rubro")]
        public string Entry { get; set; }

        [JsonProperty("nivelPuesto")]
        public string PositionLevel { get; set; }

        [JsonProperty("area")]
        public string Area { get; set; }
    }

    public class AdLanguage
    {
        [JsonProperty("idioma")]
        public string Name { get; set; }

        [JsonProperty("nivel")]
        public string Level { get; set; }
    }

    public class AdProgram
    {
        [JsonProperty("programa")]
        public string Name { get; set; }

        [JsonProperty("nivel")]
        public string Level { get; set; }
    }
}
