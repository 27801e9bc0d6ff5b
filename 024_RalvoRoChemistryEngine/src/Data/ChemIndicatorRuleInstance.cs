/*
 * Reads indicator rules from a pipe-separated CSV once and keeps two views over the same objects:
 * a list in file order and a dictionary keyed by inChi. Both properties, GetAllIndicatorRules and
 * Get all call Load first, so any of them can be the first access.
 */
namespace RalvoRo.ChemistryEngine.Data
{
    using System.Collections.Generic;
    using System.Text;
    using RalvoRo.ChemistryEngine.Common;
    using RalvoRo.ChemistryEngine.Container;
    using RalvoRo.ChemistryEngine.Artifact;

    /// <summary>
    /// 指示剂实例
    /// </summary>
    class ChemIndicatorRuleInstance : ChemDataBaseInstance
    {
        private const string CSV_FILE_NAME = "/che_indicator_rules.csv";

        private Dictionary<string, ChemIndicatorRuleData> indicatorRuleDict = new Dictionary<string, ChemIndicatorRuleData>();
        private List<ChemIndicatorRuleData> indicatorRules = new List<ChemIndicatorRuleData>();

        /// <summary>
        /// Holds the same data objects as the dictionary, in file order; the cached list itself is
        /// returned.
        /// </summary>
        public List<ChemIndicatorRuleData> IndicatorRules
        {
            get
            {
                Load();
                return indicatorRules;
            }
        }

        /// <summary>
        /// Returns the same dictionary as GetAllIndicatorRules, so a caller that edits it changes
        /// what Get returns later.
        /// </summary>
        public Dictionary<string, ChemIndicatorRuleData> IndicatorRuleDict
        {
            get
            {
                Load();
                return indicatorRuleDict;
            }
        }

        /// <returns>inchi - rule</returns>
        public Dictionary<string, ChemIndicatorRuleData> GetAllIndicatorRules()
        {
            Load();
            return indicatorRuleDict;
        }

        /// <summary>
        /// 以inChi获取
        /// </summary>
        public ChemIndicatorRuleData Get(string inChi)
        {
            Load();

            // An unknown inChi returns null without logging.
            if (indicatorRuleDict.ContainsKey(inChi))
            {
                return indicatorRuleDict[inChi];
            }

            return null;
        }

        /// <summary>
        /// 加载*.csv
        /// </summary>
        public void Load()
        {
            if (isInitialized)
            {
                return;
            }

            CsvData csv = CsvReader.ReadDataFromCsv(DatabaseConfig.DBRoot + CSV_FILE_NAME, Encoding.UTF8, "|");
            if (csv == null)
            {
                Logger.LogError("[ChemIndicatorRuleInstance] load csv configuration file error.");
                return;
            }

            for (int i = 1; i < csv.Count; i++)
            {
                ChemIndicatorRuleRecord record = CsvDeserializer.Deserialize<ChemIndicatorRuleRecord>(csv.Rows[0], csv.Rows[i]);
                ChemIndicatorRuleData data = new ChemIndicatorRuleData(record);
                // The dictionary add comes before the list add, so a repeated inChi throws before
                // that row reaches the list and the flag stays unset.
                indicatorRuleDict.Add(record.inChi, data);
                indicatorRules.Add(data);
            }
            isInitialized = true;
        }
    }
}
