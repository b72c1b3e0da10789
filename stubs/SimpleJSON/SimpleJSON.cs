// Stand-in for the SimpleJSON library (JSON.Parse, JSONNode, JSONClass, JSONArray, JSONData); parsing and writing handed on to System.Text.Json.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        /// <summary>The tree of a JSON text; an empty text gives null.</summary>
        public static JSONNode Parse(string aJSON)
        {
            if (string.IsNullOrWhiteSpace(aJSON))
            {
                return null;
            }
            using (JsonDocument document = JsonDocument.Parse(aJSON))
            {
                return Node(document.RootElement);
            }
        }

        static JSONNode Node(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var o = new JSONClass();
                    foreach (JsonProperty p in e.EnumerateObject())
                    {
                        o[p.Name] = Node(p.Value);
                    }
                    return o;
                case JsonValueKind.Array:
                    var a = new JSONArray();
                    foreach (JsonElement item in e.EnumerateArray())
                    {
                        a[a.Count] = Node(item);
                    }
                    return a;
                case JsonValueKind.String:
                    return new JSONData(e.GetString());
                default:
                    return new JSONData(e.GetRawText(), true);
            }
        }
    }

    /// <summary>
    /// A JSON value. Reading a missing key or an index past the end gives a placeholder that reads as "", 0, false
    /// and an empty collection; assigning through it creates the objects and arrays on the way.
    /// </summary>
    public class JSONNode
    {
        public virtual JSONNode this[string aKey]
        {
            get { return null; }
            set { }
        }

        public virtual JSONNode this[int aIndex]
        {
            get { return null; }
            set { }
        }

        public virtual string Value
        {
            get { return ""; }
        }

        public virtual int Count
        {
            get { return 0; }
        }

        public int AsInt
        {
            get { return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : 0; }
        }

        public bool AsBool
        {
            // A value that is neither "true" nor "false" reads as false here, while SimpleJSON's
            // AsBool gives true for any other non-empty value.
            get { return bool.TryParse(Value, out bool v) && v; }
        }

        public JSONClass AsObject
        {
            get { return this as JSONClass; }
        }

        public static implicit operator JSONNode(string s)
        {
            return new JSONData(s);
        }

        /// <summary>Compact JSON; non-ASCII letters are written as they are, not escaped.</summary>
        public override string ToString()
        {
            var stream = new MemoryStream();
            using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
            {
                Write(writer);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        internal virtual void Write(Utf8JsonWriter w)
        {
            w.WriteStringValue("");
        }
    }

    public class JSONClass : JSONNode
    {
        readonly OrderedDictionary<string, JSONNode> items = new OrderedDictionary<string, JSONNode>();

        public override JSONNode this[string aKey]
        {
            // A missing key gives a placeholder that is not equal to null in this stub, unlike
            // SimpleJSON, whose JSONLazyCreator compares equal to null.
            get { return items.TryGetValue(aKey, out JSONNode n) ? n : new JSONLazyCreator(this, aKey); }
            set { items[aKey] = value; }
        }

        /// <summary>The i-th value in the order the keys were added; null past the end.</summary>
        public override JSONNode this[int aIndex]
        {
            // With no setter here, assigning by index falls to JSONNode's empty setter and changes
            // nothing, whereas SimpleJSON's JSONClass replaces the value at that index when it is
            // in range.
            get { return aIndex >= 0 && aIndex < items.Count ? items.GetAt(aIndex).Value : null; }
        }

        public override int Count
        {
            get { return items.Count; }
        }

        internal override void Write(Utf8JsonWriter w)
        {
            w.WriteStartObject();
            foreach (KeyValuePair<string, JSONNode> item in items)
            {
                w.WritePropertyName(item.Key);
                item.Value.Write(w);
            }
            w.WriteEndObject();
        }
    }

    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> items = new List<JSONNode>();

        /// <summary>Past the end, reading gives a placeholder and writing appends.</summary>
        public override JSONNode this[int aIndex]
        {
            get { return aIndex >= 0 && aIndex < items.Count ? items[aIndex] : new JSONLazyCreator(this, null); }
            set
            {
                if (aIndex >= 0 && aIndex < items.Count)
                {
                    items[aIndex] = value;
                }
                else
                {
                    items.Add(value);
                }
            }
        }

        public override int Count
        {
            get { return items.Count; }
        }

        internal override void Write(Utf8JsonWriter w)
        {
            w.WriteStartArray();
            foreach (JSONNode item in items)
            {
                item.Write(w);
            }
            w.WriteEndArray();
        }
    }

    /// <summary>A string, number or boolean; numbers and booleans keep their JSON text and are written unquoted.</summary>
    public class JSONData : JSONNode
    {
        readonly string value;
        readonly bool literal;

        public JSONData(string aData)
        {
            value = aData;
        }

        public JSONData(int aData) : this(aData.ToString(CultureInfo.InvariantCulture), true)
        {
        }

        public JSONData(bool aData) : this(aData ? "true" : "false", true)
        {
        }

        internal JSONData(string text, bool literal)
        {
            value = text;
            this.literal = literal;
        }

        public override string Value
        {
            get { return value; }
        }

        internal override void Write(Utf8JsonWriter w)
        {
            if (literal)
            {
                w.WriteRawValue(value);
            }
            else
            {
                w.WriteStringValue(value);
            }
        }
    }

    /// <summary>Stands for a missing key (or, with a null key, the next array item) until something is assigned through it.</summary>
    class JSONLazyCreator : JSONNode
    {
        readonly JSONNode parent;
        readonly string key;
        JSONNode made;

        public JSONLazyCreator(JSONNode parent, string key)
        {
            this.parent = parent;
            this.key = key;
        }

        JSONNode Make(JSONNode node)
        {
            if (made == null)
            {
                made = node;
                if (key != null)
                {
                    parent[key] = node;
                }
                else
                {
                    parent[parent.Count] = node;
                }
            }
            return made;
        }

        public override JSONNode this[string aKey]
        {
            get { return made != null ? made[aKey] : new JSONLazyCreator(this, aKey); }
            set { Make(new JSONClass())[aKey] = value; }
        }

        public override JSONNode this[int aIndex]
        {
            get { return made != null ? made[aIndex] : new JSONLazyCreator(this, null); }
            set { Make(new JSONArray())[aIndex] = value; }
        }
    }
}
