using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using VoxelTerrainCore.AutoCreateTerrain;

// 135's TerrainEdit saves a map and switches colliders through TerrainMap's internal members.
[assembly: InternalsVisibleTo("135_TerrainEditPlugin")]

namespace VoxelTerrainCore
{
    /// <summary>
    /// The members 135's TerrainEdit calls on the terrain, its water and its textures that 154 holds under no other
    /// name: the ocean's and area water's render settings (kept per terrain, nothing is drawn), lookups of the
    /// decorations, area waters, textures and height-map vertices at a place.
    /// </summary>
    public static class TerrainEditSurface
    {
        /// <summary>The water render settings a terrain keeps for its ocean and its area waters.</summary>
        public class WaterSettings
        {
            public HashSet<TerrainLayer> ReflectionLayers = new HashSet<TerrainLayer>();
            public bool DisableDisplacement;
            public Ceto.FOURIER_SIZE FourierSize;
            public int NumberOfGrids;
        }

        private static readonly ConditionalWeakTable<TerrainMap, WaterSettings> oceanSettings = new ConditionalWeakTable<TerrainMap, WaterSettings>();
        private static readonly ConditionalWeakTable<TerrainMap, WaterSettings> areaWaterSettings = new ConditionalWeakTable<TerrainMap, WaterSettings>();
        private static readonly ConditionalWeakTable<TerrainMap, Cubemap> oceanCubemaps = new ConditionalWeakTable<TerrainMap, Cubemap>();
        private static readonly ConditionalWeakTable<TerrainMap, StrongBox<float>> oceanLevels = new ConditionalWeakTable<TerrainMap, StrongBox<float>>();

        public static WaterSettings GetOceanSettings(this TerrainMap terrain) { return oceanSettings.GetOrCreateValue(terrain); }
        public static WaterSettings GetAreaWaterSettings(this TerrainMap terrain) { return areaWaterSettings.GetOrCreateValue(terrain); }

        /// <summary>Shows the ocean with a reflection cubemap (kept for the terrain).</summary>
        public static void ShowOcean(this TerrainMap terrain, Cubemap cubemap)
        {
            oceanCubemaps.Remove(terrain);
            if (cubemap != null) oceanCubemaps.Add(terrain, cubemap);
            terrain.ShowOcean();
        }

        public static float GetOceanLevel(this TerrainMap terrain)
        {
            StrongBox<float> level;
            return oceanLevels.TryGetValue(terrain, out level) ? level.Value : float.NaN;
        }

        public static bool SetOceanLevel(this TerrainMap terrain, float level)
        {
            oceanLevels.GetOrCreateValue(terrain).Value = level;
            if (terrain._IsShowOcean && Ceto.CetoWaterMannager.Instance.oceanInstance != null) Ceto.CetoWaterMannager.Instance.oceanInstance.level = level;
            return terrain._IsShowOcean;
        }

        public static bool InitOceanRefectionLayerMask(this TerrainMap terrain, HashSet<TerrainLayer> layers) { return SetLayers(terrain.GetOceanSettings(), layers); }
        public static bool SetOceanRefectionLayerMask(this TerrainMap terrain, HashSet<TerrainLayer> layers) { return SetLayers(terrain.GetOceanSettings(), layers); }
        public static bool InitOceanDisplacements(this TerrainMap terrain, bool disable) { terrain.GetOceanSettings().DisableDisplacement = disable; return true; }
        public static bool SetOceanDisplacements(this TerrainMap terrain, bool disable) { terrain.GetOceanSettings().DisableDisplacement = disable; return true; }
        public static bool InitOceanFourierSize(this TerrainMap terrain, Ceto.FOURIER_SIZE size) { terrain.GetOceanSettings().FourierSize = size; return true; }
        public static bool SetOceanFourierSize(this TerrainMap terrain, Ceto.FOURIER_SIZE size) { terrain.GetOceanSettings().FourierSize = size; return true; }
        public static bool InitOceanNumberOfGrids(this TerrainMap terrain, int grids) { return SetGrids(terrain.GetOceanSettings(), grids); }
        public static bool SetOceanNumberOfGuid(this TerrainMap terrain, int grids) { return SetGrids(terrain.GetOceanSettings(), grids); }

