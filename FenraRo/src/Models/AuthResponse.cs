/*
 * The token string the server returns under the JSON key "token".
 */
using Newtonsoft.Json;

namespace FenraRo.Models
{
    public class AuthResponse
    {
        [JsonProperty("token")]
        public string Token { get; set; }
    }
}
