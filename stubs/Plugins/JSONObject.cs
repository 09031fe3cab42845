// Stands in for Boomlagoon.JSON's JSONObject (the outside JSON library of the packets, tables and
// save data), parsed and written through System.Text.Json. A getter whose key is missing or holds
// another type gives back 0, false or null, and says so in the log when its log flag asks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine;

namespace Boomlagoon.JSON
{
    public class JSONObject : IEnumerable<KeyValuePair<string, JSONValue>>
    {
        private readonly Dictionary<string, JSONValue> values = new Dictionary<string, JSONValue>();

        public JSONValue this[string key]
        {
            get { JSONValue value; return values.TryGetValue(key, out value) ? value : null; }
            set { values[key] = value; }
        }

        // Adding a key that is there already replaces its value.
        public void Add(string key, JSONValue value)
        {
            values[key] = value;
        }

        public void Remove(string key)
        {
            values.Remove(key);
        }

        public bool ContainsKey(string key)
        {
            return values.ContainsKey(key);
        }

        public IEnumerator<KeyValuePair<string, JSONValue>> GetEnumerator()
        {
            return values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return values.GetEnumerator();
        }

        public int GetInt(string key, bool log = false)
        {
            JSONValue value = GetValue(key, JSONValueType.Number, log);
            return value != null ? value.Int : 0;
        }

        public long GetLong(string key, bool log = false)
        {
            JSONValue value = GetValue(key, JSONValueType.Number, log);
            return value != null ? value.Long : 0;
        }

        public double GetDouble(string key, bool log = false)
        {
            JSONValue value = GetValue(key, JSONValueType.Number, log);
            return value != null ? value.Number : 0;
        }

        public string GetString(string key, bool log = false)
        {
            JSONValue value = GetValue(key, JSONValueType.String, log);
            return value != null ? value.Str : null;
        }

        public bool GetBoolean(string key, bool log = false)
        {
            JSONValue value = GetValue(key, JSONValueType.Boolean, log);
            return value != null && value.Boolean;
        }

        public JSONArray GetArray(string key, bool log = false)
        {
            JSONValue value = GetValue(key, JSONValueType.Array, log);
            return value != null ? value.Array : null;
        }

        public JSONObject GetObject(string key, bool log = false)
        {
            JSONValue value = GetValue(key, JSONValueType.Object, log);
            return value != null ? value.Obj : null;
        }

        private JSONValue GetValue(string key, JSONValueType type, bool log)
        {
            JSONValue value;
            if (values.TryGetValue(key, out value) == false)
            {
                if (log)
                    Debug.LogWarning("JSONObject: no value for key \"" + key + "\"");
                return null;
            }
            if (value == null || value.Type != type)
            {
                if (log)
                    Debug.LogWarning("JSONObject: value for key \"" + key + "\" is not of type " + type);
                return null;
            }
            return value;
        }

        // Gives back null when the text is no JSON object.
        public static JSONObject Parse(string jsonString)
        {
            if (string.IsNullOrEmpty(jsonString))
                return null;

            try
            {
                using (JsonDocument document = JsonDocument.Parse(EscapeLineBreaks(jsonString)))
                {
                    if (document.RootElement.ValueKind != JsonValueKind.Object)
                        return null;
                    return From(document.RootElement);
                }
            }
            catch (JsonException e)
            {
                Debug.LogWarning("JSONObject: failed to parse: " + e.Message);
                return null;
            }
        }

        // Packet.Parse turns the escaped line breaks of a reply into real ones (isReplace) and reads
        // on; System.Text.Json takes none inside a string, so there they are escaped again.
        private static string EscapeLineBreaks(string text)
        {
            if (text.IndexOf('\n') < 0 && text.IndexOf('\r') < 0)
                return text;

            StringBuilder sb = new StringBuilder(text.Length + 16);
            bool inString = false;
            for (int i = 0; i < text.Length; ++i)
            {
                char c = text[i];
                if (inString && c == '\\' && i + 1 < text.Length)
                {
                    sb.Append(c).Append(text[++i]);
                    continue;
                }
                if (c == '"')
                    inString = !inString;
                if (inString && c == '\n')
                    sb.Append("\\n");
                else if (inString && c == '\r')
                    sb.Append("\\r");
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }

        internal static JSONObject From(JsonElement element)
        {
            JSONObject obj = new JSONObject();
            foreach (JsonProperty property in element.EnumerateObject())
                obj.Add(property.Name, JSONValue.From(property.Value));
            return obj;
        }

        internal void Write(Utf8JsonWriter writer)
        {
            writer.WriteStartObject();
            foreach (KeyValuePair<string, JSONValue> pair in values)
            {
                writer.WritePropertyName(pair.Key);
                if (pair.Value != null)
                    pair.Value.Write(writer);
                else
                    writer.WriteNullValue();
            }
            writer.WriteEndObject();
        }

        // Compact JSON; text other than JSON's own marks is written as it is, not as \u escapes.
        internal static string Write(Action<Utf8JsonWriter> write)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                JsonWriterOptions options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, options))
                    write(writer);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public override string ToString()
        {
            return Write(Write);
        }
    }
}
