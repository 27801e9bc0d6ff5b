using UnityEngine;


namespace HierarchyPlugin.HierarchyPlugin
{
    /// <summary>
    /// UIDragMonitor looks this component up on the selected object.
    /// </summary>
    public class UIDragArea : MonoBehaviour
    {
        void Start()
        {
        }
    }
}
