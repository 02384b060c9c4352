/*
 * Wraps a JSON response whose "list" key holds an array of T.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace FenraRo.Models
{
    public class ListResponse<T>
    {
        [JsonProperty("list")]
        public List<T> ObjectList { get; set; }
    }
}
