// Part of the Unity engine stand-in: Unity's field serialization rules, used by Instantiate (deep copy with references remapped),
// prefab loading and JsonUtility.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
    internal static class FieldSerializer
    {
        /// <summary>
        /// Nesting stops after 7 levels here, while Unity's serializer goes down to 10 levels.
        /// </summary>
        const int MaxDepth = 7;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        /// <summary>Public or [SerializeField] instance fields, not readonly, not [NonSerialized], of a serializable type; base class fields first.</summary>
        internal static FieldInfo[] SerializedFields(Type type)
        {
            lock (s_Fields)
            {
                FieldInfo[] result;
                if (s_Fields.TryGetValue(type, out result)) return result;
                var chain = new List<Type>();
                for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component); t = t.BaseType) chain.Insert(0, t);
                var list = new List<FieldInfo>();
                foreach (var t in chain)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
                        if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                        if (!IsSerializableType(f.FieldType)) continue;
                        list.Add(f);
                    }
                result = list.ToArray();
                s_Fields[type] = result;
                return result;
            }
        }

        internal static Type ElementType(Type t)
        {
            if (t.IsArray && t.GetArrayRank() == 1) return t.GetElementType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
            return null;
        }

        /// <summary>An array or List of the given collection type holding the items.</summary>
        internal static object MakeCollection(Type type, Type elem, IList<object> items)
        {
            if (type.IsArray)
            {
                var arr = Array.CreateInstance(elem, items.Count);
                for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                return arr;
            }
            var list = (IList)Activator.CreateInstance(type);
            foreach (var x in items) list.Add(x);
            return list;
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer || t == typeof(IntPtr)) return false;
            // Any non-generic struct counts as serializable here, while Unity serializes a
            // user-defined struct only if it is marked [Serializable].
            if (t.IsValueType) return !t.IsGenericType || t.IsDefined(typeof(SerializableAttribute), false);
            var e = ElementType(t);
            if (e != null) return ElementType(e) == null && IsSerializableType(e);
            if (t.IsArray) return false;
            return IsSerializableClass(t);
        }
        internal static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false) && !t.ContainsGenericParameters
                && !typeof(IDictionary).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly && t.Assembly != typeof(Uri).Assembly
                && !(t.Namespace ?? "").StartsWith("System");
        }

        internal static object NewInstance(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return FormatterServices.GetUninitializedObject(t); }
        }

        /// <summary>As Unity's deserializer: serialized strings, lists, arrays and serializable class fields are never null.</summary>
        internal static void FillNulls(object obj) { FillNulls(obj, 0); }
        static void FillNulls(object obj, int depth)
        {
            if (obj == null || depth > MaxDepth) return;
            foreach (var f in SerializedFields(obj.GetType()))
            {
                Type ft = f.FieldType;
                if (typeof(Object).IsAssignableFrom(ft) || ft.IsValueType) continue;
                object v = f.GetValue(obj);
                if (v == null)
                {
                    if (ft == typeof(string)) v = "";
                    else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (ElementType(ft) != null) v = NewInstance(ft);
                    else if (IsSerializableClass(ft) && depth < MaxDepth) v = NewInstance(ft);
                    if (v != null) f.SetValue(obj, v);
                }
                if (v != null && IsSerializableClass(ft)) FillNulls(v, depth + 1);
            }
        }

        /// <summary>Copies the serialized fields of src onto dst (same type), deep, mapping object references through remap.</summary>
        internal static void CopyFields(object src, object dst, Func<Object, Object> remap) { CopyFields(src, dst, remap, 0); }
        static void CopyFields(object src, object dst, Func<Object, Object> remap, int depth)
        {
            foreach (var f in SerializedFields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, remap, depth));
        }

        internal static object CopyValue(object v, Type declared, Func<Object, Object> remap, int depth)
        {
            if (v == null) return null;
            var o = v as Object;
            if (o != null) return remap != null ? remap(o) : o;
            // Values are copied by their runtime type. Unity's serializer uses the field's
            // declared type, so a derived instance in a base-typed field comes back as the base
            // type there, but keeps its derived type here.
            Type t = v.GetType();
            if (t.IsValueType || t == typeof(string)) return v;
            if (t.IsArray)
            {
                var src = (Array)v;
                var arr = Array.CreateInstance(t.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++) arr.SetValue(CopyValue(src.GetValue(i), t.GetElementType(), remap, depth + 1), i);
                return arr;
            }
            if (ElementType(t) != null && v is IList)
            {
                var list = (IList)NewInstance(t);
                foreach (var item in (IList)v) list.Add(CopyValue(item, ElementType(t), remap, depth + 1));
                return list;
            }
            // Past MaxDepth the source instance itself is returned, so the clone shares that
            // object with the original. Unity's Instantiate gives the copy its own instances of
            // plain serializable classes (those not marked [SerializeReference]).
            if (IsSerializableClass(t) && depth < MaxDepth)
            {
                object copy = NewInstance(t);
                CopyFields(v, copy, remap, depth + 1);
                return copy;
            }
            return v;
        }
    }

    /// <summary>Object.Instantiate: clones a GameObject hierarchy with its components' serialized fields.</summary>
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null) || original.m_Destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcRoot = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            if (srcRoot == null) return CloneAsset(original);

            var map = new Dictionary<Object, Object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneObject(srcRoot, null, map, pairs);
            Func<Object, Object> remap = o => { Object m; return map.TryGetValue(o, out m) ? m : o; };
            foreach (var p in pairs) FieldSerializer.CopyFields(p.Key, p.Value, remap);
            root.name = srcRoot.name + "(Clone)";

            Transform t = root.m_Transform;
            Transform st = srcRoot.m_Transform;
            if (position.HasValue)
            {
                if (parent != null) t.SetParent(parent, false);
                t.position = position.Value;
                t.rotation = rotation ?? Quaternion.identity;
            }
            else if (parent != null)
            {
                if (worldPositionStays) { t.position = st.position; t.rotation = st.rotation; t.localScale = st.lossyScale; }
                t.SetParent(parent, worldPositionStays);
            }
            else if (st.m_Parent != null)
            {
                t.position = st.position; t.rotation = st.rotation; t.localScale = st.lossyScale;
            }

            foreach (var g in root.SelfAndDescendants(true)) g.m_Building = false;
            Lifecycle.Refresh(root);
            return map[original];
        }

        static GameObject CloneObject(GameObject src, GameObject parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var g = new GameObject(src.name, false, src.m_Transform is RectTransform);
            g.m_Building = true;
            g.m_ActiveSelf = src.m_ActiveSelf;
            g.tag = src.tag; g.layer = src.layer; g.isStatic = src.isStatic;
            map[src] = g;
            map[src.m_Transform] = g.m_Transform;
            g.m_Transform.CopyFrom(src.m_Transform);
            if (parent != null)
            {
                g.m_Transform.Detach();
                g.m_Transform.m_Parent = parent.m_Transform;
                parent.m_Transform.m_Children.Add(g.m_Transform);
            }
            foreach (var c in src.LiveComponents().ToList())
            {
                if (c is Transform) continue;
                var copy = Component.Create(c.GetType(), g);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (var child in src.m_Transform.m_Children.ToList()) CloneObject(child.m_GameObject, g, map, pairs);
            return g;
        }

        static Object CloneAsset(Object original)
        {
            Object copy;
            if (original is ScriptableObject)
            {
                copy = (Object)FieldSerializer.NewInstance(original.GetType());
                FieldSerializer.CopyFields(original, copy, null);
            }
            else copy = original.CloneData();
            copy.name = original.name + "(Clone)";
            return copy;
        }
    }

    public partial class Object
    {
        /// <summary>A data copy of an asset (texture, sprite, material...) with its own identity.</summary>
        internal virtual Object CloneData()
        {
            var copy = (Object)MemberwiseClone();
            copy.m_InstanceId = s_NextId++;
            return copy;
        }
    }

    public partial class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)FieldSerializer.NewInstance(type);
            FieldSerializer.FillNulls(so);
            Messages.Call(so, "Awake");
            Messages.Call(so, "OnEnable");
            return so;
        }
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
    }
}
