// Stands in for Boomlagoon.JSON's JSONArray (the outside JSON library of the packets, tables and
// save data).
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

namespace Boomlagoon.JSON
{
    public class JSONArray : IEnumerable<JSONValue>
    {
        private readonly List<JSONValue> values = new List<JSONValue>();

        public JSONValue this[int index]
        {
            get { return values[index]; }
            set { values[index] = value; }
        }

        public int Length
        {
            get { return values.Count; }
        }

        public void Add(JSONValue value)
        {
            values.Add(value);
        }

        public IEnumerator<JSONValue> GetEnumerator()
        {
            return values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return values.GetEnumerator();
        }

        internal static JSONArray From(JsonElement element)
        {
            JSONArray array = new JSONArray();
            foreach (JsonElement item in element.EnumerateArray())
                array.Add(JSONValue.From(item));
            return array;
        }

        internal void Write(Utf8JsonWriter writer)
        {
            writer.WriteStartArray();
            foreach (JSONValue value in values)
            {
                if (value != null)
                    value.Write(writer);
                else
                    writer.WriteNullValue();
            }
            writer.WriteEndArray();
        }

        public override string ToString()
        {
            return JSONObject.Write(Write);
        }
    }
}
