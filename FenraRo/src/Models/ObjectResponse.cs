/*
 * Wraps a JSON response whose "list" key holds a single T value.
 */
using Newtonsoft.Json;

namespace FenraRo.Models
{
    public class ObjectResponse<T>
    {
        [JsonProperty("list")]
        public T Response { get; set; }
    }
}
