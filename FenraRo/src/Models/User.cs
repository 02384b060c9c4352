/*
 * Represents a user record read from Spanish-keyed JSON, with activation state kept as a raw
 * string and interpreted by IsActive.
 */
namespace FenraRo.Models
{
    using System;

    using Newtonsoft.Json;

    public class User
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("idUser")]
        public string UserId { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("nombre")] 
        public string Name { get; set; }

        [JsonProperty("apellido")]
        public string LastName { get; set; }

        [JsonProperty("rol")] 
        public string Role { get; set; }

        [JsonProperty("activo")]
        public string Activo { get; set; }

        [JsonProperty("token_activacion")]
        public string ActivationToken { get; set; }

        [JsonProperty("token_expiracion")]
        public string ExpirationToken { get; set; }

        /// <summary>
        /// A missing key leaves DateTime.MinValue, while a JSON null makes Newtonsoft throw because
        /// the type is not nullable.
        /// </summary>
        [JsonProperty("ultimo_login")]
        public DateTime LastLogin { get; set; }

        [JsonProperty("fh_registro")]
        public DateTime RegistrationDate { get; set; }

        [JsonProperty("ip")] 
        public String Ip { get; set; }

        /// <summary>
        /// Any non-null value other than "0" counts as active, so "1", "" or "false" all give true;
        /// null gives false.
        /// </summary>
        public bool IsActive { get => Activo != null && !Activo.Equals("0"); }
    }
}
