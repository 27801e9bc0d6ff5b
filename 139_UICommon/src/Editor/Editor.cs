using System.IO;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// Base of a control's own inspector panel (an IEditor found by its [ControlEditor] type): CreateInspectorGui makes
    /// the panel (InspectorGameObject, named ResPath) from the prefab in Resources at ResPath and runs OnInspectorGui,
    /// where the editor binds the panel's rows to Target (the control; _3DpControl is the control on its object);
    /// Destroy removes the panel.
    /// </summary>
    public abstract class Editor : IEditor
    {
        /// <summary>The Resources path of the panel's prefab.</summary>
        public abstract string ResPath { get; }

        public abstract string BarTitle { get; }

        public virtual string BarIcon => string.Empty;

        public string BarTitleGroup { get; set; }

        public _3dpControl.IControl _3DpControl { get; set; }

        public object Target { get; set; }

        public GameObject InspectorGameObject { get; private set; }

        public GameObject CreateInspectorGui()
        {
            var prefab = UnityEngine.Resources.Load<GameObject>(ResPath);
            if (prefab == null) throw new FileNotFoundException("no inspector panel in Resources at " + ResPath);
            InspectorGameObject = Object.Instantiate(prefab);
            InspectorGameObject.name = ResPath;
            OnInspectorGui();
            return InspectorGameObject;
        }

        /// <summary>Binds the panel's rows to Target; InspectorGameObject is made by then.</summary>
        public virtual void OnInspectorGui()
        {
        }

        public void Destroy()
        {
            if (InspectorGameObject != null) Object.Destroy(InspectorGameObject);
            InspectorGameObject = null;
        }
    }
}
