using System;

namespace FenraRo.Exceptions
{
    /// <summary>
    /// Thrown before a request when the device has no network connection.
    /// </summary>
    public class NotConnectedException : Exception
    {
        public NotConnectedException() : base("No network connection")
        {
        }
    }
}