        public static bool InitAreaWaterRefectionLayerMask(this TerrainMap terrain, HashSet<TerrainLayer> layers) { return SetLayers(terrain.GetAreaWaterSettings(), layers); }
        public static bool SetAreaWaterReflectionLayerMask(this TerrainMap terrain, HashSet<TerrainLayer> layers) { return SetLayers(terrain.GetAreaWaterSettings(), layers); }
        public static bool InitAreaWaterDisplacements(this TerrainMap terrain, bool disable) { terrain.GetAreaWaterSettings().DisableDisplacement = disable; return true; }
        public static bool SetWaterDisplacements(this TerrainMap terrain, bool disable) { terrain.GetAreaWaterSettings().DisableDisplacement = disable; return true; }
        public static bool InitAreaWaterFourierSize(this TerrainMap terrain, Ceto.FOURIER_SIZE size) { terrain.GetAreaWaterSettings().FourierSize = size; return true; }
        public static bool SetAreaWaterFourierSize(this TerrainMap terrain, Ceto.FOURIER_SIZE size) { terrain.GetAreaWaterSettings().FourierSize = size; return true; }
        public static bool InitAreaWaterNumberOfGrids(this TerrainMap terrain, int grids) { return SetGrids(terrain.GetAreaWaterSettings(), grids); }
        public static bool SetAreaWaterNumberOfGrids(this TerrainMap terrain, int grids) { return SetGrids(terrain.GetAreaWaterSettings(), grids); }

        private static bool SetLayers(WaterSettings settings, HashSet<TerrainLayer> layers)
        {
            if (layers == null) return false;
            settings.ReflectionLayers = new HashSet<TerrainLayer>(layers);
            return true;
        }

        private static bool SetGrids(WaterSettings settings, int grids)
        {
            if (grids <= 0) return false;
            settings.NumberOfGrids = grids;
            return true;
        }

        /// <summary>Refills an area water from the anchor point (at most maxAreaPercent of the map).</summary>
        public static bool SetAreaWaterLevel(this TerrainMap terrain, GameObject areaWaterObj, Vector3 waterAnchorPoint, float maxAreaPercent)
        {
            AreaWater areaWater;
            if (areaWaterObj == null || !AreaWaterManager._Instance._AreaWaters.TryGetValue(areaWaterObj, out areaWater)) return false;
            Vector3i blockPos = VoxelMap.WorldPosToBlockPosFloor(waterAnchorPoint);
            return new AreaWaterHelper().TryUpdateAreaWater(terrain, blockPos, maxAreaPercent, areaWaterObj, areaWater) == AreaWaterHelper.GenerateAreaWaterResult.SUCCESS;
        }

        /// <summary>The helper's generate step makes the area water and its object.</summary>
        public static AreaWaterHelper.GenerateAreaWaterResult TryCreateAreaWater(this AreaWaterHelper helper, TerrainMap terrain, Vector3i blockPos, float maxAreaPercent, AreaWater areaWater)
        {
            return helper.TryGenerateAreaWater(terrain, blockPos, maxAreaPercent, areaWater);
        }

        /// <summary>The level of the highest area water over block column (x, z); height is left as it is where none is.</summary>
        public static void GetAreaWaterHeight(this AreaWaterHelper helper, TerrainMap terrain, int x, int z, float unit, ref float height)
        {
            foreach (AreaWater water in AreaWaterManager._Instance._AreaWaters.Values)
            {
                if (!water._area.Any(b => b.x == x && b.z == z)) continue;
                if (float.IsNaN(height) || water._waterLevel > height) height = water._waterLevel;
            }
        }

        /// <summary>The area waters whose object stands inside the bounds.</summary>
        public static List<AreaWater> GetInside(this AreaWaterManager manager, ref Bounds bounds)
        {
            var result = new List<AreaWater>();
            foreach (var pair in manager._AreaWaters)
                if (pair.Key != null && bounds.Contains(pair.Key.transform.position)) result.Add(pair.Value);
            return result;
        }

