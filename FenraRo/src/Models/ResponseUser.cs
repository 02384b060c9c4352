/*
 * Maps a user response in which the user object arrives under JSON key "0" and the id under two
 * alternative keys.
 */
namespace FenraRo.Models
{
    using Newtonsoft.Json;

    public class ResponseUser
    {
        [JsonProperty("0")] 
        public User User { get; set; }

        [JsonProperty("idUser")] 
        public string IdUser { get; set; }

        [JsonProperty("id_usuario")]
        public string Id_User { get; set; }
    }
}
