using Newtonsoft.Json;

namespace FenraRo.Models
{
    /// <summary>
    /// Envelope of every API answer: the status under "meta" and the payload under "response".
    /// </summary>
    public class ApiResponse<T>
    {
        [JsonProperty("meta")]
        public ResponseMeta ResponseMeta { get; set; }

        [JsonProperty("response")]
        public T ObjectResponse { get; set; }
    }

    public class ResponseMeta
    {
        /// <summary>
        /// "success" when the call did its work; callers compare it without regard to case.
        /// </summary>
        [JsonProperty("status")]
        public string Status { get; set; }
    }
}
