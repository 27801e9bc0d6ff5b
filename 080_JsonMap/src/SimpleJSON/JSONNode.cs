// Stands in for the SimpleJSON library (no registry serves it; the part holds its enum files): the node tree the maps
// read (JSONNode, JSONObject, JSONArray and the value nodes), a real parser and writer. Own code from the callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    /// <summary>
    /// A JSON value. Reading a key or index that is not there gives a node whose Value is "" (Tag None), never null.
    /// </summary>
    public abstract class JSONNode : IEnumerable<JSONNode>
    {
        /// <summary>
        /// Subclasses report their kind here. The base members below give the answers of an empty
        /// or missing value, and each subclass overrides only what it holds.
        /// </summary>
        public abstract JSONNodeType Tag { get; }

        public virtual JSONNode this[string key]
        {
            // Scalar nodes have no keys or indexes, so any lookup returns the shared missing node
            // and writes are dropped. This lets chained reads like node["a"]["b"] run without null
            // checks.
            get { return JSONMissing.Instance; }
            set { }
        }

        public virtual JSONNode this[int index]
        {
            get { return JSONMissing.Instance; }
            set { }
        }

        public virtual string Value
        {
            get { return ""; }
            set { }
        }

        public virtual int Count
        {
            get { return 0; }
        }

        public virtual IEnumerable<JSONNode> Children
        {
            get { yield break; }
        }

        public bool IsObject { get { return Tag == JSONNodeType.Object; } }
        public bool IsArray { get { return Tag == JSONNodeType.Array; } }
        public bool IsString { get { return Tag == JSONNodeType.String; } }
        public bool IsNumber { get { return Tag == JSONNodeType.Number; } }
        public bool IsBoolean { get { return Tag == JSONNodeType.Boolean; } }
        /// <summary>
        /// Counts both a JSON null and a missing key as null.
        /// </summary>
        public bool IsNull { get { return Tag == JSONNodeType.NullValue || Tag == JSONNodeType.None; } }

        public virtual bool HasKey(string key)
        {
            return false;
        }

        public virtual void Add(string key, JSONNode item)
        {
        }

        public void Add(JSONNode item)
        {
            // Passes a null key to the keyed overload. On this base class both overloads do
            // nothing, so only node types that override the keyed Add store anything.
            Add(null, item);
        }

        public virtual JSONNode Remove(string key)
        {
            return null;
        }

        public virtual double AsDouble
        {
            get
            {
                double v;
                // Parses the text form with the invariant culture, so "1.5" reads the same in
                // every locale; text that is not a number gives 0.
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0.0;
            }
        }

        public float AsFloat
        {
            get { return (float)AsDouble; }
        }

        public int AsInt
        {
            // The cast truncates toward zero, so "2.9" gives 2 and "-2.9" gives -2.
            get { return (int)AsDouble; }
        }

        public long AsLong
        {
            get
            {
                long v;
                // Integer text is parsed as a long first, so large whole numbers keep digits a
                // double would round; only other text falls back to AsDouble.
                return long.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : (long)AsDouble;
            }
        }

        public virtual bool AsBool
        {
            get
            {
                bool v;
                // bool.TryParse accepts "true" or "false" in any case. Otherwise any number other
                // than 0 counts as true, so "1" is true, while "0" and "abc" are false.
                if (bool.TryParse(Value, out v)) return v;
                double d;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) && d != 0;
            }
        }

        public JSONObject AsObject
        {
            // Gives null, not the missing node, when this node is not an object.
            get { return this as JSONObject; }
        }

        public JSONArray AsArray
        {
            get { return this as JSONArray; }
        }

        public IEnumerator<JSONNode> GetEnumerator()
        {
            return Children.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            // Compact mode ignores indent, so NewLine adds nothing and the output has no line
            // breaks.
            Write(sb, JSONTextMode.Compact, 0, 0);
            return sb.ToString();
        }

        public string ToString(int indent)
        {
            var sb = new StringBuilder();
            // The indent is the number of spaces per nesting level.
            Write(sb, JSONTextMode.Indent, indent, 0);
            return sb.ToString();
        }

        internal abstract void Write(StringBuilder sb, JSONTextMode mode, int indent, int level);

        public static JSONNode Parse(string text)
        {
            return new JSONParser(text).ParseDocument();
        }

        public static implicit operator JSONNode(string s)
        {
            // A null string becomes a JSON null node, not a string node.
            return s == null ? (JSONNode)new JSONNull() : new JSONString(s);
        }

        public static implicit operator string(JSONNode node)
        {
            // A null node converts to null; any other node converts to its Value, so a missing key
            // reads as "".
            return node == null ? null : node.Value;
        }

        public static implicit operator JSONNode(double n)
        {
            return new JSONNumber(n);
        }

        public static implicit operator JSONNode(float n)
        {
            return new JSONNumber(n);
        }

        public static implicit operator JSONNode(int n)
        {
            return new JSONNumber(n);
        }

        public static implicit operator JSONNode(bool b)
        {
            return new JSONBool(b);
        }

        internal static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    // Escapes the quote, the backslash and the named control characters.
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("X4"));
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        internal static void NewLine(StringBuilder sb, JSONTextMode mode, int indent, int level)
        {
            if (mode != JSONTextMode.Indent) return;
            // Writes a line break and indent × level spaces: an indent of 2 at level 3 gives 6
            // spaces.
            sb.Append('\n').Append(' ', indent * level);
        }
    }

    /// <summary>Static entry the callers use: JSON.Parse(text).</summary>
    public static class JSON
    {
        public static JSONNode Parse(string text)
        {
            return JSONNode.Parse(text);
        }
    }

    /// <summary>What a missing key or index reads as: Value "", numbers 0, false; indexing it again gives itself.</summary>
    internal sealed class JSONMissing : JSONNode
    {
        /// <summary>
        /// A single shared instance serves every missing lookup. Since it is returned to callers,
        /// it must never hold state.
        /// </summary>
        internal static readonly JSONMissing Instance = new JSONMissing();

        public override JSONNodeType Tag
        {
            get { return JSONNodeType.None; }
        }

        public override JSONNode this[string key]
        {
            // Returns itself, so a chain of lookups past a missing key stays missing instead of
            // failing.
            get { return this; }
            set { }
        }

        public override JSONNode this[int index]
        {
            get { return this; }
            set { }
        }

        internal override void Write(StringBuilder sb, JSONTextMode mode, int indent, int level)
        {
            // Written out as a JSON null, so a missing value still gives valid JSON text.
            sb.Append("null");
        }
    }

    public class JSONString : JSONNode
    {
        private string _value;

        public JSONString(string value)
        {
            _value = value;
        }

        public override JSONNodeType Tag
        {
            get { return JSONNodeType.String; }
        }

        public override string Value
        {
            get { return _value; }
            set { _value = value; }
        }

        internal override void Write(StringBuilder sb, JSONTextMode mode, int indent, int level)
        {
            // A null _value would fail inside WriteString, which loops over the characters.
            WriteString(sb, _value);
        }
    }

    public class JSONNumber : JSONNode
    {
        private double _value;

        public JSONNumber(double value)
        {
            _value = value;
        }

        public override JSONNodeType Tag
        {
            get { return JSONNodeType.Number; }
        }

        public override string Value
        {
            // The round-trip "R" format keeps every digit needed to read back the same double.
            get { return _value.ToString("R", CultureInfo.InvariantCulture); }
            set
            {
                double v;
                // Text that does not parse leaves the number as it was.
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out v)) _value = v;
            }
        }

        public override double AsDouble
        {
            // Returns the stored double directly, without going through the text form.
            get { return _value; }
        }

        internal override void Write(StringBuilder sb, JSONTextMode mode, int indent, int level)
        {
            sb.Append(Value);
        }
    }

    public class JSONBool : JSONNode
    {
        private bool _value;

        public JSONBool(bool value)
        {
            _value = value;
        }

        public override JSONNodeType Tag
        {
            get { return JSONNodeType.Boolean; }
        }

        public override string Value
        {
            get { return _value ? "true" : "false"; }
            // bool.TryParse sets its out value to false when it fails, so text other than "true"
            // or "false" leaves this node false.
            set { bool.TryParse(value, out _value); }
        }

        public override bool AsBool
        {
            get { return _value; }
        }

        internal override void Write(StringBuilder sb, JSONTextMode mode, int indent, int level)
        {
            sb.Append(Value);
        }
    }

    public class JSONNull : JSONNode
    {
        public override JSONNodeType Tag
        {
            get { return JSONNodeType.NullValue; }
        }

        public override string Value
        {
            // Reads as the text "null", unlike a missing node, which reads as "".
            get { return "null"; }
            set { }
        }

        public override bool AsBool
        {
            // A JSON null is always false, without any text parsing.
            get { return false; }
        }

        internal override void Write(StringBuilder sb, JSONTextMode mode, int indent, int level)
        {
            sb.Append("null");
        }
    }
}
