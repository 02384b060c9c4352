/*
 * Holds the filter options returned with a search result, read by Newtonsoft.Json from
 * Spanish-keyed JSON. Companies and salaries arrive as lists of options; dates, areas, levels and
 * locations arrive as string-keyed maps of options; position levels and experience map keys to
 * plain strings. The constructor gives every collection an empty instance, so a key absent from
 * the JSON leaves an empty collection rather than null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;


namespace FenraRo.Models
{
    public class SearchResultFilter
    {
        [JsonProperty("empresa")]
        public List<FilterOption> Companies { get; set; }

        [JsonProperty("salario")]
        public List<FilterOption> Salaries { get; set; }

        [JsonProperty("fecha")]
        public Dictionary<string,FilterOption> Dates { get; set; }

        [JsonProperty("areas")]
        public Dictionary<string,FilterOption> Areas { get; set; }

        [JsonProperty("nivel")]
        public Dictionary<string,FilterOption> Levels { get; set; }

        [JsonProperty("ubigeo")]
        public Dictionary<string,FilterOption> Locations { get; set; }

        [JsonProperty("nivelPuesto")]
        public Dictionary<string,string> PositionLevels { get; set; }

        [JsonProperty("tpExperiencia")]
        public Dictionary<string,string> Experience { get; set; }

        /// <summary>
        /// With default settings Newtonsoft reuses these pre-created collections and adds the
        /// parsed entries into them.
        /// </summary>
        public SearchResultFilter()
        {
            Companies = new List<FilterOption>();
            Salaries = new List<FilterOption>();
            Dates = new Dictionary<string, FilterOption>();
            Areas = new Dictionary<string, FilterOption>();
            Levels = new Dictionary<string, FilterOption>();
            Locations = new Dictionary<string, FilterOption>();
            PositionLevels = new Dictionary<string, string>();
            Experience = new Dictionary<string, string>();
        }
    }
}
