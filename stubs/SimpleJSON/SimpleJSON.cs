// Stand-in for SimpleJSON (SimpleJSON): JSON nodes; text is parsed with System.Text.Json.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            using (JsonDocument doc = JsonDocument.Parse(aJSON)) return JSONNode.From(doc.RootElement);
        }
    }

    public class JSONNode
    {
        internal static readonly JsonSerializerOptions Text = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public virtual JSONNode this[string aKey] { get { return new JSONNode(); } set { } }
        public virtual string Value { get { return ""; } set { } }

        public int AsInt => int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : (int)AsDouble;
        public float AsFloat => (float)AsDouble;
        public double AsDouble => double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double v) ? v : 0.0;
        public JSONClass AsObject => this as JSONClass;

        public virtual void Add(string aKey, JSONNode aItem) { }

        public void Add(JSONNode aItem)
        {
            Add(null, aItem);
        }

        public override string ToString()
        {
            return "null";
        }

        internal static JSONNode From(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    JSONClass obj = new JSONClass();
                    foreach (JsonProperty p in e.EnumerateObject()) obj.Add(p.Name, From(p.Value));
                    return obj;
                case JsonValueKind.Array:
                    JSONArray arr = new JSONArray();
                    foreach (JsonElement item in e.EnumerateArray()) arr.Add(From(item));
                    return arr;
                case JsonValueKind.String:
                    return new JSONData(e.GetString());
                default:
                    return new JSONData(e.GetRawText());
            }
        }
    }

    public class JSONClass : JSONNode
    {
        private readonly Dictionary<string, JSONNode> dict = new Dictionary<string, JSONNode>();

        public override JSONNode this[string aKey]
        {
            // A missing key gives a new detached node whose indexer setter and Add do nothing, so
            // a write through it, as in node["a"]["b"] = x, is lost; SimpleJSON returns a lazy
            // creator instead, which adds itself to this object when written to.
            get { return dict.TryGetValue(aKey, out JSONNode n) ? n : new JSONNode(); }
            set { dict[aKey] = value; }
        }

        public bool ContainsKey(string aKey)
        {
            return dict.ContainsKey(aKey);
        }

        public override void Add(string aKey, JSONNode aItem)
        {
            dict[aKey ?? System.Guid.NewGuid().ToString()] = aItem;
        }

        public override string ToString()
        {
            return "{" + string.Join(",", dict.Select(kv => JsonSerializer.Serialize(kv.Key, Text) + ":" + kv.Value.ToString())) + "}";
        }
    }

    public class JSONArray : JSONNode
    {
        private readonly List<JSONNode> list = new List<JSONNode>();

        public override void Add(string aKey, JSONNode aItem)
        {
            list.Add(aItem);
        }

        public override string ToString()
        {
            return "[" + string.Join(",", list) + "]";
        }
    }

    public class JSONData : JSONNode
    {
        private string data;

        public JSONData(string aData) { data = aData; }
        public JSONData(float aData) { data = aData.ToString(CultureInfo.InvariantCulture); }
        public JSONData(int aData) { data = aData.ToString(CultureInfo.InvariantCulture); }

        public override string Value
        {
            get { return data; }
            set { data = value; }
        }

        public override string ToString()
        {
            return JsonSerializer.Serialize(data, Text);
        }
    }
}
