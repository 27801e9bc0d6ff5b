/*
 * A component that forwards Show and Clear to an IUIInspectorContent. The content comes from the
 * serialized field, or, when that is empty, from a search of its children during Awake.
 */
using Inspector.UI;
using UnityEngine;

namespace Inspector {
    public class UIInspector : MonoBehaviour, IUIInspector {
        [SerializeField] private IUIInspectorContent _inspectorContent;
        
        /// <summary>
        /// Awake must have run before Show or Clear is used, since both go through the content
        /// found here.
        /// </summary>
        void Awake() {
            if (_inspectorContent == null)
                _inspectorContent = GetComponentInChildren<IUIInspectorContent>();
            if(_inspectorContent == null) Debug.LogError("_inspectorContent Component is not exist.");
        }

        public void Show(object[] targets) {
            _inspectorContent.Show(targets);
        }

        public void Clear() {
            _inspectorContent.Clear();
        }
    }
}
