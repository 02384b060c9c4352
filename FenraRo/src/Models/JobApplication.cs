using System;
using Newtonsoft.Json;

namespace FenraRo.Models
{
    /// <summary>
    /// One of the postulant's applications, as listed by the server.
    /// </summary>
    public class JobApplication
    {
        [JsonProperty("urlId")]
        public string UrlId { get; set; }

        [JsonProperty("puesto")]
        public string Title { get; set; }

        [JsonProperty("empresaRs")]
        public string CompanyName { get; set; }

        [JsonProperty("logo")]
        public string CompanyLogo { get; set; }

        [JsonProperty("funciones")]
        public string Description { get; set; }

        [JsonProperty("salarioMin")]
        public string MinSalary { get; set; }

        [JsonProperty("salarioMax")]
        public string MaxSalary { get; set; }

        [JsonProperty("fhPostulacion")]
        public DateTime ApplicationDate { get; set; }

        /// <summary>
        /// Same text rules as the ads: 0 or 1 counts as not set; unreadable values give "Sin
        /// especificar".
        /// </summary>
        public string Salary
        {
            get
            {
                if (!int.TryParse(MinSalary, out int min) || !int.TryParse(MaxSalary, out int max))
                    return "Sin especificar";
                if (max == 0 || max == 1)
                    return min == 0 || min == 1 ? "Sin especificar" : $"$ {min}";
                return min == 0 ? $"$ {max}" : $"$ {MinSalary} - $ {MaxSalary}";
            }
        }

        /// <summary>
        /// Display-only text, filled by ApplicationService from GetTimeSinceApplication.
        /// </summary>
        public string TimeSinceApplication { get; set; }

        /// <summary>
        /// Elapsed time since the application, e.g. "Hace 5 minutos", "Hace 3 horas", "Hace 2 días".
        /// </summary>
        public string GetTimeSinceApplication()
        {
            TimeSpan elapsed = DateTime.Now - ApplicationDate;

            if (elapsed.TotalHours < 1)
            {
                int minutes = Math.Max(0, (int)elapsed.TotalMinutes);
                return minutes == 1 ? "Hace 1 minuto" : $"Hace {minutes} minutos";
            }

            if (elapsed.TotalDays < 1)
            {
                int hours = (int)elapsed.TotalHours;
                return hours == 1 ? "Hace 1 hora" : $"Hace {hours} horas";
            }

            int days = (int)elapsed.TotalDays;
            return days == 1 ? "Hace 1 día" : $"Hace {days} días";
        }
    }
}
