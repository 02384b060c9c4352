using System.Collections.Generic;
using Newtonsoft.Json;

namespace FenraRo.Models.Notification
{
    /// <summary>
    /// A user of the notifications API: the areas and frequency of their alerts and their devices.
    /// </summary>
    public class NotificationUser
    {
        [JsonProperty("idUsuarioApp")]
        public string AppUserId { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("suscripciones")]
        public List<Subscription> Subscriptions { get; set; }

        [JsonProperty("frecuencias")]
        public List<Frequency> Frequencies { get; set; }

        [JsonProperty("dispositivos")]
        public List<DeviceInfo> Devices { get; set; }

        /// <summary>
        /// Known to the server already, so saving updates its configuration instead of registering.
        /// </summary>
        [JsonIgnore]
        public bool IsAlreadyRegistered { get; set; }
    }
}
