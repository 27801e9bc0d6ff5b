using UnityEngine;
using VoxelTerrainCore;

// The TerrainCommon helpers 135's TerrainEdit calls (the namespace is in no other file of the tree).
namespace TerrainCommon
{
    public static class ModuleUtils
    {
        /// <summary>The scene object 154's loaders start their coroutines on, made once.</summary>
        public static DownloadResourceCoroutineInstance CreateDownloadResourceCoroutineInstance()
        {
            if (DownloadResourceCoroutineInstance.Instance != null) return DownloadResourceCoroutineInstance.Instance;
            var go = new GameObject("DownloadResourceCoroutineInstance");
            Object.DontDestroyOnLoad(go);
            return go.AddComponent<DownloadResourceCoroutineInstance>();
        }
    }

    public static class PlaceInfoHelper
    {
        /// <summary>
        /// The direction a decoration is dropped onto the terrain along: straight down, or, set along the hit normal,
        /// against the terrain's normal at the place (down where the terrain has no height there).
        /// </summary>
        public static Vector3 GetDirection(Vector3 position, PlaceDirection placeDirection)
        {
            TerrainMap terrain = TerrainMap.GetInstance();
            if (placeDirection != PlaceDirection.ParallelToHitNormal || terrain == null) return Vector3.down;
            float unit = terrain.GetUnit(), h, hx, hz;
            if (!terrain.TryGetHeight(new Vector2(position.x, position.z), out h)
                || !terrain.TryGetHeight(new Vector2(position.x + unit, position.z), out hx)
                || !terrain.TryGetHeight(new Vector2(position.x, position.z + unit), out hz)) return Vector3.down;
            return -Vector3.Cross(new Vector3(0, hz - h, unit), new Vector3(unit, hx - h, 0)).normalized;
        }
    }
}
