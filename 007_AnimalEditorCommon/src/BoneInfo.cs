/*
 * Names one bone with its edit type and its minimum and maximum Vector3 values.
 */
using AnimalEditor.Common.Xml;
using UnityEngine;

namespace AnimalEditor.Common
{
    public class BoneInfo
    {
        public string BoneName;
        public SkeletonBoneEditType BoneEditType;
        public Vector3 BoneMinValue;
        public Vector3 BoneMaxValue;
    }
}
