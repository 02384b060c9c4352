using Newtonsoft.Json;

namespace FenraRo.Models.Notification
{
    /// <summary>
    /// How often alerts are sent; its Id is the value of the "Frequency" OneSignal tag.
    /// </summary>
    public class Frequency
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("nombre")]
        public string Name { get; set; }

        [JsonIgnore]
        public bool IsSelected { get; set; }
    }
}
