using System;
using System.Collections.Generic;
using UnityEngine;
using VoxelTerrainCore.Ceto;

namespace VoxelTerrainCore
{
    /// <summary>Which ocean effects a scene's config turns on.</summary>
    public class OceanConfig
    {
        public bool isBelowInscatter = true;
        public bool isCausticsRay = true;
        public bool isLoadFoam = true;
        public bool isReflection = true;
        public bool isRefraction = true;
        public bool isUnderOcean = true;
        public bool isWave = true;
    }

    /// <summary>Which effects an area water's config turns on.</summary>
    public class AreaWaterConfig
    {
        public bool isBelowInscatter = true;
        public bool isReflection = true;
        public bool isRefraction = true;
        public bool isUnderWater = true;
        public bool isWave = true;
    }

    /// <summary>The ocean's heights along the shore, for the edge foam.</summary>
    public class OceanHeightData
    {
        public float[] heightData;
    }

    /// <summary>The ocean settings a map file keeps.</summary>
    public class OceanInfo
    {
        public bool isShowOcean;
        public float waterLevel;
        public float windDir, windSpeed, waveAge, gridScale, foamAmount, foamIntensity;
        public float specularIntensity, specularRoughness, edgeFoamAlpha;
        public float defaultOceanColR, defaultOceanColG, defaultOceanColB;
        public float defaultSkyColR, defaultSkyColG, defaultSkyColB;
        public bool reflectEnable;
        public int blurIterations;
        public float reflectionTintR, reflectionTintG, reflectionTintB, reflectionIntensity, reflectionDistortion;
        public bool underWaterEnable;
        public float absorptionR, absorptionG, absorptionB;
        public float aboveAbsorptionModifierScale, aboveAbsorptionModifierIntensity;
        public float aboveAbsorptionModifierTintR, aboveAbsorptionModifierTintG, aboveAbsorptionModifierTintB;
        public float belowAbsorptionModifierScale, belowAbsorptionModifierIntensity;
        public float belowAbsorptionModifierTintR, belowAbsorptionModifierTintG, belowAbsorptionModifierTintB;
        public float aboveInscatterModifierScale, aboveInscatterModifierIntensity;
        public INSCATTER_MODE aboveInscatterModifierMode;
        public float aboveInscatterModifierColorR, aboveInscatterModifierColorG, aboveInscatterModifierColorB;
        public float belowInscatterModifierScale, belowInscatterModifierIntensity;
        public INSCATTER_MODE belowInscatterModifierMode;
        public float belowInscatterModifierColorR, belowInscatterModifierColorG, belowInscatterModifierColorB;
        public float refractionIntensity, refractionDistortion;
        public OceanHeightData oceanHeightData;
    }

    /// <summary>An area water a map file keeps: where it was made, with its ocean-like settings.</summary>
    public class WaterInfo : OceanInfo
    {
        public Vector3i createPos;
    }

    public class AreaWaterInfo
    {
        public List<WaterInfo> waterList = new List<WaterInfo>();
    }

    /// <summary>The caustics a map file keeps.</summary>
    public class CausticsInfo
    {
        public float size, intensity, maxDepth;
        public int mipLevel;
        public float colorR, colorG, colorB;
        public float beginPos;
    }

    /// <summary>An area water's look under the ocean: its level and fog.</summary>
    public class AreaWaterParam
    {
        public float waterLevel;
        public Color fogColor;
        public float fogEnd;
    }

    /// <summary>
    /// A body of water filling a hollow of the terrain: the blocks it covers (_area), its corners (_aabb), its level
    /// and centre, its scene object, and its settings.
    /// </summary>
    public class AreaWater
    {
        public Vector3i _createPos;
        public HashSet<Vector3i> _area = new HashSet<Vector3i>();
        public HashSet<Vector3i> _aabb = new HashSet<Vector3i>();
        public HashSet<Vector3i> ConnectArea = new HashSet<Vector3i>();
        public Vector3i _size;
        public Vector3i _center;
        public float _waterLevel;
        public GameObject _obj;
        public bool isWaterPostEffect = true;
        public bool isWaterRefraction = true;
        public WaterInfo waterInfo = new WaterInfo();
        private HashSet<Vector2i> _columns;

        public AreaWater() { }
        public AreaWater(WaterInfo info) { InitWithWaterInfo(info); }

        public void InitWithWaterInfo(WaterInfo info)
        {
            if (info == null) return;
            waterInfo = info;
            _createPos = info.createPos;
            _waterLevel = info.waterLevel;
        }

        /// <summary>Indexes the covered columns for IsInWater.</summary>
        public void InitPool()
        {
            _columns = new HashSet<Vector2i>();
            foreach (var b in _area) _columns.Add(new Vector2i(b.x, b.z));
        }

        /// <summary>True when the world position lies over a covered block and below the level.</summary>
        public bool IsInWater(Vector3 worldPos)
        {
            if (worldPos.y > _waterLevel) return false;
            if (_columns == null) InitPool();
            var b = VoxelMap.WorldPosToBlockPosFloor(worldPos);
            return _columns.Contains(new Vector2i(b.x, b.z));
        }

        public void SetOutOfWater() { }

        /// <summary>The water's surface height.</summary>
        public float WaterLevel { get { return _waterLevel; } set { _waterLevel = value; } }

        // The look the editor sets; ApplyParam hands it to the water's scene object (a render asset that keeps data).
        private Color baseColor = new Color(0.1f, 0.3f, 0.4f, 1), reflectionColor = Color.white, specularColor = Color.white;
        private Vector4 specularLightDirection = new Vector4(0, -1, 0, 0);
        private float transparency = 0.5f, reflectivity = 1;

