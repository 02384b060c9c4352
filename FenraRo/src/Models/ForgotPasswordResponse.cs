using Newtonsoft.Json;

namespace FenraRo.Models
{
    public class ForgotPasswordResponse
    {
        /// <summary>
        /// True when the recovery mail was sent to the address.
        /// </summary>
        [JsonProperty("enviado")]
        public bool Sent { get; set; }
    }
}
