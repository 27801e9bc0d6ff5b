/*
 * Process-wide holder for every chemistry table loader. The first read of Instance builds the
 * object, whose constructor creates each loader without reading any file; each loader then reads
 * its own CSV the first time it is queried. Load checks that the version file exists, eagerly
 * loads the drug table, and moves LoadState from NotStart through Loading to Done. The properties
 * hand out the loader objects, so all callers share the same cached tables.
 */
namespace RalvoRo.ChemistryEngine.Data
{
    using System.IO;

    using RalvoRo.ChemistryEngine.Common;

    /// <summary>
    /// 化学数据实例管理器
    /// </summary>
    class ChemDataInstance
    {
        /// <summary>
        /// NotStart until Load passes the file check, Loading while the drug table is read, Done
        /// afterward; the explicit 0 makes NotStart the default value of the enum.
        /// </summary>
        public enum LoadingState
        {
            NotStart = 0,
            Loading,
            Done
        }

        /// <summary>
        /// 获取单实例
        /// <para>线程安全的双重校验锁</para>
        /// </summary>
        public static ChemDataInstance Instance
        {
            get
            {
                // Double-checked creation: the unlocked test skips the lock once the instance
                // exists, and the second test inside the lock stops two threads that both saw null
                // from each building an object.
                if (instance == null)
                {
                    lock (instanceLock)
                    {
                        if (instance == null)
                        {
                            instance = new ChemDataInstance();
                        }
                    }
                }
                return instance;
            }
        }

        public LoadingState LoadState
        {
            get
            {
                return loadState;
            }
            // Only Load and the constructor change the state.
            private set
            {
                loadState = value;
            }
        }

        /// <summary>
        /// Each loader property returns the object made in the constructor and never reassigned;
        /// its table is read lazily by that loader's own methods.
        /// </summary>
        public ChemVersionInstance VersionInstance
        {
            get
            {
                return chemVersionInstance;
            }
        }

        public ChemElementInstance ElementInstance
        {
            get
            {
                return chemElementInstane;
            }
        }

        public ChemIonInstance IonInstance
        {
            get
            {
                return chemIonInstance;
            }
        }

        public ChemChemicalInstance ChemicalInstance
        {
            get
            {
                return chemChemicalInstance;
            }
        }

        public ChemChemicalFormInstance ChemicalFormInstance
        {
            get
            {
                return cheChemicalFormInstance;
            }
        }

        public ChemDrugInstance DrugInstance
        {
            get
            {
                return chemDrugInstance;
            }
        }

        public ChemSolventInstance SolventInstane
        {
            get
            {
                return chemSolventInstance;
            }
        }

        public ChemDissolveInstance DissolveInstance
        {
            get
            {
                return chemDissolveInstance;
            }
        }

        public ChemIndicatorRuleInstance IndicatorRuleInstance
        {
            get
            {
                return chemIndicatorRuleInstance;
            }
        }

        public ChemPhasePhenomenonInstance PhasePhenomenonInstance
        {
            get
            {
                return chemPhasePhenomenonInstance;
            }
        }

        public ChemReactionInstance ReactionInstance
        {
            get
            {
                return chemReactionInstance;
            }
        }

        public ChemIonReactionInstance IonReactionInstance
        {
            get
            {
                return chemIonReactionInstance;
            }
        }

        public ChemTempPhenomenonInstance TempPhenomenonInstance
        {
            get
            {
                return chemTempPhenomenonInstance;
            }
        }

        public ChemAdsorbRuleInstance AdsorbRuleInstance
        {
            get
            {
                return chemAdsorbRuleInstance;
            }
        }

        public ChemDissolveFormulaInstance DissolveFormulaInstance
        {
            get
            {
                return chemDissolveFormulaInstance;
            }
        }

        public ChemLiquidMixRuleInstance LiquidMixRuleInstance
        {
            get
            {
                return chemLiquidMixRuleInstance;
            }
        }

        public ChemLiquidDilutionRuleInstance LiquidDilutionRuleInstance
        {
            get
            {
                return chemLiquidDilutionRuleInstance;
            }
        }

