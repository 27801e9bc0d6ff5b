/*
 * Merges several skinned part meshes into one SkinnedMeshRenderer that shares a single skeleton.
 * CombinedSkin keeps the current parts in a CombineSkinCollection and creates its own renderer on
 * a new GameObject. Each Combine overload updates the collection and then rebuilds the whole
 * merged mesh from every part. Before merging, it copies each part's current controller materials
 * onto that part's renderer. The merged result is applied through the DMapPart passed to the
 * constructor.
 */
namespace AnimalEditor.Avatar
{
    using UnityEngine;
    using System;
    using System.Linq;
    /// <summary>
    /// Holds the part skins being merged and compares collections by the guids they contain, not by
    /// slot order.
    /// </summary>
    class CombineSkinCollection
    {
        internal SkinAsset[] skinAssets;
        internal int Length
        {
            get { return skinAssets.Length; }
        }
        internal SkinAsset this[int i]
        {
            get { return skinAssets[i]; }
            set { skinAssets[i] = value; }
        }

        /// <summary>
        /// Two collections are equal when every guid in one appears in the other, so order and
        /// repeats are ignored: {A,B} equals {B,A}, and {A,A,B} equals {A,B}.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is CombineSkinCollection)
            {
                var other = obj as CombineSkinCollection;
                return
                    skinAssets.All(mineSA => other.skinAssets.Any(otherSA => otherSA.guid == mineSA.guid))
                    && other.skinAssets.All(otherSA => skinAssets.Any(mineSA => mineSA.guid == otherSA.guid));
            }
            return false;
        }

        /// <summary>
        /// Sums the guid hashes so the result does not depend on slot order, matching Equals for
        /// reordered collections.
        /// </summary>
        public override int GetHashCode()
        {
            int val = 0;
            foreach (var skinAsset in skinAssets)
            {
                val += skinAsset.guid.GetHashCode();
            }
            return val;
        }
    }

    class CombinedSkin
    {
        CombineSkinCollection _skinCollection;
        readonly SkinnedMeshRenderer _combinedSkin;
        readonly Transform _skeletonRoot;
        readonly DMapPart _dmapPart;
        public CombinedSkin(Transform skeletonRoot, DMapPart dmapPart)
        {
            _skinCollection = new CombineSkinCollection();
            _skeletonRoot = skeletonRoot;
            // Each CombinedSkin owns a fresh GameObject named "CombinedMesh" that holds the merged
            // renderer.
            _combinedSkin = new GameObject("CombinedMesh").AddComponent<SkinnedMeshRenderer>();
            _dmapPart = dmapPart;
        }
        public bool Visible
        {
            get { return _combinedSkin.enabled; }
            set { _combinedSkin.enabled = value; }
        }
        public SkinnedMeshRenderer SkinMesh
        {
            get { return _combinedSkin; }
        }
        public Transform transform
        {
            get { return _combinedSkin.transform; }
        }
        public Material material
        {
            // Unity's Renderer.material and materials getters give this renderer its own material
            // instances rather than the shared ones.
            get { return _combinedSkin.material; }
            set { _combinedSkin.material = value; }
        }
        public Material[] materials
        {
            get { return _combinedSkin.materials; }
            set { _combinedSkin.materials = value; }
        }
        /// <summary>
        /// Always rebuilds from the full collection, so replacing a single part still remerges
        /// every part.
        /// </summary>
        bool Combine()
        {
            foreach (var skinAsset in _skinCollection.skinAssets)
            {
                // Pushes each part's current controller materials onto its source renderer so the
                // merge picks up the latest shader and texture state.
                skinAsset.skinMesh.materials = (from matCtrl in skinAsset.materials select matCtrl.Material).ToArray();
            }
            var combinedSkinMesh = MeshUtility.CombineSkinMeshRenderer(_skinCollection.skinAssets, _skeletonRoot);
            // When merging fails, the method reports false and the renderer keeps its previous
            // mesh.
            if (combinedSkinMesh == null)
            {
                return false;
            }
            combinedSkinMesh.ApplyToSkinedMeshRenderer(_combinedSkin, _dmapPart);
            return true;
        }

        public bool Combine(SkinAsset[] partSkins)
        {
            _skinCollection.skinAssets = partSkins;
            return Combine();
        }
        /// <summary>
        /// Replaces one slot and remerges, returning false with nothing changed when partSkin is
        /// null or index is not below the collection's Length.
        /// </summary>
        public bool Combine(int index, SkinAsset partSkin)
        {
            if (partSkin != null && _skinCollection.Length > index)
            {
                _skinCollection[index] = partSkin;

                return Combine();
            }

            return false;

        }
        public void Clear()
        {
            // Destroys only the merged mesh asset (assets may be destroyed), leaving the renderer
            // and its GameObject in place.
            UnityEngine.Object.DestroyImmediate(_combinedSkin.sharedMesh, true);
        }
    }

}
