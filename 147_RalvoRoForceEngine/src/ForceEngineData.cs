/*
 * Loads and holds one shared set of three material tables (bounce, friction and energy loss), each
 * read from a CSV file under the given root folder's Config subfolder. InitConfigData must run
 * before the properties are read, because each property stays null until then.
 */
using Tomato;

namespace RalvoRo.ForceEngine
{
    /// <summary>
    /// 物理材质碰撞恢复力系数数据
    /// </summary>
    class ForceEngineData
    {
        private static ForceEngineData _instance;
        private BounceMaterialConfig _bounceConfig;
        private FrictionMaterialConfig _frictionConfig;
        private EnergyLossConfig _energyLossConfig;
        public static ForceEngineData GetInstance()
        {
            if (_instance == null)
            {
                _instance = new ForceEngineData();
            }
            return _instance;
        }

        public BounceMaterialConfig BounceConfig { get => _bounceConfig; }
        public FrictionMaterialConfig frictionConfig {get => _frictionConfig;}
        public EnergyLossConfig energyLossConfig { get => _energyLossConfig; }
        public void InitConfigData(string configPath)
        {
            var PathLoadArgs = configPath;
            // An empty path returns before anything is created, so configs from an earlier call
            // stay in place, or all three stay null on a first call.
            if (configPath == "")
            {
                return;
            }
            _bounceConfig = new BounceMaterialConfig();
            // For a root of "D:/lab" this gives "D:/lab/Config/BounceMaterialConfig.csv". The
            // friction and energy-loss files follow the same pattern.
            var path = PathLoadArgs + "/Config/BounceMaterialConfig.csv";

            _bounceConfig.OnInit(path);

            _frictionConfig = new FrictionMaterialConfig();
            var path1 = PathLoadArgs + "/Config/FrictionForceConfig.csv";

            _frictionConfig.OnInit(path1);
            _energyLossConfig = new EnergyLossConfig();
            var path2 = PathLoadArgs + "/Config/EnergyLossConfig.csv";

            _energyLossConfig.OnInit(path2);
        }
    }
}
