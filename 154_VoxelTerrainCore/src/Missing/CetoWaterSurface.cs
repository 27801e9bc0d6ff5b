using UnityEngine;

// Part of the Ceto stand-in (Ceto.cs): the water surface an area water's grid makes, as the object the editor's rays
// find on the water layer (155's area-water tool selects and deletes a water by it): a thin box collider over the
// blocks the water covers, at its level, on a child of the water's object. Nothing is drawn.
namespace VoxelTerrainCore.Ceto
{
    public partial class ProjectedGrid
    {
        private void PlaceSurface()
        {
            Transform surface = transform.Find("WaterSurface");
            if (surface == null)
            {
                surface = new GameObject("WaterSurface").transform;
                surface.SetParent(transform, false);
                surface.gameObject.layer = LayerMask.NameToLayer(Ocean.OCEAN_LAYER);
                surface.gameObject.AddComponent<BoxCollider>();
            }
            if (area.Count == 0) return;
            Vector3 min = Vector3.one * float.MaxValue, max = Vector3.one * float.MinValue;
            foreach (var block in area)
            {
                Vector3 corner = VoxelMap.BlockPosToWorldPos(block);
                min = Vector3.Min(min, corner);
                max = Vector3.Max(max, corner + Vector3.one * VoxelMap.BlockSize);
            }
            var ocean = GetComponent<Ocean>();
            float level = ocean != null ? ocean.level : max.y;
            surface.position = new Vector3((min.x + max.x) / 2, level, (min.z + max.z) / 2);
            surface.rotation = Quaternion.identity;
            var box = surface.GetComponent<BoxCollider>();
            box.center = Vector3.zero;
            box.size = new Vector3(max.x - min.x, 0.01f, max.z - min.z);
        }
    }
}
