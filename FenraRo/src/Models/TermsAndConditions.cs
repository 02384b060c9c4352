/*
 * Models terms-and-conditions JSON: a generic wrapper reads the "results" key, and subclasses fix
 * it to an update reply with a message or a query reply with an integer TransferenciaDatos. The
 * document itself is a title plus a list of subtitled sections.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace FenraRo.Models
{
    public class TermnsAndConditionsGenericResponse<T>
    {
		[JsonProperty("results")]
		public T Results { get; set; }
    }

    /// <summary>
    /// Fixing T in a subclass lets callers deserialize into a non-generic type.
    /// </summary>
    public class TermsAndConditionsUpdateResponse : TermnsAndConditionsGenericResponse<ToSUpdateResult> {}

    public class ToSUpdateResult
    {
		[JsonProperty("msg")]
		public string Message { get; set; }
    }

    public class TermsAndConditionsQueryResponse : TermnsAndConditionsGenericResponse<ToSResponseResult> {}

    public class ToSResponseResult
    {
        [JsonProperty("transferenciaDatos")]
        public int TransferenciaDatos { get; set; }
    }

    public class TermsAndConditions
	{
		[JsonProperty("Titulo")]
		public string Title { get; set; }

		[JsonProperty("dsc")]
		public List<TermAndConditionsDescription> Content { get; set; }
	}

    public class TermAndConditionsDescription
    {
        [JsonProperty("subtitulo")]
        public string Subtitle { get; set; }

        [JsonProperty("descripcion")]
        public string Description { get; set; }
    }
}