        public void SetBaseColor(Color c) { baseColor = c; }
        public Color GetBaseColor() { return baseColor; }
        public void SetReflectionColor(Color c) { reflectionColor = c; }
        public Color GetReflectionColor() { return reflectionColor; }
        public void SetSpecularColor(Color c) { specularColor = c; }
        public Color GetSpecularColor() { return specularColor; }
        public void SetSpecularLightDirection(Vector4 v) { specularLightDirection = v; }
        public Vector4 GetSpecularLightDirection() { return specularLightDirection; }
        public void SetWaterTransparency(float v) { transparency = v; }
        public float GetWaterTransparency() { return transparency; }
        public void SetReflectivity(float v) { reflectivity = v; reflectionColor.a = v; }

        /// <summary>Puts the set colours on the water's renderer material, if its object has one.</summary>
        public void ApplyParam()
        {
            var renderer = _obj != null ? _obj.GetComponent<Renderer>() : null;
            if (renderer == null) return;
            renderer.material.SetColor("_BaseColor", baseColor);
            renderer.material.SetColor("_ReflectionColor", reflectionColor);
            renderer.material.SetColor("_SpecularColor", specularColor);
            renderer.material.SetVector("_SpecularLightDirection", specularLightDirection);
            renderer.material.SetFloat("_Transparency", transparency);
        }

        /// <summary>Takes the level and the under-ocean fog back from a saved parameter set.</summary>
        public void SetAreaWaterParam(AreaWaterParam param)
        {
            if (param == null) return;
            _waterLevel = param.waterLevel;
            waterInfo.belowInscatterModifierColorR = param.fogColor.r;
            waterInfo.belowInscatterModifierColorG = param.fogColor.g;
            waterInfo.belowInscatterModifierColorB = param.fogColor.b;
            waterInfo.belowInscatterModifierScale = (1 - param.fogEnd / 100) * 1000f;
        }

        public AreaWaterParam GetAreaWaterParam()
        {
            return new AreaWaterParam
            {
                waterLevel = _waterLevel,
                fogColor = new Color(waterInfo.belowInscatterModifierColorR, waterInfo.belowInscatterModifierColorG, waterInfo.belowInscatterModifierColorB),
                fogEnd = (1 - waterInfo.belowInscatterModifierScale / 1000f) * 100
            };
        }
    }

    /// <summary>Stand-in for the mobile water shader component (render asset): keeps its settings.</summary>
    public class MobileWaterComponent : MonoBehaviour
    {
        public WaterInfo waterInfo;
        public float Level;
        public Color DeepWaterColor;
        public Color FogColor;
        public float FogDensity;
        public float FogEnd;
        public float RelectionNormalOffset;
        public bool relectionOn = true, refractionOn = true, minWave;

        public void InitWithMobileWaterInfo(WaterInfo info)
        {
            waterInfo = info;
            Level = info.waterLevel;
            DeepWaterColor = new Color(info.defaultOceanColR, info.defaultOceanColG, info.defaultOceanColB);
            FogColor = new Color(info.belowInscatterModifierColorR, info.belowInscatterModifierColorG, info.belowInscatterModifierColorB);
            FogDensity = info.belowInscatterModifierIntensity;
        }

        public bool IsInWater(Vector3 pos) { return pos.y < Level; }
        public void OceanMinWave() { minWave = true; }
        public void SetRelectionTypeOff() { relectionOn = false; }
        public void SetRefractionTypeOff() { refractionOn = false; }
    }

    /// <summary>Stand-in for the shore foam mask (render asset): keeps the heights and foam settings it is given.</summary>
    public class AddAutoShoreMask : MonoBehaviour
    {
        public float edgeFoamAlpha;
        public bool useEdgeFoam = true;
        public bool isPlayMode;
        public float[] heightData;
        public bool UseEdgeFoam { get { return useEdgeFoam; } set { useEdgeFoam = value; } }
        public void SetHeightData(float[] data) { heightData = data; }
        public void UpdateData(List<Vector3i> points) { }
        public void UpdateDataAll() { }
        public void UpdateOverlay_Ex() { }
    }

    /// <summary>Stand-in for the area water's underwater post effect (render asset).</summary>
    public class UnderWaterPostEffect : MonoBehaviour
    {
        public static UnderWaterPostEffect Instance { get; private set; }
        void Awake() { Instance = this; }
        public void AddListener() { }
    }
}

namespace OceanToolkit
{
    // Stand-ins for the mobile ocean asset's components (render asset): they keep their settings and draw nothing.
    public class OceanGrid : MonoBehaviour
    {
        public float Level, WindAngle, SpecularIntensity, SpecularRoughness, FoamStrength, RelectionStrength, RelectionNormalOffset;
        public Color FogColor, DeepWaterColor;
        public float FogEnd, FogDensity;
        public Light SunLight;
        public bool relectionOn = true, minWave;
        public void SetRelectionTypeOff() { relectionOn = false; }
        public void OceanMinWave() { minWave = true; }
    }

    public class CausticsImageEffect : MonoBehaviour
    {
        public float WaterLevel, FogEnd, FogDensity, CausticSacle, CausticStrength, CauseticDepth;
        public Color FogColor;
        public Material CausticsMaterial;
        public Light SunLight;
        public void SetParams(float waterLevel, Color fogColor, float fogEnd, bool under) { WaterLevel = waterLevel; FogColor = fogColor; FogEnd = fogEnd; }
    }

    public class OceanCamera : MonoBehaviour { public CausticsImageEffect caustics; }
}
