// Stands in for Boomlagoon.JSON's JSONValue (the outside JSON library of the packets, tables and
// save data): one value of any JSON type. Numbers are doubles as in the original; a whole number
// also keeps its exact long, so Long reads large uids without loss.
using System.Text.Json;

namespace Boomlagoon.JSON
{
    public class JSONValue
    {
        private long mLong;
        private bool mIsWhole;

        public JSONValueType Type { get; private set; }
        public string Str { get; set; }
        public double Number { get; set; }
        public JSONObject Obj { get; set; }
        public JSONArray Array { get; set; }
        public bool Boolean { get; set; }

        public int Int { get { return (int)Long; } }
        public long Long { get { return mIsWhole ? mLong : (long)Number; } }

        private JSONValue(JSONValueType type)
        {
            Type = type;
        }

        public JSONValue(string str)
        {
            Type = JSONValueType.String;
            Str = str;
        }

        // Packet.AddString asks for the text to go out escaped (quotes, backslashes, line breaks).
        // ToString writes every string escaped as JSON requires, so that is always so.
        public JSONValue(string str, bool escape) : this(str)
        {
        }

        public JSONValue(double number)
        {
            Type = JSONValueType.Number;
            Number = number;
        }

        public JSONValue(long number)
        {
            Type = JSONValueType.Number;
            Number = number;
            mLong = number;
            mIsWhole = true;
        }

        public JSONValue(JSONObject obj)
        {
            Type = JSONValueType.Object;
            Obj = obj;
        }

        public JSONValue(JSONArray array)
        {
            Type = JSONValueType.Array;
            Array = array;
        }

        public JSONValue(bool boolean)
        {
            Type = JSONValueType.Boolean;
            Boolean = boolean;
        }

        public static implicit operator JSONValue(string str) { return new JSONValue(str); }
        public static implicit operator JSONValue(double number) { return new JSONValue(number); }
        public static implicit operator JSONValue(long number) { return new JSONValue(number); }
        public static implicit operator JSONValue(JSONObject obj) { return new JSONValue(obj); }
        public static implicit operator JSONValue(JSONArray array) { return new JSONValue(array); }
        public static implicit operator JSONValue(bool boolean) { return new JSONValue(boolean); }

        internal static JSONValue From(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.String:
                    return new JSONValue(element.GetString());
                case JsonValueKind.Number:
                    long whole;
                    if (element.TryGetInt64(out whole))
                        return new JSONValue(whole);
                    return new JSONValue(element.GetDouble());
                case JsonValueKind.Object:
                    return new JSONValue(JSONObject.From(element));
                case JsonValueKind.Array:
                    return new JSONValue(JSONArray.From(element));
                case JsonValueKind.True:
                    return new JSONValue(true);
                case JsonValueKind.False:
                    return new JSONValue(false);
            }
            return new JSONValue(JSONValueType.Null);
        }

        internal void Write(Utf8JsonWriter writer)
        {
            if (Type == JSONValueType.String && Str != null)
                writer.WriteStringValue(Str);
            else if (Type == JSONValueType.Number && mIsWhole)
                writer.WriteNumberValue(mLong);
            else if (Type == JSONValueType.Number)
                writer.WriteNumberValue(Number);
            else if (Type == JSONValueType.Object && Obj != null)
                Obj.Write(writer);
            else if (Type == JSONValueType.Array && Array != null)
                Array.Write(writer);
            else if (Type == JSONValueType.Boolean)
                writer.WriteBooleanValue(Boolean);
            else
                writer.WriteNullValue();
        }

        public override string ToString()
        {
            return JSONObject.Write(Write);
        }
    }
}
