using System;
using System.Collections.Generic;
using Inspector.Layout;
using UnityEngine;

namespace Inspector.UI
{
    /// <summary>The inspector panel a host shows objects in.</summary>
    public interface IUIInspector
    {
        void Show(object[] targets);
        void Clear();
    }

    /// <summary>The part of the panel that holds the rows.</summary>
    public interface IUIInspectorContent
    {
        void Show(object[] targets);
        void Clear();
    }

    /// <summary>Where the inspector puts its widgets.</summary>
    public interface IInspectorTransform
    {
        Transform GeTransform();
    }

    internal interface IInspector
    {
        Vector2 LayoutArea { get; set; }
        Vector2 LayoutMinArea { get; }
        void Handle(List<object> targets);
        void Clear();
        void CheckRepaint();
    }

    internal interface IInspectorContextCache
    {
        InspectorContext Current { get; }
        void Push(InspectorContext next);
        void Pop();
    }

    /// <summary>What a field needs while it paints: the open widget groups and the pool to take widgets from.</summary>
    internal interface IInspectorContext
    {
        WigetHierarchyCache WidgetHierarchy { get; }
        EditorWidgetPool CurrentWidgetPool { get; set; }
    }

    /// <summary>An inspected object (or several of one type) and its property tree.</summary>
    public interface IInspectorObject
    {
        object TargetObject { get; }
        object[] TargetObjects { get; }

        /// <summary>A property by its path of member names joined by '/', e.g. "ColorBlock/NormalColor"; null if none.</summary>
        IInspectorProperty FindProperty(string propertyPath);
    }

    /// <summary>One member of an inspected object, as the inspector shows and edits it.</summary>
    public interface IInspectorProperty
    {
        string Name { get; }

        /// <summary>Member names from the inspected object down, joined by '/'.</summary>
        string Path { get; }

        Type Type { get; }

        /// <summary>The member's value on the first target; setting writes it to every target.</summary>
        object Value { get; set; }

        bool IsVisible { get; }

        /// <summary>The drawer that paints this property, or null when none fits its type.</summary>
        IProperty Property { get; }

        IList<IInspectorProperty> Children { get; }

        Attribute GetCustomAttribute(Type attributeType);

        IInspectorProperty FindProperty(string propertyPath);
    }

    internal interface IPropertyNode
    {
        void PaintInspector();
        void Destroy();
    }

    /// <summary>Property paths hidden from painting.</summary>
    internal interface IPropertyFilter
    {
        void AddFilter(string property);
        bool Filter(string path);
        void ClearFilters();
    }

    /// <summary>
    /// An inspected object that hides some of its own properties: each path, as in IInspectorObject.FindProperty, is
    /// left out of its rows.
    /// </summary>
    public interface IInspectorPropertyHider
    {
        IEnumerable<string> HiddenInspectorProperties { get; }
    }

    internal interface IEditorNode
    {
        List<IEditorNode> Child { get; set; }
        IEditorNode Parent { get; set; }
        IInspectorObject InspectorObject { get; }
        void Start();
        void Destroy();
        void Paint();
    }

    internal interface IInspectorTypeFactory
    {
        InspectorType Create(EditorNode node, Type type);
    }

    /// <summary>A custom editor: it paints an inspected object's rows itself.</summary>
    public interface IEditor
    {
        IInspectorObject inspectorObject { get; }
        void OnStart();
        void OnDestroy();
        void OnInspectorGUI();
    }

    /// <summary>A drawer of one property.</summary>
    public interface IProperty
    {
        IInspectorProperty InspectorProperty { get; set; }
    }

    internal interface IPropertyDrawerFinder
    {
        Type GetPropertyType(Type type);
    }

    /// <summary>Sprites the inspector draws with, by key ("sprite_standard", ...), in place of its built-in ones.</summary>
    public interface IResources
    {
        T Get<T>(string key) where T : UnityEngine.Object;
    }

    /// <summary>An element of the inspector's widget tree, with its layout entry and its view.</summary>
    internal interface IWidget
    {
        IWidget Parent { get; set; }
        ILayoutEntry Layout { get; set; }
        List<IWidget> Child { get; }
        IWidgetView view { get; }
        bool Visible { get; set; }
        event Action<bool> VisibleChangedEvent;
        void AddChild(IWidget child);
        void OnSpawn();
        void OnDespawn();
        void Destroy();
    }

    /// <summary>The scene object that shows a widget.</summary>
    internal interface IWidgetView
    {
        GameObject gameObject { get; }
        void Destroy();
    }
}
