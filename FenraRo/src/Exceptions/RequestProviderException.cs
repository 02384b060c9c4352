using System;
using System.Net;

namespace FenraRo.Exceptions
{
    /// <summary>
    /// Thrown when the server answers with a status code that is not a success; the message is the
    /// body of the answer.
    /// </summary>
    public class RequestProviderException : Exception
    {
        public HttpStatusCode HttpStatusCode { get; }

        public RequestProviderException(HttpStatusCode httpStatusCode, string content) : base(content)
        {
            HttpStatusCode = httpStatusCode;
        }
    }
}