        /// <summary>The terrain's surface points under a brush (one a unit across its x-z extent; a sphere's corners left out).</summary>
        public static List<Vector3> GetVertices(this HeightMapTerrain terrain, BrushShape brushShape, Vector3 position, Vector3 size)
        {
            var result = new List<Vector3>();
            float unit = terrain.GetUnit();
            Vector3 half = size * 0.5f;
            for (float x = position.x - half.x; x <= position.x + half.x + 1e-4f; x += unit)
                for (float z = position.z - half.z; z <= position.z + half.z + 1e-4f; z += unit)
                {
                    if (brushShape == BrushShape.Sphere && half.x > 0 && half.z > 0)
                    {
                        float dx = (x - position.x) / half.x, dz = (z - position.z) / half.z;
                        if (dx * dx + dz * dz > 1f + 1e-4f) continue;
                    }
                    float h;
                    if (terrain.TryGetHeight(new Vector2(x, z), out h)) result.Add(new Vector3(x, h, z));
                }
            return result;
        }

        /// <summary>The texture slot used most at a place of a height-map terrain (a voxel terrain gives none).</summary>
        public static void GetTextureIdListByWorldPos(this TerrainMap terrain, Vector3 worldPosition, ref List<int> textureIdList, ref int topLayer)
        {
            var heightMap = terrain as HeightMapTerrain;
            if (heightMap == null) return;
            int textureIndex = -1;
            if (heightMap.GetMaxTextureIndex(heightMap.TransWorldPosToHeightMapCoordinate(worldPosition), ref textureIndex) && textureIndex >= 0)
            {
                textureIdList.Add(textureIndex);
                topLayer = textureIndex;
            }
        }

        /// <summary>The texture infos of the material's slots with those indices.</summary>
        public static List<TextureInfo> GetTextureInfoListByIndexList(this MaterialMgr mgr, List<int> indexList)
        {
            MatInfo matInfo = mgr.GetMatInfo();
            if (matInfo == null) return null;
            return matInfo.texInfoList.Where(info => indexList.Contains(info.nTextureIndex)).ToList();
        }

        public static uint GetInvalidID(this TextureManager manager) { return 0; }

        /// <summary>A texture's data by id: its name and json guid as the manager holds them.</summary>
        public static TextureDataBase GetTextureDataBase(this TextureManager manager, uint id)
        {
            return new TextureDataBase { uID = id, strName = manager.GetTextureName(id), strJsonGuid = manager.GetTextureJsonGuid(id), nType = manager.IsValidID(id) ? TextureDataType.Common : TextureDataType.None };
        }

        /// <summary>A plain (not tiled, white) texture of a json resource id or relative path.</summary>
        public static void AddTextureByJsonGuidOrReleative(this TextureManager manager, string jsonGuidOrRelative, string relativeFolder, Action<uint> callback)
        {
            manager.AddRepeatTextureByJsonGuidOrReleative(string.IsNullOrEmpty(relativeFolder) ? jsonGuidOrRelative : System.IO.Path.Combine(relativeFolder, jsonGuidOrRelative),
                Vector2.one, Vector2.zero, 0, Color.white, callback);
        }

        /// <summary>The CPU path of the weights and vegetation flags (no compute shader).</summary>
        public static void InitWeightDictAndVegetationFlagMatrix(this AutoCreatedTerrainData data, float realWidthDiff, float realDepthDiff)
        {
            data.InitWeightDictAndVegetationFlagMatrix(null, realWidthDiff, realDepthDiff);
        }
        /// <summary>Puts the texture of newJsonResourceId in the material slots that hold the texture of oldJsonResourceId.</summary>
        public static void ReplaceTexture(this TerrainMap terrain, string oldJsonResourceId, string newJsonResourceId, Action<bool> callback)
        {
            MatInfo matInfo = MaterialMgr.Instance == null ? null : MaterialMgr.Instance.GetMatInfo();
            var slots = matInfo == null ? new List<TextureInfo>() : matInfo.texInfoList.Where(info => TextureManager.Instance.GetTextureJsonGuid(info.uTextureID) == oldJsonResourceId).ToList();
            if (slots.Count == 0) { callback?.Invoke(false); return; }
            TextureManager.Instance.AddTextureByJsonGuidOrReleative(newJsonResourceId, "", id =>
            {
                if (id == 0) { callback?.Invoke(false); return; }
                foreach (var info in slots) { info.uTextureID = id; info.uBaseTextureID = id; }
                callback?.Invoke(true);
            });
        }

