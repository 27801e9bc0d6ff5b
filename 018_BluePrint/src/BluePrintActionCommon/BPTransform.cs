/*
 * Blueprint nodes that set a GameObject's world position and rotation or read them back. go must
 * not be null, since none of the methods checks it.
 */
using BluePrint;
using UnityEngine;

namespace BluePrintActionCommon
{
    public class BPTransform : IBluePrintCom
    {
        /// <summary>
        /// 改变物体位置
        /// </summary>
        [BluePrint("ChangeTransform", "ChangeTransform", "Transform行为/修改位置", null, CodeComments = "修改物体位置")]
        public void ChangeTransform(GameObject go, Vector3 position, Vector3 rotation)
        {
            var trans = go.transform;
            trans.position = position;
            // The rotation is taken as world-space Euler angles in degrees and applied after the
            // position.
            trans.eulerAngles = rotation;
        }

        /// <summary>
        /// 得到物体位置
        /// </summary>
        [BluePrint("GetGameObjectPosition", "GetGameObjectPosition", "Transform行为/得到位置", null, CodeComments = "得到物体位置")]
        public Vector3 GetGameObjectPosition(GameObject go)
        {
            return go.transform.position;
        }
        /// <summary>
        /// 得到物体旋转
        /// </summary>
        [BluePrint("GetGameObjectRotation", "GetGameObjectRotation", "Transform行为/得到旋转", null, CodeComments = "得到物体旋转")]
        public Vector3 GetGameObjectRotation(GameObject go)
        {
            // Unity rebuilds these angles from the stored quaternion, so values read back can
            // differ from those set; for example -90 comes back as 270.
            return go.transform.eulerAngles;
        }
    }
}
