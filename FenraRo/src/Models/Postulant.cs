/*
 * Maps a candidate record from JSON keys to properties and to a SQLite table, whose own
 * auto-incremented key is kept apart from the JSON id.
 */
using Newtonsoft.Json;
using SQLite;
using System;

namespace FenraRo.Models
{
    public class Postulant
    {
        /// <summary>
        /// Local SQLite row key, assigned on insert; it has no JsonProperty key and is not the same
        /// value as Id.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int dbID { get; set; }        

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("idUser")]
        public string UserId { get; set; }

        [JsonProperty("idPostulante")]
        public string PostulantId { get; set; }

        [JsonProperty("nombres")]
        public string Name { get; set; }

        [JsonProperty("apellidos")]
        public string LastName { get; set; }

        [JsonProperty("idPais")]
        public string CountryId { get; set; }

        [JsonProperty("slug")]
        public string Slug { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("fechaNac")]
        public DateTime BirthdayDate { get; set; }

        [JsonProperty("tipoDoc")]
        public string IdCardType { get; set; }

        [JsonProperty("numDoc")]
        public string IdCard { get; set; }

        [JsonProperty("edad")]
        public int Age { get; set; }

        /// <summary>
        /// True only when PPublico is set and is not "0": null gives false, while "1" or even ""
        /// gives true.
        /// </summary>
        public bool PublicProfile => PPublico != null && !PPublico.Equals("0");

        [JsonIgnore]
        [JsonProperty("pPublico")]
        public string PPublico { get; set; }

        /// <summary>
        /// Stays "Default.png" when the JSON has no urlfoto key.
        /// </summary>
        [JsonProperty("urlfoto")]
        public string PhotoUrl { get; set; } = "Default.png";
    }

}
