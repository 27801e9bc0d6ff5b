/*
 * Lazily created singleton that holds the loaded container and pipe configurations, a mutable
 * heat-transfer speed, and fixed physical constants used by container code. InitConfigData must
 * run before either config property is read; until then, or after an empty path is passed, both
 * properties stay null.
 */
using System;
using RalvoRo.ChemistryContainer.ConfigFile;

namespace RalvoRo.ChemistryContainer
{
    internal class ChemistryContainerData
    {
        private static ChemistryContainerData _instance = null;

        /// <summary>
        /// Lazy creation with no locking; the first caller creates the shared instance.
        /// </summary>
        public static ChemistryContainerData GetInstance()
        {
            if (_instance == null)
            {
                _instance = new ChemistryContainerData();
            }

            return _instance;
        }

        /// <summary>
        /// Read once, when the type is first used, from the process working directory at that
        /// moment.
        /// </summary>
        public static readonly string ConfigPath = Environment.CurrentDirectory;

        private ContainerConfig _containerConfig;

        public ContainerConfig Containerconfig
        {
            get { return _containerConfig; }
        }

        private PipeConfig _pipeConfig;

        public PipeConfig Pipeconfig
        {
            get { return _pipeConfig; }
        }

        /// <summary>
        /// 初始化配置数据
        /// </summary>
        public void InitConfigData(string configPath)
        {
            // On a null or empty path the method only logs, so both configs keep their previous
            // values (null on first use).
            if (string.IsNullOrEmpty(configPath))
            {
                Logger.ErrorLog("ChemistryContainer configPath is Null or Empty");
                return;
            }

            _containerConfig = new ContainerConfig();
            // Both files are expected under a ChemistryContainer subfolder of the given root, for
            // example "C:/data" gives "C:/data/ChemistryContainer/ContainerConfig.json".
            string path = configPath + "/ChemistryContainer/ContainerConfig.json";
            _containerConfig.OnInit(path);

            _pipeConfig = new PipeConfig();
            string path2 = configPath + "/ChemistryContainer/PipeConfig.json";
            _pipeConfig.OnInit(path2);
        }
        
        /// <summary>
        /// Mutable global multiplier, default 1, which ChemistryContainerMgr.SetTransferHeatSpeed
        /// overwrites after CheckAmount accepts the value.
        /// </summary>
        public double TransferHeatSpeed = 1;

        #region 化学容器

        /// <summary>
        /// 标况下的温度
        /// </summary>
        public const double NormalTemperature = 25;

        /// <summary>
        /// 理想气体常量 - R
        /// </summary>
        public const double R = 8.31451;

        /// <summary>
        /// 标况下的压强 - P
        /// </summary>
        public const double P = 101;

        /// <summary>
        /// 标况下的温度 - T
        /// </summary>
        public const double T = 273.15;

        /// <summary>
        /// 重力加速度
        /// </summary>
        public const double g = 9.80672;

        /// <summary>
        /// 气体的摩尔体积
        /// </summary>
        public const double GasVolumeMole = 24.5;

        /// <summary>
        /// 水的密度
        /// </summary>
        public const double waterDensity = 1;

        /// <summary>
        /// Equals NormalTemperature plus T, that is 25 + 273.15 = 298.15.
        /// </summary>
        public const double NT = 298.15;
        public const double NP = 110.244005125388980;
        /// <summary>
        /// Numerically 1000 times GasVolumeMole (24.5 * 1000 = 24500).
        /// </summary>
        public const double GVM = 24500;
        
        public const double NormalReleaseHeat = 300;
        public const double AirReleaseHeat = 5;

        #endregion //化学容器
    }
}
