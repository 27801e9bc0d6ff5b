/*
 * Key frame holding one Vector3, the key type the location track interpolates.
 */
using NS_Sequence;
using UnityEngine;

namespace SequenceExtension
{
    public class Track_KeyFrame_Vector3 : Track_KeyFrame
    {
        [ShowUI]
        public Vector3 data; // Vector3类型
    }
}
