/*
 * Maps each TerrainLayer to a Unity layer name and turns those names into layer indices or masks.
 * The single instance is created on the first Instance access and filled with default entries,
 * every one of which names "Default". SetLayerName can then replace an entry or add a new one.
 */
using UnityEngine;
using System.Collections.Generic;

namespace VoxelTerrainCore
{
    public class LayerManager
    {
        private static LayerManager _instance;
        public static LayerManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new LayerManager();
                    _instance.SetDefultLayer();
                }
                return _instance;
            }
        }

        /// <summary>
        /// The dictionary indexer throws for a missing key. GetLayerName, GetLayer and GetMask
        /// therefore fail for any TerrainLayer not added by the defaults or by SetLayerName.
        /// </summary>
        private Dictionary<TerrainLayer, string> layerDictionary = new Dictionary<TerrainLayer, string>();
        void SetDefultLayer()
        {
            layerDictionary.Add(TerrainLayer.VoxelTerrain_Map, "Default");
            layerDictionary.Add(TerrainLayer.VoxelTerrain_Water, "Default");
            layerDictionary.Add(TerrainLayer.VoxelTerrain_Light, "Default");
            layerDictionary.Add(TerrainLayer.VoxelTerrain_Face, "Default");
            layerDictionary.Add(TerrainLayer.VoxelTerrain_LockFace, "Default");
            layerDictionary.Add(TerrainLayer.VoxelTerrain_Point, "Default");
            layerDictionary.Add(TerrainLayer.VoxelTerrain_Decoration, "Default");
            layerDictionary.Add(TerrainLayer.VoxelTerrain_EditObj, "Default");
            layerDictionary.Add(TerrainLayer.VoxelTerrain_EditMountain, "Default");
        }

        public string GetLayerName(TerrainLayer layerType)
        {
            return layerDictionary[layerType];
        }

        public int GetLayer(TerrainLayer layerType)
        {
            // LayerMask.NameToLayer returns -1 when the name isn't a layer defined in the project.
            return LayerMask.NameToLayer(GetLayerName(layerType));
        }

        public int GetMask(params TerrainLayer[] layerTypes)
        {
            string[] layerNames = new string[layerTypes.Length];
            for (int i = 0; i < layerTypes.Length; i++)
            {
                layerNames[i] = layerDictionary[layerTypes[i]];
            }

            // Combines the named layers into one bit mask. With the defaults, e.g.
            // GetMask(VoxelTerrain_Map, VoxelTerrain_Water) gives 1, the bit for layer 0
            // ("Default").
            return LayerMask.GetMask(layerNames);
        }

        public void SetLayerName(TerrainLayer layerType, string layerName)
        {
            if (!layerDictionary.ContainsKey(layerType))
            {
                layerDictionary.Add(layerType, layerName);
            }
            else
            {
                layerDictionary[layerType] = layerName;
            }
        }
    }
}
