// Stand-in for Android's org.json JSONObject: a JSON object read by key.
using System;
using System.Text.Json;

namespace Org.Json
{
    public class JSONObject
    {
        readonly JsonElement root;

        public JSONObject(string json)
        {
            root = JsonDocument.Parse(json).RootElement;
        }

        /// <summary>
        /// The value under name as a string (numbers and other values in their JSON text); ""
        /// when there is none.
        /// </summary>
        public string OptString(string name)
        {
            return root.TryGetProperty(name, out var value) ? AsString(value) : "";
        }

        /// <summary>
        /// The value under name as a string; throws JSONException when there is none.
        /// </summary>
        public string GetString(string name)
        {
            if (!root.TryGetProperty(name, out var value))
                throw new JSONException("No value for " + name);
            return AsString(value);
        }

        static string AsString(JsonElement value)
        {
            return value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
        }
    }

    public class JSONException : Exception
    {
        public JSONException(string message) : base(message)
        {
        }
    }
}
