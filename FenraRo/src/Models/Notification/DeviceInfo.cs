using Newtonsoft.Json;

namespace FenraRo.Models.Notification
{
    /// <summary>
    /// A device of a notification user: its OneSignal player id and the device's own id.
    /// </summary>
    public class DeviceInfo
    {
        [JsonProperty("idOneSignal")]
        public string OneSignalUserId { get; set; }

        [JsonProperty("idApp")]
        public string AppId { get; set; }
    }
}
