/*
 * Supplies one shared FactoryConfig through an Autofac container, and holds the plugin's constant
 * paths and decoration data records. App's static constructor registers FactoryConfig as a single
 * instance. The first Resolve of it reads the config file, and later calls return that same
 * object.
 */
using LitJson;
using Autofac;

namespace TerrainFactoryPlugin
{
    class App
    {
        static IContainer Container;
        static App()
        {
            ContainerBuilder builder = new ContainerBuilder();
            // The delegate runs on the first resolve, not at registration, so the config file is
            // read lazily.
            builder.Register(context =>
            {
                return new FactoryConfig();
            }).SingleInstance();
            Container = builder.Build();
        }
        /// <summary>
        /// Only FactoryConfig is registered; resolving any other type makes Autofac throw.
        /// </summary>
        public static T Resolve<T>()
        {
            return Container.Resolve<T>();
        }
    }
    class FactoryConfig
    {
        public bool UseLocalTextures { get; private set; }
        public float BlendMaterialThresholdSurface { get; private set; }
        public float BlendMaterialThresholdSideface { get; private set; }
        internal FactoryConfig()
        {
            // Expects UseLocalTextures at the JSON root, and Surface and Sideface under
            // BlendMaterialThreshold.
            string jsonStr = VoxelTerrainCore.AssetUtils.LoadTextSync(FactoryConstants.FACTORY_CONFIG_FILE);
            var root = LitJson.JsonMapper.ToObject(jsonStr);
            UseLocalTextures = root["UseLocalTextures"].AsBool;
            BlendMaterialThresholdSurface = root["BlendMaterialThreshold"]["Surface"].AsFloat;
            BlendMaterialThresholdSideface = root["BlendMaterialThreshold"]["Sideface"].AsFloat;
        }
    }

    class FactoryConstants
    {
        public static readonly string FACTORY_CONFIG_FILE = "/TerrainModulePlugin/TerrainFactoryConfig.json";
        public static readonly string DECORATION_RESOURCE_ID_TO_JSON_RESOURCE_ID_MAP = "/TerrainModulePlugin/JsonGuidConfig.json";
        public static readonly string DECORATION_JSON_RESOURCE_ID_PREFIX = "json_";
        public const int nMaxMaterialCount_c = 8;
    }

    public class TerraDecorationWrapper
    {
        public TerraDecoration TerraDecoration = new TerraDecoration();
    }

    public class TerraDecoration
    {
        /// <summary>
        /// These properties read through to the nested data object, so replacing data changes what
        /// they return.
        /// </summary>
        public string Name { get { return data.name; } }
        public string ResourceId { get { return data.uid; } }
        public string PlaceType { get { return data.placeType; } }

        public TerraDecorationData data = new TerraDecorationData();
        public class TerraDecorationData
        {
            public string name;
            public string uid;
            public string placeType;
        }
    }
}
