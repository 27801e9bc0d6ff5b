/*
 * Puts pendant prefabs onto an avatar and describes Dmap entries. PendantInfo.LoadPendant clones
 * its prefab and, when an avatar is given, parents the clone under it and turns it by the avatar's
 * y angle. When the clone has an AttachDoubleMesh, it also fits a child projector to the front
 * object's scale, then it sets the clone's layer and tag. DmapInfo is a plain holder of texture
 * paths, bone ranges, a bone-edit name and a physique type for one Dmap.
 */
using System.Collections.Generic;

using UnityEngine;
using StructDefine;
using CommonUtility;
using Render.Arm;
using GSharpXml;
using XmlHelper;
using UniRx;

namespace HDAvatarEditer
{
    public class PendantInfo : MonoBehaviour
    {
        public Transform prefab;
        /// <summary>
        /// Holds the most recent clone only; each LoadPendant call makes a new instance and
        /// overwrites this reference.
        /// </summary>
        public Transform LoadObject { get; set; }

        public Transform LoadPendant(Transform avatar = null)
        {
            LoadObject = Instantiate(prefab);
            // Instantiate appends "(Clone)" to the name, so the prefab's name is put back.
            LoadObject.name = prefab.name;
            if (avatar != null)
                LoadObject.SetParent(avatar);

            if (LoadObject.GetComponent<AttachDoubleMesh>())
            {
                var projector = LoadObject.GetComponentInChildren<Projector>();
                var front = LoadObject.GetComponent<AttachDoubleMesh>().FrontObject;
                float size = front.transform.localScale.x;
                // Example: a front x scale of 0.5 gives 0.5 / 10 - 0.005 = 0.045. A Projector is
                // expected somewhere under the clone whenever AttachDoubleMesh is present.
                projector.orthographicSize = size / 10 - 0.005f;
            }

            if (avatar != null)
            {
                float a = avatar.localEulerAngles.y;
                // Applies the avatar's y angle as a rotation, using the up axis as the
                // axis argument of Transform.Rotate.
                LoadObject.Rotate(Vector3.up, a);
            }
            LoadObject.gameObject.layer = LayerMask.NameToLayer("Pendant");
            // Unity throws if the "pendant" tag is not defined in the project's tag list.
            LoadObject.gameObject.tag = "pendant";

            return LoadObject;
        }
    }

    public class DmapInfo
    {
        public string DmapID;

        public string name;

        /// <summary>
        /// 本次切糕
        /// </summary>
        public List<DMapTexInfo> DmapTexspath;

        /// <summary>
        /// 本次切糕调整骨骼范围
        /// </summary>
        public List<RangeValue> bonesEdit;

        public string DmapBoneEditName;

        /// <summary>
        /// 身材分类
        /// </summary>
        public PHYSIQUE_TYPE physiqueType;
    }
}
