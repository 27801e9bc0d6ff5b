using UnityEngine;

namespace ResourceComponent
{
    /// <summary>
    /// A bundle held by ABManager under its name, with the bundle's instance ID; AB is null when the load failed.
    /// </summary>
    public class ExtendAB
    {
        public int ID;
        public AssetBundle AB;

        /// <summary>The asset of that name and type in the bundle, or null.</summary>
        public T GetAsset<T>(string assetName) where T : Object
        {
            if (AB == null || string.IsNullOrEmpty(assetName))
            {
                return null;
            }
            return AB.LoadAsset<T>(assetName);
        }

        /// <summary>
        /// Unloads the bundle. With unloadAllLoadedObjects its assets go too, and ABManager forgets the bundle; without,
        /// the assets already taken stay and ABManager keeps the entry.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (AB != null)
            {
                AB.Unload(unloadAllLoadedObjects);
            }
            if (unloadAllLoadedObjects)
            {
                AB = null;
                ABManager.Instance.RemoveExtendAB(this);
            }
        }
    }
}
