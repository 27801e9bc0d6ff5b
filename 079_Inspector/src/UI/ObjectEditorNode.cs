using System;
using Inspector.Common;

namespace Inspector.UI
{
    /// <summary>
    /// The editor node of one inspected object: it hides the paths the object asks to hide (IInspectorPropertyHider)
    /// and paints the object's rows through its custom editor ([CustomEditor]) if it has one, else property by property.
    /// </summary>
    internal class ObjectEditorNode : EditorNode
    {
        private static readonly CustomEditorFinder EditorFinder = new CustomEditorFinder();

        private Editor _editor;

        public ObjectEditorNode(object target)
            : base(Singleton<InspectorTypeFactory>.Instance, new InspectorObject(target))
        {
        }

        protected override void OnStart()
        {
            var hider = InspectorObject.TargetObject as IInspectorPropertyHider;
            if (hider != null)
                foreach (string path in hider.HiddenInspectorProperties) AddFilter(path);

            Type editorType = EditorFinder.GetEditor(InspectorObject.TargetObject.GetType());
            if (editorType == null || !typeof(Editor).IsAssignableFrom(editorType)) return;
            _editor = (Editor)Activator.CreateInstance(editorType);
            _editor.inspectorObject = InspectorObject;
            _editor.EditorNode = this;
            _editor.OnStart();
        }

        protected override void OnDestroy()
        {
            _editor?.OnDestroy();
        }

        protected override void OnInspectorGUI()
        {
            if (_editor != null)
                _editor.OnInspectorGUI();
            else
                PaintInspector();
        }
    }
}
