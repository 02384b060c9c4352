using Newtonsoft.Json;

namespace FenraRo.Models.Notification
{
    /// <summary>
    /// An area the user gets alerts for; its Id is also the OneSignal tag.
    /// </summary>
    public class Subscription
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("nombre")]
        public string Name { get; set; }

        [JsonIgnore]
        public bool IsSelected { get; set; }
    }
}
