using UnityEngine;


namespace HierarchyPlugin.HierarchyPlugin
{
    /// <summary>
    /// UIDragMonitor moves the nearest UIDrag ancestor of the selected object, and only while
    /// CanBeDrag is true.
    /// </summary>
    public class UIDrag : MonoBehaviour
    {
        void Start()
        {
        }

        public bool CanBeDrag = true;
    }

}
