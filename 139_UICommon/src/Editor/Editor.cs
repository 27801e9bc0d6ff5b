using Common._3dpControl;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// Base of a control's editor panel in the designer ([ControlEditor] names the control type): the panel is the
    /// prefab ResPath in Resources, made on the first OnInspectorGui (InspectorGameObject); a subclass binds its rows
    /// to Target there, after calling the base.
    /// </summary>
    public class Editor : IEditor
    {
        public virtual string BarIcon => null;

        public virtual string BarTitle => string.Empty;

        public string BarTitleGroup { get; set; }

        /// <summary>The prefab of the panel, a path in Resources.</summary>
        public virtual string ResPath => string.Empty;

        public IControl _3DpControl { get; set; }

        public object Target { get; set; }

        /// <summary>The panel; null until OnInspectorGui has run.</summary>
        public GameObject InspectorGameObject { get; private set; }

        public GameObject CreateInspectorGui()
        {
            OnInspectorGui();
            return InspectorGameObject;
        }

        /// <summary>
        /// Makes the panel when there is none (an empty object if ResPath names no prefab) and takes the edited
        /// control from Target.
        /// </summary>
        public virtual void OnInspectorGui()
        {
            if (_3DpControl == null) _3DpControl = Target as IControl;
            if (InspectorGameObject != null) return;
            var prefab = UnityEngine.Resources.Load<GameObject>(ResPath);
            InspectorGameObject = prefab != null ? UnityEngine.Object.Instantiate(prefab) : new GameObject(ResPath, typeof(RectTransform));
            InspectorGameObject.name = ResPath;
        }

        public virtual void Destroy()
        {
            if (InspectorGameObject != null) UnityEngine.Object.Destroy(InspectorGameObject);
            InspectorGameObject = null;
        }
    }
}
