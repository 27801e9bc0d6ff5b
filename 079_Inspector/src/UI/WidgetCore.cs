using System;
using System.Collections.Generic;
using Inspector.Layout;
using UnityEngine;

namespace Inspector.UI
{
    /// <summary>
    /// The open layout groups while a node paints, innermost last. StashSave marks the depth a node starts at and
    /// StashPop closes whatever the node left open above it.
    /// </summary>
    internal class WigetHierarchyCache
    {
        private readonly List<IWidget> _groups = new List<IWidget>();
        private readonly Stack<int> _stash = new Stack<int>();

        public IWidget TopLevel => _groups.Count == 0 ? null : _groups[_groups.Count - 1];

        public void Push(IWidget group)
        {
            _groups.Add(group);
        }

        public void Pop()
        {
            if (_groups.Count == 0) throw new ApplicationException("No layout group is open.");
            _groups.RemoveAt(_groups.Count - 1);
        }

        public void StashSave()
        {
            _stash.Push(_groups.Count);
        }

        public void StashPop()
        {
            int depth = _stash.Pop();
            if (_groups.Count > depth) _groups.RemoveRange(depth, _groups.Count - depth);
        }
    }

    /// <summary>
    /// The widgets one node painted last time, reused in order: the n-th widget asked for in a paint is the n-th of the
    /// last paint when it has the same type, so the scene objects of unchanged rows stay. What is not asked for again is
    /// destroyed at EndLayout.
    /// </summary>
    internal class EditorWidgetPool
    {
        private readonly List<IWidget> _widgets = new List<IWidget>();
        private int _index;

        public int WidgetCount => _index;

        public void BeginLayout()
        {
            _index = 0;
            foreach (var widget in _widgets) widget.OnDespawn();
        }

        public T Spawn<T>() where T : IWidget, new()
        {
            T widget;
            if (_index < _widgets.Count && _widgets[_index].GetType() == typeof(T))
            {
                widget = (T)_widgets[_index];
            }
            else
            {
                widget = new T();
                if (_index < _widgets.Count)
                {
                    _widgets[_index].Destroy();
                    _widgets[_index] = widget;
                }
                else
                {
                    _widgets.Add(widget);
                }
            }
            _index++;
            widget.OnSpawn();
            return widget;
        }

        public void EndLayout()
        {
            for (int i = _index; i < _widgets.Count; i++) _widgets[i].Destroy();
            if (_index < _widgets.Count) _widgets.RemoveRange(_index, _widgets.Count - _index);
        }
    }

    /// <summary>
    /// Shows a widget: a scene object named after the widget (its property's name, else its type), made on first use
    /// and again if it was destroyed, with the widget's drawer (WidgetDrawerAttribute) on it.
    /// </summary>
    internal class WidgetView : IWidgetView
    {
        private readonly IWidget _widget;
        private GameObject _gameObject;

        public WidgetView(IWidget widget)
        {
            _widget = widget;
        }

        public GameObject gameObject
        {
            get
            {
                if (_gameObject == null) Create();
                return _gameObject;
            }
        }

        private void Create()
        {
            var property = (_widget as Widget)?.InspectorProperty;
            _gameObject = new GameObject(property != null ? property.Name : _widget.GetType().Name);
            var rect = _gameObject.AddComponent<RectTransform>();
            rect.anchorMin = rect.anchorMax = rect.pivot = new Vector2(0, 1);
            _gameObject.AddComponent<WidgetPlacer>().Widget = _widget;
            var drawer = (WidgetDrawerAttribute)Attribute.GetCustomAttribute(_widget.GetType(), typeof(WidgetDrawerAttribute));
            if (drawer == null) return;
            var ui = (UIWidget)_gameObject.AddComponent(drawer.DrawerType);
            ui.widget = (Widget)_widget;
        }

        public void Destroy()
        {
            if (_gameObject != null) UnityEngine.Object.Destroy(_gameObject);
            _gameObject = null;
        }
    }

    /// <summary>Puts a widget's object where the layout placed the widget, relative to its parent widget.</summary>
    internal class WidgetPlacer : MonoBehaviour
    {
        public IWidget Widget;

        private void LateUpdate()
        {
            if (Widget?.Layout == null) return;
            Rect rect = Widget.Layout.Rect;
            Rect parent = Widget.Parent?.Layout != null ? Widget.Parent.Layout.Rect : new Rect(0, 0, 0, 0);
            var rt = (RectTransform)transform;
            rt.anchoredPosition = new Vector2(rect.x - parent.x, -(rect.y - parent.y));
            rt.sizeDelta = new Vector2(rect.width, rect.height);
        }
    }

