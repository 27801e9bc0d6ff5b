// Stand-in for the company's build of LitJson (LitJson's JsonData with the company's added members), written from its
// callers in 005, 034, 157, 091, 154, 155, 135, 129, 130 and 149; parsing and writing go through Json.NET.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace LitJson
{
    public enum JsonType { None, Object, Array, String, Int, Long, Double, Boolean }

    /// <summary>A JSON value: an object (keys in order), an array, a string, a number, a boolean, or none (null).</summary>
    public class JsonData : IEnumerable, IEquatable<JsonData>
    {
        private JsonType _type;
        private object _value;
        private List<JsonData> _list;
        private List<KeyValuePair<string, JsonData>> _object;

        public JsonData() { }
        public JsonData(bool b) { _type = JsonType.Boolean; _value = b; }
        public JsonData(int i) { _type = JsonType.Int; _value = i; }
        public JsonData(long l) { _type = JsonType.Long; _value = l; }
        public JsonData(double d) { _type = JsonType.Double; _value = d; }
        /// <summary>
        /// A null string makes a None value here, where LitJson's constructor keeps the String type
        /// with a null string; the implicit conversion from string goes through this constructor
        /// too, so assigning a null string gives None.
        /// </summary>
        public JsonData(string s) { _type = s == null ? JsonType.None : JsonType.String; _value = s; }

        /// <summary>
        /// LitJson's constructor wraps only bool, double, int, long and string and throws
        /// ArgumentException for anything else; this one also takes the other integer and floating
        /// types and char, and turns any other object into JsonData through a JSON round trip in
        /// JsonMapper.
        /// </summary>
        public JsonData(object obj)
        {
            var d = obj as JsonData;
            if (d != null) { _type = d._type; _value = d._value; _list = d._list; _object = d._object; return; }
            if (obj == null) return;
            if (obj is bool) { _type = JsonType.Boolean; _value = obj; }
            else if (obj is int || obj is uint || obj is short || obj is ushort || obj is byte || obj is sbyte) { _type = JsonType.Int; _value = Convert.ToInt32(obj); }
            else if (obj is long || obj is ulong) { _type = JsonType.Long; _value = Convert.ToInt64(obj); }
            else if (obj is double || obj is float || obj is decimal) { _type = JsonType.Double; _value = Convert.ToDouble(obj); }
            else if (obj is string || obj is char) { _type = JsonType.String; _value = obj.ToString(); }
            else { var copy = JsonMapper.ToObject(JsonMapper.ToJson(obj)); _type = copy._type; _value = copy._value; _list = copy._list; _object = copy._object; }
        }

        public static implicit operator JsonData(bool b) { return new JsonData(b); }
        public static implicit operator JsonData(int i) { return new JsonData(i); }
        public static implicit operator JsonData(long l) { return new JsonData(l); }
        public static implicit operator JsonData(double d) { return new JsonData(d); }
        public static implicit operator JsonData(string s) { return new JsonData(s); }
        /// <summary>
        /// LitJson's explicit conversions throw InvalidCastException when the value does not hold
        /// the target type; these convert across types instead: a string "12" gives 12 as an int
        /// through AsDouble, and a number gives its text as a string.
        /// </summary>
        public static explicit operator string(JsonData d) { return d == null ? null : d.AsString; }
        public static explicit operator int(JsonData d) { return d.AsInt; }
        public static explicit operator long(JsonData d) { return d.AsLong; }
        public static explicit operator double(JsonData d) { return d.AsDouble; }
        public static explicit operator bool(JsonData d) { return d.AsBool; }

        /// <summary>The JSON in a file, or null when the file is missing or holds no JSON.</summary>
        public static JsonData ReadFromFile(string path)
        {
            if (!File.Exists(path)) return null;
            try
            {
                return JsonMapper.ToObject(File.ReadAllText(path, Encoding.UTF8));
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static JsonData CreateEmptyObj() { var d = new JsonData(); d.SetJsonType(JsonType.Object); return d; }
        public static JsonData CreateEmptyArray() { var d = new JsonData(); d.SetJsonType(JsonType.Array); return d; }

        public JsonType GetJsonType() { return _type; }

        public void SetJsonType(JsonType type)
        {
            if (type == _type) return;
            _type = type;
            _value = null;
            _list = type == JsonType.Array ? new List<JsonData>() : null;
            _object = type == JsonType.Object ? new List<KeyValuePair<string, JsonData>>() : null;
        }

        public bool IsObject { get { return _type == JsonType.Object; } }
        public bool IsArray { get { return _type == JsonType.Array; } }
        public bool IsString { get { return _type == JsonType.String; } }
        public bool IsInt { get { return _type == JsonType.Int; } }
        public bool IsLong { get { return _type == JsonType.Long; } }
        public bool IsDouble { get { return _type == JsonType.Double; } }
        public bool IsBoolean { get { return _type == JsonType.Boolean; } }

        /// <summary>True for no record, or one that IsEmpty.</summary>
        public static bool IsNullOrEmpty(JsonData json) { return json == null || json.IsEmpty(); }

        /// <summary>True for none, an empty string, array or object.</summary>
        public bool IsEmpty()
        {
            switch (_type)
            {
                case JsonType.None: return true;
                case JsonType.String: return string.IsNullOrEmpty((string)_value);
                case JsonType.Array: return _list.Count == 0;
                case JsonType.Object: return _object.Count == 0;
            }
            return false;
        }

        /// <summary>
        /// Count is 0 for a value that is neither an array nor an object, where LitJson's Count
        /// throws InvalidOperationException.
        /// </summary>
        public int Count { get { return _type == JsonType.Array ? _list.Count : _type == JsonType.Object ? _object.Count : 0; } }

        /// <summary>
        /// Keys is a new list here, empty for a value that is not an object; LitJson's Keys turns a
        /// None value into an object and throws InvalidOperationException for other values that are
        /// not objects.
        /// </summary>
        public ICollection<string> Keys { get { return _type == JsonType.Object ? _object.Select(p => p.Key).ToList() : new List<string>(); } }

        /// <summary>An object's members by key (a copy; null for other values).</summary>
        public IDictionary<string, JsonData> Inst_object { get { return _type == JsonType.Object ? _object.ToDictionary(p => p.Key, p => p.Value) : null; } }

        public bool ContainsKey(string key) { return _type == JsonType.Object && _object.Any(p => p.Key == key); }

        /// <summary>A member of an object (null when it has none; setting one makes this an object).</summary>
        public JsonData this[string key]
        {
            // A missing key or a value that is not an object gives null; LitJson's getter throws
            // KeyNotFoundException for a missing key and InvalidOperationException for a value
            // that is neither an object nor None.
            get
            {
                if (_type != JsonType.Object) return null;
                foreach (var p in _object) if (p.Key == key) return p.Value;
                return null;
            }
            // The setter turns any value into an object and drops what it held; LitJson does this
            // only for a None value and throws InvalidOperationException for the other types.
            set
            {
                if (_type != JsonType.Object) SetJsonType(JsonType.Object);
                for (int i = 0; i < _object.Count; i++)
                    if (_object[i].Key == key) { _object[i] = new KeyValuePair<string, JsonData>(key, value); return; }
                _object.Add(new KeyValuePair<string, JsonData>(key, value));
            }
        }

        /// <summary>An element of an array, or the index-th member of an object.</summary>
        public JsonData this[int index]
        {
            get { return _type == JsonType.Array ? _list[index] : _object[index].Value; }
            set
            {
                if (_type == JsonType.Array) _list[index] = value;
                else _object[index] = new KeyValuePair<string, JsonData>(_object[index].Key, value);
            }
        }

        /// <summary>Appends to an array (this becomes one); returns the new element's index.</summary>
        public int Add(object value)
        {
            // Any value becomes an array here, dropping what it held; LitJson's Add converts only
            // a None value and throws InvalidOperationException for the other types.
            if (_type != JsonType.Array) SetJsonType(JsonType.Array);
            _list.Add(value as JsonData ?? new JsonData(value));
            return _list.Count - 1;
        }

        /// <summary>Sets an object's member (this becomes one); a record nothing was put in is written as {}.</summary>
        public void Add(string key, object value)
        {
            var record = value as JsonData;
            if (record != null && record._type == JsonType.None) record.SetJsonType(JsonType.Object);
            this[key] = record ?? new JsonData(value);
        }

        /// <summary>Empties an object or an array.</summary>
        public void Clear()
        {
            if (_type == JsonType.Object) _object.Clear();
            else if (_type == JsonType.Array) _list.Clear();
        }

        public bool Remove(string key)
        {
            if (_type != JsonType.Object) return false;
            return _object.RemoveAll(p => p.Key == key) > 0;
        }

        public string AsString { get { return _type == JsonType.None ? null : _type == JsonType.String ? (string)_value : ToString(); } }
        public int AsInt { get { return (int)AsDouble; } }
        public long AsLong { get { return _type == JsonType.Long ? (long)_value : (long)AsDouble; } }
        public uint AsUint { get { return (uint)AsDouble; } }
        public float AsFloat { get { return (float)AsDouble; } }

        public double AsDouble
        {
            get
            {
                switch (_type)
                {
                    case JsonType.Int: return (int)_value;
                    case JsonType.Long: return (long)_value;
                    case JsonType.Double: return (double)_value;
                    case JsonType.Boolean: return (bool)_value ? 1 : 0;
                    case JsonType.String:
                        double d;
                        return double.TryParse((string)_value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
                }
                return 0;
            }
        }

        public bool AsBool
        {
            get
            {
                if (_type == JsonType.Boolean) return (bool)_value;
                if (_type == JsonType.String) return string.Equals((string)_value, "true", StringComparison.OrdinalIgnoreCase);
                return AsDouble != 0;
            }
        }

        /// <summary>foreach gives an array's elements as JsonData (an object's member values).</summary>
        public IEnumerator<JsonData> GetEnumerator()
        {
            if (_type == JsonType.Array) return _list.GetEnumerator();
            if (_type == JsonType.Object) return _object.Select(p => p.Value).GetEnumerator();
            return Enumerable.Empty<JsonData>().GetEnumerator();
        }

        /// <summary>As IEnumerable: arrays enumerate their elements, objects their members as KeyValuePair&lt;string, JsonData&gt;.</summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            if (_type == JsonType.Object) return _object.GetEnumerator();
            return GetEnumerator();
        }

        public string ToJson() { return ToToken().ToString(Newtonsoft.Json.Formatting.None); }

        /// <summary>A string's text, a number's or boolean's invariant text; "JsonData object"/"JsonData array" otherwise.</summary>
        public override string ToString()
        {
            switch (_type)
            {
                case JsonType.String: return (string)_value;
                case JsonType.Int: return ((int)_value).ToString(CultureInfo.InvariantCulture);
                case JsonType.Long: return ((long)_value).ToString(CultureInfo.InvariantCulture);
                case JsonType.Double: return ((double)_value).ToString("R", CultureInfo.InvariantCulture);
                case JsonType.Boolean: return (bool)_value ? "True" : "False";
                case JsonType.Object: return "JsonData object";
                case JsonType.Array: return "JsonData array";
            }
            return "";
        }

        public bool Equals(JsonData other)
        {
            if (other == null || other._type != _type) return false;
            // Objects and arrays count as equal here when their JSON text matches, so members must
            // be in the same order; LitJson compares their member collections by reference.
            if (_type == JsonType.Object || _type == JsonType.Array) return ReferenceEquals(this, other) || ToJson() == other.ToJson();
            return Equals(_value, other._value);
        }

        internal JToken ToToken()
        {
            switch (_type)
            {
                case JsonType.Object:
                    var o = new JObject();
                    foreach (var p in _object) o[p.Key] = p.Value == null ? JValue.CreateNull() : p.Value.ToToken();
                    return o;
                case JsonType.Array:
                    return new JArray(_list.Select(e => e == null ? JValue.CreateNull() : e.ToToken()));
                case JsonType.None:
                    return JValue.CreateNull();
            }
            return new JValue(_value);
        }

        internal static JsonData FromToken(JToken token)
        {
            var d = new JsonData();
            switch (token.Type)
            {
                case JTokenType.Object:
                    d.SetJsonType(JsonType.Object);
                    foreach (var p in ((JObject)token).Properties()) d._object.Add(new KeyValuePair<string, JsonData>(p.Name, FromToken(p.Value)));
                    break;
                case JTokenType.Array:
                    d.SetJsonType(JsonType.Array);
                    foreach (var e in (JArray)token) d._list.Add(FromToken(e));
                    break;
                case JTokenType.Integer:
                    long l = token.Value<long>();
                    if (l >= int.MinValue && l <= int.MaxValue) { d._type = JsonType.Int; d._value = (int)l; }
                    else { d._type = JsonType.Long; d._value = l; }
                    break;
                case JTokenType.Float: d._type = JsonType.Double; d._value = token.Value<double>(); break;
                case JTokenType.Boolean: d._type = JsonType.Boolean; d._value = token.Value<bool>(); break;
                case JTokenType.Null:
                case JTokenType.Undefined: break;
                default: d._type = JsonType.String; d._value = token.ToString(); break;
            }
            return d;
        }
    }

    public delegate TValue ImporterFunc<TJson, TValue>(TJson input);

    /// <summary>Objects to JSON and back through their public fields and properties.</summary>
    public static class JsonMapper
    {
        private static readonly List<Newtonsoft.Json.JsonConverter> importers = new List<Newtonsoft.Json.JsonConverter>();

        /// <summary>ToObject&lt;T&gt; fills a TValue member from a JSON value read as TJson through the importer.</summary>
        public static void RegisterImporter<TJson, TValue>(ImporterFunc<TJson, TValue> importer)
        {
            importers.RemoveAll(c => c is Importer<TJson, TValue>);
            importers.Add(new Importer<TJson, TValue>(importer));
        }

        private class Importer<TJson, TValue> : Newtonsoft.Json.JsonConverter
        {
            private readonly ImporterFunc<TJson, TValue> _importer;
            public Importer(ImporterFunc<TJson, TValue> importer) { _importer = importer; }
            public override bool CanWrite { get { return false; } }
            public override bool CanConvert(Type type) { return type == typeof(TValue); }
            public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type type, object existing, Newtonsoft.Json.JsonSerializer serializer)
            {
                return _importer(JToken.Load(reader).ToObject<TJson>());
            }
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, Newtonsoft.Json.JsonSerializer serializer) { throw new NotSupportedException(); }
        }

        public static string ToJson(object obj)
        {
            var d = obj as JsonData;
            if (d != null) return d.ToJson();
            return Newtonsoft.Json.JsonConvert.SerializeObject(obj);
        }

        /// <summary>The JSON text as JsonData; a string stays the text it was (one that looks like a date too).</summary>
        public static JsonData ToObject(string json)
        {
            var reader = new Newtonsoft.Json.JsonTextReader(new StringReader(json)) { DateParseHandling = Newtonsoft.Json.DateParseHandling.None };
            return JsonData.FromToken(JToken.Load(reader));
        }

        public static T ToObject<T>(string json)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json, importers.ToArray());
        }

        public static T ToObject<T>(TextReader reader) { return ToObject<T>(reader.ReadToEnd()); }

        public static object ToObject(string json, Type type)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject(json, type, importers.ToArray());
        }
    }
}
