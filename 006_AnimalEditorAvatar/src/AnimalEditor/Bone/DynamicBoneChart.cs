using System.Collections.Generic;
using UnityEngine;

namespace AnimalEditor.Bone
{
    /// <summary>The spring bones DynamicBoneCreate made on a character, by body part (index).</summary>
    public class DynamicBoneChart : MonoBehaviour
    {
        readonly Dictionary<int, List<DynamicBone>> _parts = new Dictionary<int, List<DynamicBone>>();

        public List<DynamicBone> this[int partIndex]
        {
            get
            {
                List<DynamicBone> list;
                if (!_parts.TryGetValue(partIndex, out list)) _parts.Add(partIndex, list = new List<DynamicBone>());
                return list;
            }
        }
    }
}
