using Newtonsoft.Json;

namespace FenraRo.Models
{
    /// <summary>
    /// Login answer: the postulant, the user and the access token for later requests. A null
    /// Postulant means the credentials were wrong.
    /// </summary>
    public class Records
    {
        [JsonProperty("postulante")]
        public Postulant Postulant { get; set; }

        [JsonProperty("usuario")]
        public ResponseUser User { get; set; }

        [JsonProperty("token")]
        public string Token { get; set; }
    }
}
