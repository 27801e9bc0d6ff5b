// Part of the Unity engine stand-in: JsonUtility (Unity's serialization rules: public and [SerializeField] fields,
// nested [Serializable] classes, arrays and lists; object references as {"instanceID":n}).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static partial class JsonUtility
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            Type t = obj.GetType();
            // Unlike Unity, which throws this message for engine types (Object subclasses other
            // than MonoBehaviour and ScriptableObject), this stub throws it for primitives,
            // strings, enums, arrays and collections, and does not reject engine types here.
            if (t.IsPrimitive || t == typeof(string) || t.IsArray || FieldSerializer.ElementType(t) != null || t.IsEnum)
                throw new ArgumentException("JsonUtility.ToJson does not support engine types.");
            var sb = new StringBuilder();
            WriteObject(sb, obj, prettyPrint, 0, 0);
            return sb.ToString();
        }

        static void Indent(StringBuilder sb, bool pretty, int level) { if (pretty) { sb.Append('\n'); sb.Append(' ', level * 4); } }

        static void WriteObject(StringBuilder sb, object obj, bool pretty, int level, int depth)
        {
            sb.Append('{');
            bool first = true;
            foreach (var f in FieldSerializer.SerializedFields(obj.GetType()))
            {
                if (!first) sb.Append(',');
                first = false;
                Indent(sb, pretty, level + 1);
                WriteString(sb, f.Name);
                sb.Append(pretty ? ": " : ":");
                WriteValue(sb, f.GetValue(obj), f.FieldType, pretty, level + 1, depth + 1);
            }
            if (!first) Indent(sb, pretty, level);
            sb.Append('}');
        }

        static void WriteValue(StringBuilder sb, object v, Type type, bool pretty, int level, int depth)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                var o = v as Object;
                sb.Append("{\"instanceID\":").Append(o ? o.GetInstanceID() : 0).Append('}');
                return;
            }
            if (type == typeof(string)) { WriteString(sb, (string)v ?? ""); return; }
            if (type == typeof(bool)) { sb.Append((bool)v ? "true" : "false"); return; }
            if (type.IsEnum) { sb.Append(System.Convert.ToInt64(v, Inv).ToString(Inv)); return; }
            if (type == typeof(float)) { sb.Append(FormatFloat((float)v)); return; }
            if (type == typeof(double)) { sb.Append(((double)v).ToString("R", Inv)); return; }
            if (type.IsPrimitive || type == typeof(decimal)) { sb.Append(System.Convert.ToString(type == typeof(char) ? (object)(int)(char)v : v, Inv)); return; }
            Type elem = FieldSerializer.ElementType(type);
            if (elem != null)
            {
                sb.Append('[');
                bool first = true;
                if (v != null)
                    foreach (var item in (IEnumerable)v)
                    {
                        if (!first) sb.Append(',');
                        first = false;
                        Indent(sb, pretty, level + 1);
                        WriteValue(sb, item, elem, pretty, level + 1, depth + 1);
                    }
                if (!first) Indent(sb, pretty, level);
                sb.Append(']');
                return;
            }
            if (v == null) v = depth < 8 ? FieldSerializer.NewInstance(type) : null;
            if (v == null) { sb.Append("{}"); return; }
            WriteObject(sb, v, pretty, level, depth);
        }

        static string FormatFloat(float f)
        {
            if (float.IsNaN(f)) return "NaN";
            if (float.IsInfinity(f)) return f > 0 ? "Infinity" : "-Infinity";
            return f.ToString("R", Inv);
        }

        static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("X4")); else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (type == null) throw new ArgumentNullException("type");
            // Unlike Unity, which also rejects abstract target types with this ArgumentException,
            // this stub checks only for Object-derived types.
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            if (type.IsPrimitive || type == typeof(string) || type.IsArray || type.IsEnum) throw new ArgumentException("JSON must represent an object type.");
            var root = new Parser(json).ParseRoot();
            var dict = root as Dictionary<string, object>;
            if (dict == null) throw new ArgumentException("JSON must represent an object type.");
            object obj = FieldSerializer.NewInstance(type);
            Fill(obj, dict);
            return obj;
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json)) return;
            if (objectToOverwrite == null) throw new ArgumentNullException("objectToOverwrite");
            // Unlike Unity, which throws an ArgumentException when the target is an engine Object
            // other than a MonoBehaviour or ScriptableObject, this stub overwrites any non-null
            // target.
            var dict = new Parser(json).ParseRoot() as Dictionary<string, object>;
            if (dict == null) throw new ArgumentException("JSON must represent an object type.");
            Fill(objectToOverwrite, dict);
        }

        static void Fill(object obj, Dictionary<string, object> dict)
        {
            foreach (var f in FieldSerializer.SerializedFields(obj.GetType()))
            {
                object raw;
                if (!dict.TryGetValue(f.Name, out raw)) continue;
                object current = f.GetValue(obj);
                f.SetValue(obj, ToType(raw, f.FieldType, current));
            }
        }

        /// <summary>A JSON number kept as its text, so each target type parses it exactly.</summary>
        sealed class Number { public string Text; }

        static object ToType(object raw, Type type, object current)
        {
            if (typeof(Object).IsAssignableFrom(type)) return current;
            if (raw == null) return type.IsValueType ? Activator.CreateInstance(type) : (type == typeof(string) ? null : current);
            if (type == typeof(string)) return raw is Number ? ((Number)raw).Text : raw is bool ? ((bool)raw ? "true" : "false") : raw as string;
            if (type == typeof(bool)) return raw is bool ? (bool)raw : raw is Number && ((Number)raw).Text != "0";
            if (type.IsEnum)
            {
                if (raw is Number) return Enum.ToObject(type, long.Parse(((Number)raw).Text, NumberStyles.Integer, Inv));
                return Enum.Parse(type, raw.ToString(), true);
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                string text = raw is Number ? ((Number)raw).Text : raw.ToString();
                if (type == typeof(float)) return float.Parse(text, NumberStyles.Float, Inv);
                if (type == typeof(double)) return double.Parse(text, NumberStyles.Float, Inv);
                if (type == typeof(decimal)) return decimal.Parse(text, NumberStyles.Float, Inv);
                if (type == typeof(char)) return (char)int.Parse(text, Inv);
                decimal d;
                if (decimal.TryParse(text, NumberStyles.Float, Inv, out d)) return System.Convert.ChangeType(Math.Truncate(d), type, Inv);
                return System.Convert.ChangeType(double.Parse(text, NumberStyles.Float, Inv), type, Inv);
            }
            Type elem = FieldSerializer.ElementType(type);
            if (elem != null)
            {
                var items = raw as List<object>;
                if (items == null) return current;
                return FieldSerializer.MakeCollection(type, elem, items.Select(x => ToType(x, elem, null)).ToList());
            }
            var dict = raw as Dictionary<string, object>;
            if (dict == null) return current;
            object target = current ?? FieldSerializer.NewInstance(type);
            Fill(target, dict);
            return target;
        }

        sealed class Parser
        {
            readonly string s;
            int i;
            public Parser(string json) { s = json; }
            void Ws() { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }
            Exception Error(string what) { return new ArgumentException("JSON parse error: " + what + " at " + i); }
            public object ParseRoot() { var v = Value(); return v; }
            object Value()
            {
                Ws();
                if (i >= s.Length) throw Error("unexpected end");
                char c = s[i];
                if (c == '{') return Obj();
                if (c == '[') return Arr();
                if (c == '"') return Str();
                if (string.CompareOrdinal(s, i, "true", 0, 4) == 0) { i += 4; return true; }
                if (string.CompareOrdinal(s, i, "false", 0, 5) == 0) { i += 5; return false; }
                if (string.CompareOrdinal(s, i, "null", 0, 4) == 0) { i += 4; return null; }
                int start = i;
                while (i < s.Length && "+-0123456789.eEINaity".IndexOf(s[i]) >= 0) i++;
                if (i == start) throw Error("unexpected '" + c + "'");
                return new Number { Text = s.Substring(start, i - start) };
            }
            Dictionary<string, object> Obj()
            {
                var d = new Dictionary<string, object>();
                i++; Ws();
                if (i < s.Length && s[i] == '}') { i++; return d; }
                while (true)
                {
                    Ws();
                    string key = Str();
                    Ws();
                    if (i >= s.Length || s[i] != ':') throw Error("':' expected");
                    i++;
                    d[key] = Value();
                    Ws();
                    if (i < s.Length && s[i] == ',') { i++; continue; }
                    if (i < s.Length && s[i] == '}') { i++; return d; }
                    throw Error("',' or '}' expected");
                }
            }
            List<object> Arr()
            {
                var l = new List<object>();
                i++; Ws();
                if (i < s.Length && s[i] == ']') { i++; return l; }
                while (true)
                {
                    l.Add(Value());
                    Ws();
                    if (i < s.Length && s[i] == ',') { i++; continue; }
                    if (i < s.Length && s[i] == ']') { i++; return l; }
                    throw Error("',' or ']' expected");
                }
            }
            string Str()
            {
                if (i >= s.Length || s[i] != '"') throw Error("string expected");
                i++;
                var sb = new StringBuilder();
                while (i < s.Length && s[i] != '"')
                {
                    char c = s[i++];
                    if (c != '\\') { sb.Append(c); continue; }
                    char e = s[i++];
                    switch (e)
                    {
                        case 'n': sb.Append('\n'); break;
                        case 'r': sb.Append('\r'); break;
                        case 't': sb.Append('\t'); break;
                        case 'b': sb.Append('\b'); break;
                        case 'f': sb.Append('\f'); break;
                        case 'u': sb.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber)); i += 4; break;
                        default: sb.Append(e); break;
                    }
                }
                i++;
                return sb.ToString();
            }
        }
    }
}
