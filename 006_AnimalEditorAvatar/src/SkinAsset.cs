/*
 * Plain data holder for one skin: id, renderer, material controllers, dmap type, and fat and thin
 * maps.
 */
using AnimalEditor.Common;
using UnityEngine;

namespace AnimalEditor.Avatar
{
    public class SkinAsset
    {
        public string guid;
        public SkinnedMeshRenderer skinMesh;
        public IMaterialController[] materials;
        public DmapType dmapType;
        public object fatDMap;
        public object thinDMap;
    }
}
