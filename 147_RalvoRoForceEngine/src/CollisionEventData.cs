using UnityEngine;
namespace RalvoRo.ForceEngine
{
    /// <summary>
    /// Payload for a collision event between two force objects.
    /// </summary>
    public struct CollisionEventData
    {
        /// <summary>
        /// 事件类型，CollisionEnter CollisionStay CollisionExit
        /// </summary>
        public string EventType;
        /// <summary>
        /// 发生碰撞的物体id
        /// </summary>
        public ForceObject ColliderSelf;
        /// <summary>
        /// 碰撞物id
        /// </summary>
        public ForceObject CollideTarget;
    }
}
