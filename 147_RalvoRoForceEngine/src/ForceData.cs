/*
 * Defines combinable bit-flag categories of force, and an internal record tying a force vector and
 * its category to an id and source object.
 */
using UnityEngine;
namespace RalvoRo.ForceEngine
{
    /// <summary>
    /// 力的类型
    /// </summary>
    [System.Flags]
    public enum ForceType
    {
        None = 0x0000,
        Gravity = 0x0001,
        Collision = 0x0002,
        External = 0x0004,
        Friction = 0x0008,
        Magnet = 0x0010,
        /// <summary>
        /// ALL sets all sixteen low bits, so it contains every flag listed above.
        /// </summary>
        ALL = 0xFFFF
    }
   
   
    /// <summary>
    /// 力数据
    /// </summary>
    internal struct ForceData
    {
        public string forceId;
        public ForceType type;
        public Vector3 force;
        /// <summary>
        /// 力的来源，这里必然是ForceObject
        /// </summary>
        public ForceObject from;

		
    }
}
