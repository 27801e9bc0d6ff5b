using System.Collections.Generic;
using UnityEngine;

// Stand-ins for the Ceto ocean asset's components (a third-party render asset): each keeps the settings the terrain
// gives it and draws nothing. The manager makes the ocean and the area waters as scene objects carrying them.
namespace VoxelTerrainCore.Ceto
{
    public class Ocean : MonoBehaviour
    {
        public float level;
        public GameObject m_sun;
        public Component Grid;
        public Component UnderWater;
        public Color defaultSkyColor, defaultOceanColor;
        public float windDir, specularRoughness, specularIntensity, foamIntensity;

        /// <summary>The layer the ocean's surface is on, for the editor's ray casts.</summary>
        public const string OCEAN_LAYER = "Water";

        /// <summary>The water's height at a place: the level, as this stand-in draws no waves.</summary>
        public float QueryWaves(float x, float z) { return level; }

        public void ChangeOceanLevel(float newLevel)
        {
            level = newLevel;
            var p = transform.position;
            transform.position = new Vector3(p.x, newLevel, p.z);
        }
    }

    public class WaveSpectrum : MonoBehaviour
    {
        public bool disableDisplacements;
        public float foamAmount, windSpeed, waveAge, gridScale;
    }

    public class PlanarReflection : MonoBehaviour
    {
        public int blurIterations;
        public Color reflectionTint;
        public float reflectionIntensity, reflectionDistortion;
    }

    public class AbsorptionModifier { public float scale, intensity; public Color tint; }
    public class InscatterModifier { public float scale, intensity; public INSCATTER_MODE mode; public Color color; }

    public class UnderWater : MonoBehaviour
    {
        public UNDERWATER_MODE underwaterMode;
        public float absorptionR, absorptionG, absorptionB;
        public AbsorptionModifier aboveAbsorptionModifier = new AbsorptionModifier(), belowAbsorptionModifier = new AbsorptionModifier();
        public InscatterModifier aboveInscatterModifier = new InscatterModifier(), belowInscatterModifier = new InscatterModifier();
        public float refractionIntensity, refractionDistortion;
        public Material waterTopSideMat = new Material(Shader.Find("Ceto/OceanTopSide"));
        public Material waterUnderSideMat = new Material(Shader.Find("Ceto/OceanUnderSide"));
        public Material m_underMaterial = new Material(Shader.Find("Ceto/UnderWater"));
    }

    public class UnderWaterPostEffect : MonoBehaviour { }

    /// <summary>The water surface mesh of an area water over the blocks it covers.</summary>
    public partial class ProjectedGrid : MonoBehaviour
    {
        public bool IsUnderWater;
        public HashSet<Vector3i> area = new HashSet<Vector3i>();
        public void UpdateWaterMeshes(HashSet<Vector3i> blocks) { area = new HashSet<Vector3i>(blocks); PlaceSurface(); }
    }

    public class CausticsMgr
    {
        private static CausticsMgr _instance;
        public static CausticsMgr _Instance { get { return _instance ?? (_instance = new CausticsMgr()); } }
        public float _CausticsSize, _CausticIntensity, _MaxDepth, _BeginPos;
        public Color _CausticColor;
        public int _MipLevel;
    }

    /// <summary>The scene's water manager (made from its prefab): the ocean and the area water the camera is in.</summary>
    public class CetoWaterMannager : MonoBehaviour
    {
        public static CetoWaterMannager Instance { get; private set; }
        public Ocean oceanInstance;
        public Ocean waterInstance;
        /// <summary>The area waters' objects this manager made.</summary>
        public List<GameObject> waterInstances = new List<GameObject>();

        void Awake() { Instance = this; }
        void OnDestroy() { if (Instance == this) Instance = null; }

        private static GameObject MakeWater(string name, float level, Transform parent)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            var ocean = go.AddComponent<Ocean>();
            ocean.level = level;
            go.AddComponent<WaveSpectrum>();
            go.AddComponent<PlanarReflection>();
            ocean.UnderWater = go.AddComponent<UnderWater>();
            ocean.Grid = go.AddComponent<ProjectedGrid>();
            return go;
        }

        public GameObject CreateAOcean()
        {
            var go = MakeWater("Ocean", 0, transform);
            oceanInstance = go.GetComponent<Ocean>();
            return go;
        }

        public GameObject CreateACetoWater(AreaWater areaWater, Vector3i blockPos)
        {
            var go = MakeWater("AreaWater" + blockPos, areaWater._waterLevel, transform);
            go.GetComponent<ProjectedGrid>().UpdateWaterMeshes(areaWater._area);
            areaWater._obj = go;
            waterInstances.Add(go);
            return go;
        }
    }
}

namespace VoxelTerrainCore.Water
{
    /// <summary>Makes an area water's scene object (named for the platform's water kind) through the water manager.</summary>
    public class WaterSystem
    {
        public GameObject CreateWater(string name, AreaWater areaWater, Vector3i createPos)
        {
            var go = Ceto.CetoWaterMannager.Instance != null
                ? Ceto.CetoWaterMannager.Instance.CreateACetoWater(areaWater, createPos)
                : new GameObject();
            go.name = name;
            if (name.StartsWith("Mobile")) go.AddComponent<MobileWaterComponent>();
            areaWater._obj = go;
            return go;
        }
    }

    /// <summary>Stand-in for the caustics projector (render asset): follows the camera it is given.</summary>
    public class WaterCausticsProjector : MonoBehaviour
    {
        public GameObject cameraObj;
        public void SetCameraObj(GameObject camera) { cameraObj = camera; }
    }
}
