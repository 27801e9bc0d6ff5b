/*
 * Forms a tree of editor nodes, each bound to a target object whose property tree it builds
 * through the type factory. Paint runs a fixed bracket: BeginPaint pushes this node's context,
 * opens a vertical group and runs OnInspectorGUI; then every child paints inside that still-open
 * group; then EndPaint closes the group and pops the context. The node also works as a property
 * filter, holding a list of property paths that Filter matches exactly.
 */
using System;
using Inspector.Common;
using Inspector.Layout;
using MeldeLor.UI;
using UnityEngine.UI;

namespace Inspector.UI
{
    /// <summary>
    /// UI编辑器节点。
    /// </summary>
    internal class EditorNode : IEditorNode, IPropertyFilter
    {
        private readonly IInspectorTypeFactory _inspectorTypeFactory;
        private readonly IPropertyNode _rootProperty;
        /// <summary>
        /// Pushed onto the shared context cache while this node paints, so nested children push
        /// their own contexts on top of it.
        /// </summary>
        private readonly InspectorContext _context = new InspectorContext();
        /// <summary>
        /// The pool this node's widgets are drawn from; it is made current only while this node's
        /// own OnInspectorGUI runs.
        /// </summary>
        private readonly EditorWidgetPool _editorWidgetPool = new EditorWidgetPool();
        private readonly System.Collections.Generic.List<string> _filterProperties = new System.Collections.Generic.List<string>();
        
        public System.Collections.Generic.List<IEditorNode> Child { get; set; } = new System.Collections.Generic.List<IEditorNode>();
        
        public IEditorNode Parent { get; set; }

        public IInspectorObject InspectorObject { get; }
        
        /// <summary>
        /// 窗口范围的根节点
        /// </summary>
        protected IWidget WidgetRoot
        {
            get;
            set;
        }

        // Life Methods

        internal EditorNode(IInspectorTypeFactory inspectorTypeFactory)
        {
            // Leaves InspectorObject and the root property unset, as used by InspectorEditor,
            // which overrides OnInspectorGUI to paint its own content.
            if (inspectorTypeFactory == null) throw new ArgumentNullException("inspectorTypeFactory");
            _inspectorTypeFactory = inspectorTypeFactory;
        }

        internal EditorNode(IInspectorTypeFactory inspectorTypeFactory, IInspectorObject inspectorObject)
        {
            if (inspectorTypeFactory == null) throw new ArgumentNullException("inspectorTypeFactory");
            if (inspectorObject == null) throw new ArgumentNullException("inspectorObject");

            _inspectorTypeFactory = inspectorTypeFactory;
            InspectorObject = inspectorObject;

            // Builds the property tree at once and hands its inspector-side root to the object, so
            // FindProperty works afterwards. The cast requires the concrete InspectorObject type
            // and throws InvalidCastException for any other type.
            InspectorType inspectorType = CreateRootProperty();
            _rootProperty = inspectorType.RootProperty;
            ((InspectorObject)InspectorObject).RootProperty = inspectorType.RootInspectorProperty;
        }
        
        // IPropertyFilter
        
        public void AddFilter(string property)
        {
            _filterProperties.Add(property);
        }

        /// <summary>
        /// 过滤属性
        /// </summary>
        /// <param name="path">属性路径</param>
        /// <returns></returns>
        public bool Filter(string path)
        {
            // Matching is an exact, case-sensitive comparison of the whole path, so adding the
            // same path twice changes nothing.
            return _filterProperties.Contains(path);
        }

        public void ClearFilters()
        {
            _filterProperties.Clear();
        }

        public void Start()
        {
            OnStart();
        }

        public void Destroy()
        {
            // Tears down in this order: the property tree first, then the subclass hook, then the
            // widgets drawn under this node's root.
            _rootProperty?.Destroy();
            OnDestroy();
            WidgetRoot?.Destroy();
        }

        public void Paint()
        {
            OnPaintInspector();
        }

        // Hook Methods

        protected virtual void OnStart()
        {

        }

        protected virtual void OnDestroy()
        {

        }

        /// <summary>
        /// Forwards the request up the Parent chain. The cast requires every parent to be an
        /// EditorNode, and the walk ends at a node whose Parent is null.
        /// </summary>
        protected void Repaint()
        {
            ((EditorNode)Parent)?.Repaint();
        }

        // Paints

        /// <summary>
        /// 编辑器布局
        /// </summary>
        protected virtual void OnInspectorGUI()
        {

            PaintInspector();

        }

        public void PaintInspector()
        {
            IPropertyNode property = _rootProperty;
            property.PaintInspector();
        }

        private void OnPaintInspector()
        {
            BeginPaint();

            for (int i = 0; i < Child.Count; i++)
            {
                IEditorNode child = Child[i];
                child.Paint();
            }

            EndPaint();
        }

        private void BeginPaint()
        {
            // Indent restarts at zero for each node, so no indentation left by the previous node
            // carries over.
            InspectorLayout.IndentLevel = 0;

            InspectorContextCache cache = InspectorContextCache.Instance;
            cache.Push(_context);

            // The pool's layout pass covers only this node's own drawing; CurrentWidgetPool is
            // cleared again before the children paint, so they do not draw from it.
            _editorWidgetPool.BeginLayout();
            cache.CurrentWidgetPool = _editorWidgetPool;
            InspectorLayout.BeginVertical();
            
            // Saves the hierarchy state after the vertical group is opened, and the current
            // TopLevel is kept as this node's widget root; StashPop in EndPaint restores the state
            // after the children have painted.
            cache.WidgetHierarchy.StashSave();
            WidgetRoot = cache.WidgetHierarchy.TopLevel;//根
            OnInspectorGUI();
            cache.CurrentWidgetPool = null;
            
            _editorWidgetPool.EndLayout();
        }

        private void EndPaint()
        {
            InspectorContextCache cache = InspectorContextCache.Instance;
            // Undoes BeginPaint in reverse order: it restores the hierarchy, closes the vertical
            // group and then pops the context.
            cache.WidgetHierarchy.StashPop();
            InspectorLayout.EndVertical();
            cache.Pop();

            InspectorLayout.IndentLevel = 0;
        }

        private InspectorType CreateRootProperty()
        {
            // Uses the runtime type of TargetObject only, which for several targets is the first
            // one.
            Type type = InspectorObject.TargetObject.GetType();
            InspectorType inspectorType = _inspectorTypeFactory.Create(this,type);
            IPropertyNode property = inspectorType.RootProperty;
            return inspectorType;
        }
    }
}
