/*
 * Holds one lazily created instance that loads bounce, friction and energy-loss settings from
 * three CSV files. InitConfigData must be called with a non-empty path before the properties
 * return loaded configs; until then they are null.
 */
namespace RenlaVia
{
    class MechanicEngineData
    {
        private static MechanicEngineData _instance;

        private string _configPath = "";

        private BounceMaterialConfig _bounceConfig;
        private FrictionMaterialConfig _frictionConfig;
        private EnergyLossConfig _energyLossConfig;

        /// <summary>
        /// Creates the instance on first call and returns the same one afterwards.
        /// </summary>
        public static MechanicEngineData GetInstance()
        {
            if (_instance == null)
            {
                _instance = new MechanicEngineData();
            }
            return _instance;
        }
        //返回弹性配置
        public BounceMaterialConfig BounceConfig
        {
            get
            {
                return _bounceConfig;
            }
        }
        //返回摩擦配置
        public FrictionMaterialConfig frictionConfig
        {
            get { return _frictionConfig; }
        }
        public EnergyLossConfig energyLossConfig
        {
            get { return _energyLossConfig; }
        }

        public void InitConfigData(string configPath)
        {
            _configPath = configPath;
            // An empty path returns at once and leaves any configs loaded earlier in place, since
            // the fields are not cleared.
            if (configPath == "")
            {
                return;
            }
            //初始化弹力配置
            _bounceConfig = new BounceMaterialConfig();
            // Paths are joined by plain concatenation, so configPath and COFIGFILEPATH must carry
            // their own separators.
            string bouncesPath = _configPath + MechanicEngineConfig.COFIGFILEPATH + "BounceMaterialConfig.csv";
            _bounceConfig.OnInit(bouncesPath);

            _frictionConfig = new FrictionMaterialConfig();
            string frictionPath = _configPath + MechanicEngineConfig.COFIGFILEPATH + "FrictionForceConfig.csv";
            _frictionConfig.OnInit(frictionPath);

            //初始化能量损失配置
            _energyLossConfig = new EnergyLossConfig();
            string energyLossPath = _configPath + MechanicEngineConfig.COFIGFILEPATH + "EnergyLossConfig.csv";
            _energyLossConfig.OnInit(energyLossPath);
        }
    }
}