        private static string UsedDecorationGuid(TerrainMap terrain, string jsonResourceId)
        {
            var used = terrain.GetAllUsedDecorationObject().FirstOrDefault(d => d.jsonGuid == jsonResourceId || d.guid == jsonResourceId);
            if (used != null) return used.guid;
            // A placed decoration is kept under its model's resource id; the template manager knows the json id it came by.
            var templates = DecorationTemplateMgr.GetInstance();
            return terrain.GetAllDecoration().Keys.FirstOrDefault(guid => guid == jsonResourceId
                || templates != null && templates.GetJsonResourceIdOrResourceId(guid) == jsonResourceId);
        }

        private static List<DecorationObject> DecorationsOf(TerrainMap terrain, string guid)
        {
            List<DecorationObject> list;
            return guid != null && terrain.GetAllDecoration().TryGetValue(guid, out list) ? list.ToList() : new List<DecorationObject>();
        }

        /// <summary>Puts the decoration of newJsonResourceId in the places of every decoration of oldJsonResourceId.</summary>
        public static void ReplaceDecoration(this TerrainMap terrain, string oldJsonResourceId, string newJsonResourceId, Action<bool> callback)
        {
            string oldGuid = UsedDecorationGuid(terrain, oldJsonResourceId);
            if (oldGuid == null) { callback?.Invoke(false); return; }
            DecorationTemplateMgr.GetInstance().AddTemplateByJsonResourceId(newJsonResourceId, (template, guid) =>
            {
                if (template == null) { callback?.Invoke(false); return; }
                foreach (var decoration in DecorationsOf(terrain, oldGuid))
                {
                    DecorationPlaceInfo placeInfo = decoration.PlaceInfo;
                    terrain.RemoveDecoration(decoration);
                    terrain.AddDecoration(placeInfo, guid, template);
                }
                callback?.Invoke(true);
            });
        }

        /// <summary>Gives every decoration of oldJsonResourceId the materials of newJsonResourceId's decoration (renderer by renderer).</summary>
        public static void ReplaceDecorationMaterials(this TerrainMap terrain, string oldJsonResourceId, string newJsonResourceId, Action<bool> callback)
        {
            string oldGuid = UsedDecorationGuid(terrain, oldJsonResourceId);
            if (oldGuid == null) { callback?.Invoke(false); return; }
            DecorationTemplateMgr.GetInstance().AddTemplateByJsonResourceId(newJsonResourceId, (template, guid) =>
            {
                if (template == null) { callback?.Invoke(false); return; }
                Renderer[] sources = template.GetComponentsInChildren<Renderer>(true);
                foreach (var decoration in DecorationsOf(terrain, oldGuid))
                {
                    if (decoration.Object == null) continue;
                    Renderer[] targets = decoration.Object.GetComponentsInChildren<Renderer>(true);
                    for (int i = 0; i < targets.Length && i < sources.Length; i++) targets[i].sharedMaterials = sources[i].sharedMaterials;
                }
                callback?.Invoke(true);
            });
        }

        /// <summary>
        /// Brings the number of decorations of a template to total: the last ones are removed, or copies of the
        /// existing ones are placed beside them (scale between fMinScale and fMaxScale). False when there is none to copy.
        /// </summary>
        public static bool ChangeDecoraionTotal(this TerrainMap terrain, string decGuid, int total, float fMaxScale, float fMinScale)
        {
            var decorations = DecorationsOf(terrain, decGuid);
            if (decorations.Count == 0 || total < 0) return false;
            for (int i = decorations.Count - 1; i >= total; i--) terrain.RemoveDecoration(decorations[i]);
            GameObject template = DecorationTemplateMgr.GetInstance().GetTemplate(decGuid);
            float unit = terrain.GetUnit();
            for (int i = decorations.Count; i < total; i++)
            {
                DecorationPlaceInfo placeInfo = decorations[i % decorations.Count].PlaceInfo;
                placeInfo.Position += new Vector3(UnityEngine.Random.Range(-2f, 2f) * unit, 0, UnityEngine.Random.Range(-2f, 2f) * unit);
                float height;
                if (terrain.TryGetHeight(new Vector2(placeInfo.Position.x, placeInfo.Position.z), out height)) placeInfo.Position.y = height;
                placeInfo.Scale = Vector3.one * UnityEngine.Random.Range(fMinScale, fMaxScale);
                terrain.AddDecoration(placeInfo, decGuid, template);
            }
            return true;
        }
    }
}
