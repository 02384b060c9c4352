/*
 * Sends analytics events by id, either alone, with one named value, or with a dictionary of
 * parameters.
 */
using System.Collections.Generic;

namespace FenraRo.DependencyServices
{
    public interface IAnalyticsTracker
    {
        void SendEvent(string eventId);

        void SendEvent(string eventId, string paramName, string value);

        void SendEvent(string eventId, IDictionary<string, string> parameters);
    }
}
