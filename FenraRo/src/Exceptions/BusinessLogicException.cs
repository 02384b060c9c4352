using System;

namespace FenraRo.Exceptions
{
    /// <summary>
    /// Wraps any other failure of a service call.
    /// </summary>
    public class BusinessLogicException : Exception
    {
        public BusinessLogicException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
