/*
 * Turns an inspected type into a tree of properties: the factory lists a type's members, and each
 * InspectorProperty builds its child nodes and its drawer lazily on first access. Reads walk from
 * the root down through each owner to the member. Writes set the member and then write each owner
 * back up the chain. Paths join member names below the root with '/', and FindProperty walks the
 * same names back down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Inspector.Analyze.Reflecting.TypeAnalysis;
using Inspector.Analyze.Reflecting.TypeMember;
using Inspector.Common;
using TypeInfo = Inspector.Analyze.Reflecting.TypeAnalysis.TypeInfo;
using UnityEngine;
using UnityEngine.Events;

namespace Inspector.UI
{
    /// <summary>The property tree of an inspected type: the root stands for the object, its children for its members.</summary>
    internal class InspectorType
    {
        public IPropertyNode RootProperty { get; set; }
        public IInspectorProperty RootInspectorProperty { get; set; }
    }

    /// <summary>
    /// Builds property trees. An object shows its public fields and read-write properties, from its base types down to
    /// its own, stopping at the types the TypeFilter names. A member gets a drawer by its type (a custom drawer first);
    /// a member of a plain class or struct with no drawer opens into its own members, two levels deep.
    /// </summary>
    internal class InspectorTypeFactory : IInspectorTypeFactory
    {
        /// <summary>
        /// The root is depth 0 and always expands; members at depth 1 may expand and those at depth
        /// 2 never do, e.g. root, then a struct field a, then a/b, which has no children.
        /// </summary>
        internal const int MaxDepth = 2;

        internal readonly ITypeAnalysis TypeAnalysis = new TypeAnalysis();
        internal readonly ITypeFilter TypeFilter = new TypeFilter();
        internal readonly IPropertyDrawerFinder DrawerFinder = new PropertyDrawerSelector();

        public InspectorType Create(EditorNode node, Type type)
        {
            if (node == null) throw new ArgumentNullException("node");
            if (type == null) throw new ArgumentNullException("type");
            var root = new InspectorProperty(this, node, null, null, type);
            return new InspectorType { RootProperty = root, RootInspectorProperty = root };
        }

        /// <summary>The members shown for a type, base types' first.</summary>
        internal IEnumerable<IMemberTypeInfo> MembersOf(Type type)
        {
            var chain = new List<TypeInfo>();
            foreach (var info in TypeAnalysis.GetInheritanceChainTypeInfo(type))
            {
                // The chain is cut at the first type the filter names, leaving out that type and
                // every type after it in the order TypeAnalysis gives.
                if (TypeFilter.Filter(info.Type)) break;
                chain.Add(info);
            }
            chain.Reverse();
            foreach (var info in chain)
            {
                foreach (var member in info.MemberInfos)
                {
                    var property = member as PropertyInfo;
                    // Indexers need arguments to be read, so they are left out, as is any member
                    // whose own type the filter names.
                    if (property != null && property.GetIndexParameters().Length > 0) continue;
                    var memberInfo = MemberTypeInfo.CreateMember(member);
                    if (TypeFilter.Filter(memberInfo.Type)) continue;
                    yield return memberInfo;
                }
            }
        }

        /// <summary>A member of this type opens into its own members when no drawer takes it.</summary>
        internal bool CanExpand(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type.IsPointer || type == typeof(string) || type == typeof(decimal)) return false;
            if (typeof(UnityEngine.Object).IsAssignableFrom(type)) return false;
            if (typeof(Delegate).IsAssignableFrom(type) || typeof(UnityEventBase).IsAssignableFrom(type)) return false;
            if (typeof(IEnumerable).IsAssignableFrom(type) || type.IsInterface || type.IsAbstract) return false;
            return true;
        }
    }

    /// <summary>
    /// One member of the inspected objects (or, for the root, the objects themselves). Its value is read from the first
    /// target and written to all; writing a nested member writes its owner back too, so the owner's setter runs.
    /// </summary>
    internal class InspectorProperty : IInspectorProperty, IPropertyNode
    {
        private readonly InspectorTypeFactory _factory;
        private readonly EditorNode _node;
        private readonly InspectorProperty _parent;
        private readonly IMemberTypeInfo _member;
        private readonly int _depth;
        private List<IInspectorProperty> _children;
        private Property _property;
        private bool _drawerLooked;

        public InspectorProperty(InspectorTypeFactory factory, EditorNode node, InspectorProperty parent, IMemberTypeInfo member, Type type)
        {
            _factory = factory;
            _node = node;
            _parent = parent;
            _member = member;
            _depth = parent == null ? 0 : parent._depth + 1;
            Type = type;
            Name = member == null ? string.Empty : member.Name;
            // The root's path is empty and its members' paths are bare names; deeper ones are
            // joined with '/', e.g. color, then color/r.
            Path = parent == null || parent._parent == null ? Name : parent.Path + "/" + Name;
        }

        public string Name { get; }

        public string Path { get; }

        public Type Type { get; }

        public object Value
        {
            get
            {
                var inspected = _node.InspectorObject;
                return inspected == null ? null : ValueIn(inspected.TargetObject);
            }
            set
            {
                var inspected = _node.InspectorObject;
                if (inspected == null) return;
                // Each target gets its own write, so its owners are read and written back
                // separately.
                foreach (var target in inspected.TargetObjects) WriteIn(target, value);
            }
        }

        public bool IsVisible
        {
            get
            {
                if (_parent == null) return true;
                // A property is hidden by HideIn_InspectorAttribute on its member or on its type,
                // or by the node's path filter; otherwise it takes its parent's visibility, so a
                // hidden owner hides every member below it.
                if (GetCustomAttribute(typeof(HideIn_InspectorAttribute)) != null) return false;
                if (Attribute.GetCustomAttribute(Type, typeof(HideIn_InspectorAttribute)) != null) return false;
                if (_node.Filter(Path)) return false;
                return _parent.IsVisible;
            }
        }

        public IProperty Property
        {
            get
            {
                if (!_drawerLooked)
                {
                    // A separate flag is kept because a member without a drawer gives null and
                    // must not be looked up again on every access.
                    _drawerLooked = true;
                    _property = CreateDrawer();
                }
                return _property;
            }
        }

        public IList<IInspectorProperty> Children
        {
            get
            {
                if (_children == null)
                {
                    _children = new List<IInspectorProperty>();
                    // The root lists members even of types CanExpand refuses, such as a component;
                    // deeper nodes also need a depth below MaxDepth.
                    if (_parent == null || (_depth < InspectorTypeFactory.MaxDepth && _factory.CanExpand(Type)))
                    {
                        foreach (var member in _factory.MembersOf(Type))
                            _children.Add(new InspectorProperty(_factory, _node, this, member, member.Type));
                    }
                }
                return _children;
            }
        }

        public Attribute GetCustomAttribute(Type attributeType)
        {
            return _member?.GetCustomAttribute(attributeType);
        }

        public IInspectorProperty FindProperty(string propertyPath)
        {
            // Null or empty returns this node; otherwise each '/'-separated name picks the first
            // child with that name, and any missing step gives null. Walking builds the children
            // it passes through.
            if (string.IsNullOrEmpty(propertyPath)) return this;
            IInspectorProperty current = this;
            foreach (string name in propertyPath.Split('/'))
            {
                current = current.Children.FirstOrDefault(c => c.Name == name);
                if (current == null) return null;
            }
            return current;
        }

        public void PaintInspector()
        {
            foreach (var child in Children) InspectorLayout.PropertyField(child);
        }

        public void Destroy()
        {
            if (_children != null)
                foreach (InspectorProperty child in _children) child.Destroy();
            _property?.Destroy();
        }

        private object ValueIn(object target)
        {
            // The root stands for the target itself, and each level reads its member out of its
            // owner's value, so a null owner anywhere gives null.
            if (_parent == null) return target;
            object owner = _parent.ValueIn(target);
            if (owner == null) return null;
            try
            {
                return _member.GetValue(owner);
            }
            catch (Exception)
            {
                // A getter that cannot answer yet (a control before it is set up) shows as empty.
                return null;
            }
        }

        private void WriteIn(object target, object value)
        {
            if (_parent == null) return;
            object owner = _parent.ValueIn(target);
            if (owner == null) return;
            _member.SetValue(owner, Convert(value));
            // When the owner is a struct, ValueIn gave a boxed copy and the set changed only that
            // copy; writing the owner back into its own owner carries the change up to the target
            // and runs the owner's setter. E.g. setting pos/x to 5 sets x on a copy of pos, then
            // writes that copy into target.pos.
            if (_parent._parent != null && _parent.CanWrite) _parent.WriteIn(target, owner);
        }

        private bool CanWrite
        {
            get
            {
                var property = _member?.Member as PropertyInfo;
                if (property != null) return property.CanWrite;
                var field = _member?.Member as FieldInfo;
                // The root has no member and counts as not writable, as does a readonly field.
                return field != null && !field.IsInitOnly;
            }
        }

        private object Convert(object value)
        {
            // Values already of the member's type pass through, and enums are built from their
            // number, e.g. 2 gives the member whose value is 2. Anything else goes through
            // Convert.ChangeType with the invariant culture, which needs an IConvertible value,
            // e.g. the double 1.5 or the string 1.5 to a float.
            if (value == null || Type.IsInstanceOfType(value)) return value;
            if (Type.IsEnum) return Enum.ToObject(Type, value);
            return System.Convert.ChangeType(value, Type, System.Globalization.CultureInfo.InvariantCulture);
        }

        private Property CreateDrawer()
        {
            if (_parent == null) return null;
            Type drawer = _factory.DrawerFinder.GetPropertyType(Type);
            // A member with no drawer but with children is shown as a GroupProperty; reading
            // Children here builds them.
            if (drawer == null && Children.Count > 0) drawer = typeof(GroupProperty);
            if (drawer == null) return null;
            var property = (Property)Activator.CreateInstance(drawer);
            // The drawer needs a parameterless constructor and gets its property before Start, so
            // Start can read it.
            property.InspectorProperty = this;
            property.Start();
            return property;
        }
    }
}
