/*
 * A MonoBehaviour on the Unity object that points back to its ForceObject. When it is destroyed,
 * that object is removed from the manager, and each frame it copies the enabled flag into a public
 * field.
 */
using UnityEngine;

namespace RalvoRo.ForceEngine
{
    /// <summary>
    /// v1.0实现，每个forceobject只有一个mesh和rigidbody，
    /// 这个Helper为了回调ForceEngineMgr的方法挂在到每个Mesh上
    /// </summary>
    class ForceObjectHelper : MonoBehaviour
    {
        public string ForceObjectId;
        public string ForceObjectName;
        public bool IsEnabled;
        internal ForceObject Owner;
        internal void Init(ForceObject obj)
        {
            Owner = obj;
            ForceObjectId = obj.ObjectId;
            ForceObjectName = gameObject.name;
        }
        private void OnDestroy()
        {
            ForceEngineMgr.Instance.RemoveForceObject(Owner.ObjectId);
        }
        private void Update()
        {
            IsEnabled = Owner.IsEnabled;
        }
    }

}