    /// <summary>Data side of a widget: its layout, the property it edits (or null) and that property's value.</summary>
    internal class Widget : WidgetBase
    {
        public IInspectorProperty InspectorProperty { get; set; }

        public object Value
        {
            get => InspectorProperty?.Value;
            set
            {
                if (InspectorProperty != null) InspectorProperty.Value = value;
            }
        }
    }

    /// <summary>A column of widgets.</summary>
    internal class Vertical : Widget
    {
        public Vertical()
        {
            Layout = new LayoutGroup(true);
        }

        public new LayoutGroup Layout
        {
            get => (LayoutGroup)base.Layout;
            set => base.Layout = value;
        }
    }

    /// <summary>A row of widgets.</summary>
    internal class Horizontal : Widget
    {
        public Horizontal()
        {
            Layout = new LayoutGroup(false);
        }

        public new LayoutGroup Layout
        {
            get => (LayoutGroup)base.Layout;
            set => base.Layout = value;
        }
    }

    /// <summary>
    /// Scene side of a widget, on its view. It tells the drawer (OnValueChanged) whenever the edited value differs from
    /// what it last showed, and Value writes an edit back through the widget.
    /// </summary>
    internal class UIWidget : MonoBehaviour
    {
        private object _shown;
        private bool _started;

        public Widget widget { get; set; }

        public object Value
        {
            get => widget?.Value;
            set
            {
                _shown = value;
                if (widget != null) widget.Value = value;
            }
        }

        private void Awake()
        {
            OnAwake();
        }

        private void Start()
        {
            OnStart();
            _started = true;
            Refresh(true);
        }

        private void Update()
        {
            if (_started) Refresh(false);
        }

        private void Refresh(bool force)
        {
            if (widget?.InspectorProperty == null) return;
            object value = Value;
            // A value-type member that cannot be read yet has nothing to show.
            if (value == null && widget.InspectorProperty.Type.IsValueType) return;
            if (!force && Equals(value, _shown)) return;
            _shown = value;
            OnValueChanged(value);
        }

        protected virtual void OnAwake() { }
        protected virtual void OnStart() { }
        /// <summary>Also the engine's OnDestroy message.</summary>
        protected virtual void OnDestroy() { }
        protected virtual void OnValueChanged(object value) { }
    }

    /// <summary>A drawer of one widget type.</summary>
    internal class UIWidget<T> : UIWidget where T : Widget
    {
        public T TargetWidget => (T)widget;
    }

    internal static class UIUtility
    {
        /// <summary>Visits the widget and then its children, depth first.</summary>
        public static void TraversingTree(IWidget root, Action<IWidget> visit)
        {
            if (root == null) return;
            visit(root);
            foreach (var child in root.Child) TraversingTree(child, visit);
        }
    }

    /// <summary>
    /// Base of the layout calls' fields: each call takes its widget from the current pool, in order, and puts it in the
    /// innermost open group.
    /// </summary>
    internal class FieldBase
    {
        /// <summary>How controls beside a label size: they take the row's spare width.</summary>
        protected static readonly LayoutOption[] DefaultControlOptions =
        {
            new LayoutOption(LayoutOption.Type.StretchWidth, 1)
        };

        protected IInspectorContext Context { get; }

        public FieldBase(IInspectorContext context)
        {
            if (context == null) throw new ArgumentNullException("context");
            Context = context;
        }

        protected T CreateField<T>(IInspectorProperty property = null) where T : Widget, new()
        {
            var pool = Context.CurrentWidgetPool;
            if (pool == null) throw new InvalidOperationException("Inspector layout calls are only valid while the inspector paints.");
            T widget = pool.Spawn<T>();
            widget.InspectorProperty = property;
            Context.WidgetHierarchy.TopLevel?.AddChild(widget);
            return widget;
        }

        protected Vertical CreateVertical()
        {
            var group = CreateField<Vertical>();
            Context.WidgetHierarchy.Push(group);
            return group;
        }

        protected Horizontal CreateHorizontal()
        {
            var group = CreateField<Horizontal>();
            Context.WidgetHierarchy.Push(group);
            return group;
        }

        protected void EndLayoutGroup()
        {
            Context.WidgetHierarchy.Pop();
        }
    }
}
