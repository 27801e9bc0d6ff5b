// Part of the Unity engine stand-in: reads the stand-in's prefab text format.
//   GameObject: Name [!inactive]          (children: nested GameObject lines, 2 spaces deeper)
//     Component: Full.Type.Name[, Assembly]
//       field: value                      (public/[SerializeField] field or settable property; "a.b: v" sets a nested field)
// Values: numbers, true/false, enum names, strings (rest of the line), "1,2,3" vectors/colours (or #RRGGBB[AA]),
// "[a, b, c]" arrays/lists, "@path/from/root" (GameObject), "@path:Type" (component), "@" the root;
// an asset field (Sprite, TextAsset, prefab...) may name a Resources path.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class PrefabLoader
    {
        /// <summary>The bundle whose asset is being read: its asset fields name that bundle's assets first.</summary>
        [ThreadStatic] internal static AssetBundle LoadingBundle;

        class Node
        {
            public int Indent;
            public string Kind, Text;
            public int Line;
            public List<Node> Children = new List<Node>();
        }

        /// <summary>
        /// Depth is the leading spaces halved, with a tab counting as two, so three spaces give
        /// depth 1; each line becomes a child of the nearest earlier line of smaller depth, and the
        /// text before its first colon is its kind.
        /// </summary>
        static List<Node> Parse(string[] lines)
        {
            var roots = new List<Node>();
            var stack = new List<Node>();
            for (int i = 0; i < lines.Length; i++)
            {
                string raw = lines[i].TrimEnd('\r');
                string t = raw.Trim();
                if (t.Length == 0 || t.StartsWith("#")) continue;
                int spaces = 0;
                while (spaces < raw.Length && (raw[spaces] == ' ' || raw[spaces] == '\t')) spaces += raw[spaces] == '\t' ? 2 : 1;
                int colon = t.IndexOf(':');
                var n = new Node { Indent = spaces / 2, Line = i + 1 };
                if (colon < 0) { n.Kind = t; n.Text = ""; }
                else
                {
                    n.Kind = t.Substring(0, colon).Trim();
                    n.Text = t.Substring(colon + 1);
                    if (n.Text.StartsWith(" ")) n.Text = n.Text.Substring(1);
                }
                while (stack.Count > 0 && stack[stack.Count - 1].Indent >= n.Indent) stack.RemoveAt(stack.Count - 1);
                if (stack.Count == 0) roots.Add(n); else stack[stack.Count - 1].Children.Add(n);
                stack.Add(n);
            }
            return roots;
        }

        /// <summary>The root GameObjects of a prefab file in Resources ("Scenes/Main" for a scene); empty if there is none.</summary>
        internal static List<GameObject> LoadRoots(string resourcePath)
        {
            string file = Path.Combine(Resources.Root, resourcePath + ".prefab");
            if (!File.Exists(file)) return new List<GameObject>();
            return LoadRoots(File.ReadAllLines(file), file);
        }

        internal static List<GameObject> LoadRoots(string[] lines, string file)
        {
            var result = new List<GameObject>();
            foreach (var n in Parse(lines))
            {
                if (n.Kind != "GameObject") { Warn(file, n, "expected a GameObject line"); continue; }
                var fields = new List<KeyValuePair<Component, Node>>();
                GameObject root = Build(n, null, fields, file);
                // Fields are set only after the whole tree is built, so an "@path" value can name
                // an object declared further down.
                foreach (var f in fields) SetMember(f.Key, f.Value, root, file);
                result.Add(root);
            }
            return result;
        }

        static GameObject Build(Node n, GameObject parent, List<KeyValuePair<Component, Node>> fields, string file)
        {
            string name = n.Text.Trim();
            bool inactive = false;
            if (name.EndsWith("!inactive")) { inactive = true; name = name.Substring(0, name.Length - "!inactive".Length).TrimEnd(); }
            bool rect = n.Children.Any(c => c.Kind == "Component" && TypeName(c.Text) == "UnityEngine.RectTransform");
            var go = new GameObject(name, true, rect);
            go.m_ActiveSelf = !inactive;
            if (parent != null)
            {
                go.m_Transform.m_Parent = parent.m_Transform;
                parent.m_Transform.m_Children.Add(go.m_Transform);
            }
            foreach (var c in n.Children)
            {
                if (c.Kind == "GameObject") { Build(c, go, fields, file); continue; }
                if (c.Kind == "tag") { go.tag = c.Text.Trim(); continue; }
                if (c.Kind == "layer") { go.layer = int.Parse(c.Text.Trim(), CultureInfo.InvariantCulture); continue; }
                if (c.Kind != "Component") { Warn(file, c, "expected GameObject or Component"); continue; }
                Type type = FindType(c.Text);
                if (type == null || !typeof(Component).IsAssignableFrom(type)) { Warn(file, c, "unknown component type " + c.Text.Trim()); continue; }
                // A Transform line edits the existing transform, and a repeated
                // DisallowMultipleComponent type reuses the first component instead of adding one.
                Component comp = typeof(Transform).IsAssignableFrom(type) ? go.m_Transform : go.GetComponent(type) != null && type.IsDefined(typeof(DisallowMultipleComponent), true) ? go.GetComponent(type) : Component.Create(type, go);
                foreach (var f in c.Children) fields.Add(new KeyValuePair<Component, Node>(comp, f));
            }
            return go;
        }

        internal static ScriptableObject LoadScriptableObject(string[] lines, string file)
        {
            foreach (var n in Parse(lines))
            {
                Type type = FindType(n.Text);
                if (n.Kind != "ScriptableObject" || type == null) { Warn(file, n, "expected ScriptableObject: Type"); continue; }
                var so = (ScriptableObject)FieldSerializer.NewInstance(type);
                FieldSerializer.FillNulls(so);
                foreach (var f in n.Children) SetMember(so, f, null, file);
                return so;
            }
            return null;
        }

        static void Warn(string file, Node n, string message) { Debug.LogWarning(Path.GetFileName(file) + ":" + n.Line + ": " + message); }

        static string TypeName(string text) { int c = text.IndexOf(','); return (c < 0 ? text : text.Substring(0, c)).Trim(); }

        /// <summary>"Full.Name[, Assembly]": looked up in every loaded assembly if no assembly is named.</summary>
        internal static Type FindType(string text)
        {
            string name = TypeName(text);
            int c = text.IndexOf(',');
            if (c >= 0)
            {
                var t = Type.GetType(name + ", " + text.Substring(c + 1).Trim(), false);
                if (t != null) return t;
                string asmName = text.Substring(c + 1).Trim();
                try { t = Assembly.Load(asmName).GetType(name, false); } catch (Exception) { }
                if (t != null) return t;
            }
            for (int pass = 0; pass < 2; pass++)
            {
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type t;
                    try { t = asm.GetType(name, false); } catch (Exception) { continue; }
                    if (t != null) return t;
                }
                // The second pass runs only the first time a type is missed: after that
                // LoadEngineFolder returns false and the search stops.
                if (pass == 0 && !LoadEngineFolder()) break;
            }
            return null;
        }

        static bool s_FolderLoaded;
        /// <summary>Loads the assemblies beside UnityEngine.dll (as the player does) once, for a type not found yet.</summary>
        static bool LoadEngineFolder()
        {
            if (s_FolderLoaded) return false;
            s_FolderLoaded = true;
            var loaded = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name));
            foreach (var file in Directory.GetFiles(Application.EngineFolder, "*.dll"))
            {
                try
                {
                    var an = AssemblyName.GetAssemblyName(file);
                    if (!loaded.Contains(an.Name)) Assembly.LoadFrom(file);
                }
                catch (Exception) { }
            }
            return true;
        }

        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static FieldInfo FindField(Type t, string name)
        {
            for (; t != null; t = t.BaseType)
            {
                var f = t.GetField(name, Any | BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
            return null;
        }
        static PropertyInfo FindProperty(Type t, string name)
        {
            for (; t != null; t = t.BaseType)
            {
                var p = t.GetProperty(name, Any | BindingFlags.DeclaredOnly);
                if (p != null && p.GetIndexParameters().Length == 0) return p;
            }
            return null;
        }

        /// <summary>Sets "field: value" (or "a.b.c: value") on target.</summary>
        static void SetMember(object target, Node n, GameObject root, string file)
        {
            try
            {
                string[] path = n.Kind.Split('.');
                object obj = target;
                for (int i = 0; i < path.Length - 1; i++)
                {
                    var f = FindField(obj.GetType(), path[i]);
                    if (f == null) { Warn(file, n, "no field " + path[i] + " in " + obj.GetType().Name); return; }
                    object inner = f.GetValue(obj);
                    if (inner == null) { inner = FieldSerializer.NewInstance(f.FieldType); f.SetValue(obj, inner); }
                    // A struct field is a copy, so the rest of the path is set on that copy and
                    // the copy is written back.
                    if (inner.GetType().IsValueType)
                    {
                        var sub = new Node { Kind = string.Join(".", path.Skip(i + 1).ToArray()), Text = n.Text, Line = n.Line };
                        SetMember(inner, sub, root, file);
                        f.SetValue(obj, inner);
                        return;
                    }
                    obj = inner;
                }
                string name = path[path.Length - 1];
                var field = FindField(obj.GetType(), name);
                if (field != null) { field.SetValue(obj, Convert(n.Text, field.FieldType, root, file, n)); return; }
                var prop = FindProperty(obj.GetType(), name);
                if (prop != null && prop.CanWrite) { prop.SetValue(obj, Convert(n.Text, prop.PropertyType, root, file, n), null); return; }
                Warn(file, n, "no field or settable property " + name + " in " + obj.GetType().FullName);
            }
            catch (Exception e)
            {
                Warn(file, n, "cannot set " + n.Kind + ": " + (e.InnerException ?? e).Message);
            }
        }

        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        static float[] Numbers(string s)
        {
            return s.Trim().Trim('(', ')').Split(',').Select(x => float.Parse(x.Trim(), NumberStyles.Float, Inv)).ToArray();
        }

        /// <summary>Splits "a, (1,2), [x, y]" at top-level commas.</summary>
        internal static List<string> SplitList(string s)
        {
            var parts = new List<string>();
            int depth = 0, start = 0;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '(' || c == '[' || c == '{') depth++;
                else if (c == ')' || c == ']' || c == '}') depth--;
                else if (c == ',' && depth == 0) { parts.Add(s.Substring(start, i - start).Trim()); start = i + 1; }
            }
            string last = s.Substring(start).Trim();
            // An empty string gives no items, while "a," gives "a" and an empty last item.
            if (last.Length > 0 || parts.Count > 0) parts.Add(last);
            return parts;
        }

        static object Convert(string text, Type type, GameObject root, string file, Node n)
        {
            string s = text.Trim();
            if (type == typeof(string)) return text;
            if (typeof(Object).IsAssignableFrom(type)) return Reference(s, type, root);
            Type elem = FieldSerializer.ElementType(type);
            if (elem != null)
            {
                string inner = s.StartsWith("[") && s.EndsWith("]") ? s.Substring(1, s.Length - 2) : s;
                var items = SplitList(inner).Select(x => Convert(x, elem, root, file, n)).ToList();
                return FieldSerializer.MakeCollection(type, elem, items);
            }
            if (type == typeof(bool)) return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
            if (type.IsEnum)
            {
                long v = 0;
                foreach (var part in s.Split('|', ','))
                    v |= System.Convert.ToInt64(Enum.Parse(type, part.Trim(), true), Inv);
                return Enum.ToObject(type, v);
            }
            if (type.IsPrimitive || type == typeof(decimal)) return System.Convert.ChangeType(double.Parse(s, NumberStyles.Float, Inv), type, Inv);
            if (type == typeof(Vector2)) { var f = Numbers(s); return new Vector2(f[0], f[1]); }
            if (type == typeof(Vector3)) { var f = Numbers(s); return new Vector3(f[0], f[1], f.Length > 2 ? f[2] : 0f); }
            if (type == typeof(Vector4)) { var f = Numbers(s); return new Vector4(f[0], f[1], f.Length > 2 ? f[2] : 0f, f.Length > 3 ? f[3] : 0f); }
            // Three numbers go to Quaternion.Euler, four are taken as the raw components.
            if (type == typeof(Quaternion)) { var f = Numbers(s); return f.Length == 3 ? Quaternion.Euler(f[0], f[1], f[2]) : new Quaternion(f[0], f[1], f[2], f[3]); }
            if (type == typeof(Rect)) { var f = Numbers(s); return new Rect(f[0], f[1], f[2], f[3]); }
            if (type == typeof(Color) || type == typeof(Color32))
            {
                Color c;
                if (s.StartsWith("#"))
                {
                    string h = s.Substring(1);
                    Func<int, float> at = i => int.Parse(h.Substring(i, 2), NumberStyles.HexNumber) / 255f;
                    c = new Color(at(0), at(2), at(4), h.Length >= 8 ? at(6) : 1f);
                }
                else
                {
                    var f = Numbers(s);
                    c = new Color(f[0], f[1], f[2], f.Length > 3 ? f[3] : 1f);
                    // Color32 from numbers takes 0-255 channels, as in "255,0,0", while Color
                    // numbers are 0-1; "#FF000080" gives half-transparent red for either type.
                    if (type == typeof(Color32)) return new Color32((byte)f[0], (byte)f[1], (byte)f[2], (byte)(f.Length > 3 ? f[3] : 255));
                }
                return type == typeof(Color) ? (object)c : (Color32)c;
            }
            if (FieldSerializer.IsSerializableClass(type) && s.StartsWith("{"))
                return JsonUtility.FromJson(s, type);
            return System.Convert.ChangeType(s, type, Inv);
        }

        /// <summary>"@path[:Type]" inside the prefab, or a Resources path for an asset.</summary>
        static object Reference(string s, Type type, GameObject root)
        {
            if (s.Length == 0 || s == "null") return null;
            // A plain path is looked up in the bundle being loaded first, then in Resources.
            if (!s.StartsWith("@")) return (LoadingBundle != null ? LoadingBundle.LoadAsset(s, type) : null) ?? Resources.Load(s, type);
            if (root == null) return null;
            string path = s.Substring(1), typeName = null;
            int colon = path.IndexOf(':');
            if (colon >= 0) { typeName = path.Substring(colon + 1).Trim(); path = path.Substring(0, colon); }
            path = path.Trim().Trim('/');
            Transform t = path.Length == 0 ? root.m_Transform : root.m_Transform.Find(path);
            if (t == null) throw new ArgumentException("no object at @" + path);
            GameObject go = t.m_GameObject;
            if (typeName != null)
            {
                Type ct = FindType(typeName);
                Component c = ct != null ? go.GetComponent(ct) : go.LiveComponents().FirstOrDefault(x => x.GetType().Name == typeName || x.GetType().FullName == typeName);
                if (c == null) throw new ArgumentException("no component " + typeName + " at @" + path);
                return c;
            }
            if (type == typeof(GameObject) || type == typeof(Object)) return go;
            return go.GetComponent(type);
        }
    }
}
