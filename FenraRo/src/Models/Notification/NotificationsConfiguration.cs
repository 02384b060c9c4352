/*
 * Two lists, alert areas and alert frequencies, read from the JSON keys "suscripciones" and
 * "frecuencias".
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace FenraRo.Models.Notification
{
    public class NotificationsConfiguration
    {
        [JsonProperty("suscripciones")]
        public List<Subscription> Subscriptions { get; set; }

        [JsonProperty("frecuencias")]
        public List<Frequency> Frequencies { get; set; }
    }
}
