using Newtonsoft.Json;

namespace FenraRo.Models
{
    /// <summary>
    /// A company with its count of ads, and of new ads, for the searched area or level.
    /// </summary>
    public class Company
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("nombre")]
        public string Name { get; set; }

        [JsonProperty("logo")]
        public string Logo { get; set; }

        [JsonProperty("descripcion")]
        public string Description { get; set; }

        [JsonProperty("cantidad")]
        public int AdAmount { get; set; }

        [JsonProperty("cantidadNuevos")]
        public int NewAdsAmount { get; set; }

        public string AdsAmountText => AdAmount == 1 ? "1 anuncio" : $"{AdAmount} anuncios";

        /// <summary>
        /// Empty when the company has no new ads, so the label shows nothing.
        /// </summary>
        public string NewAdsAmountText => NewAdsAmount > 0 ? $"¡{NewAdsAmount} oportunidades nuevas!" : string.Empty;
    }
}
