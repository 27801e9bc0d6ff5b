/*
 * Holds one object's position, scale and rotation together as a by-value struct.
 */
using UnityEngine;

namespace SequenceExtension
{
    /// <summary>
    /// 记录物体transform状态
    /// </summary>
    public struct SimpleTransform
    {
        public Vector3 position;
        public Vector3 scale;
        public Quaternion rotation;
    }
}