        /// <summary>
        /// Created on the first access to Instance and kept for the life of the process.
        /// </summary>
        private static ChemDataInstance instance;
        /// <summary>
        /// Private lock object, so no outside code can take the same monitor.
        /// </summary>
        private static readonly object instanceLock = new object();

        private LoadingState loadState;

        /// <summary>
        /// One loader per CSV table; each keeps its own isInitialized flag, separate from
        /// LoadState.
        /// </summary>
        private ChemVersionInstance chemVersionInstance;
        private ChemElementInstance chemElementInstane;
        private ChemIonInstance chemIonInstance;
        private ChemChemicalInstance chemChemicalInstance;
        private ChemChemicalFormInstance cheChemicalFormInstance;
        private ChemDrugInstance chemDrugInstance;
        private ChemSolventInstance chemSolventInstance;
        private ChemDissolveInstance chemDissolveInstance;
        private ChemIndicatorRuleInstance chemIndicatorRuleInstance;
        private ChemPhasePhenomenonInstance chemPhasePhenomenonInstance;
        private ChemReactionInstance chemReactionInstance;
        private ChemIonReactionInstance chemIonReactionInstance;
        private ChemTempPhenomenonInstance chemTempPhenomenonInstance;
        private ChemAdsorbRuleInstance chemAdsorbRuleInstance;
        private ChemDissolveFormulaInstance chemDissolveFormulaInstance;
        private ChemLiquidMixRuleInstance chemLiquidMixRuleInstance;
        private ChemLiquidDilutionRuleInstance chemLiquidDilutionRuleInstance;

        public void Load()
        {
            // Logs the state before the check, so repeated calls leave a trace even when they
            // return early.
            Logger.LogInfo("[ChemDataInstance] load {0}", loadState);
            // Returning on Loading stops a call made during the drug read from starting it again;
            // returning on Done makes the body run once.
            if (LoadState == LoadingState.Loading || LoadState == LoadingState.Done)
            {
                return;
            }

            // 检查数据库是否存在
            if (!File.Exists(DatabaseConfig.DBRoot + "/che_version.csv"))
                return;

            Logger.LogInfo("[ChemDataInstance] loading start");
            LoadState = LoadingState.Loading;
            // Only the drug table is read here; every other table loads when first queried. Done
            // records that this method ran, while the drug loader's own flag records whether its
            // file was actually read.
            chemDrugInstance.Load();
            LoadState = LoadingState.Done;
            Logger.LogInfo("[ChemDataInstance] loading done");
        }

        /// <summary>
        /// 默认构造
        /// <para>不允许公共访问</para>
        /// </summary>
        private ChemDataInstance()
        {
            // The constructor is private, so Instance is the only way to get an object; loaders
            // are created here but none reads its file yet.
            LoadState = LoadingState.NotStart;
            Logger.LogInfo("[ChemDataInstance] construct");
            chemVersionInstance = new ChemVersionInstance();
            chemElementInstane = new ChemElementInstance();
            chemIonInstance = new ChemIonInstance();
            chemSolventInstance = new ChemSolventInstance();
            chemChemicalInstance= new ChemChemicalInstance();
            cheChemicalFormInstance = new ChemChemicalFormInstance();
            chemDissolveInstance = new ChemDissolveInstance();
            chemIndicatorRuleInstance = new ChemIndicatorRuleInstance();
            chemPhasePhenomenonInstance = new ChemPhasePhenomenonInstance();
            chemDrugInstance = new ChemDrugInstance();
            chemReactionInstance = new ChemReactionInstance();
            chemIonReactionInstance = new ChemIonReactionInstance();
            chemTempPhenomenonInstance = new ChemTempPhenomenonInstance();
            chemAdsorbRuleInstance = new ChemAdsorbRuleInstance();
            chemDissolveFormulaInstance = new ChemDissolveFormulaInstance();
            chemLiquidMixRuleInstance = new ChemLiquidMixRuleInstance();
            chemLiquidDilutionRuleInstance = new ChemLiquidDilutionRuleInstance();
        }
    }
}
