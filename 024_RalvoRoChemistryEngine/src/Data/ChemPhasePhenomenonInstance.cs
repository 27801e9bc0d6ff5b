/*
 * Keys phase-change phenomenon records by inChi from a pipe-separated CSV. Both the dictionary
 * property and Get call Load first, so the file is read once by whichever is used first, and Get
 * returns null without logging for an unknown inChi.
 */
namespace RalvoRo.ChemistryEngine.Data
{
    using System.Collections.Generic;
    using System.Text;
    using RalvoRo.ChemistryEngine.Common;
    using RalvoRo.ChemistryEngine.Container;
    using RalvoRo.ChemistryEngine.Artifact;

    /// <summary>
    /// 化学×状态物质
    /// </summary>
    class ChemPhasePhenomenonInstance : ChemDataBaseInstance
    {
        private const string CSV_FILE_NAME = "/che_phase_phenomenon.csv";

        private Dictionary<string, ChemPhasePhenomenonData> phasePhenDict = new Dictionary<string, ChemPhasePhenomenonData>();

        /// <summary>
        /// Returns the cached dictionary itself, so edits by callers affect later Get results.
        /// </summary>
        public Dictionary<string, ChemPhasePhenomenonData> PhasePhenDict
        {
            get
            {
                Load();
                return phasePhenDict;
            }
        }

        /// <summary>
        /// 以inChi获取
        /// </summary>
        public ChemPhasePhenomenonData Get(string inChi)
        {
            Load();
            if (phasePhenDict.ContainsKey(inChi))
            {
                return phasePhenDict[inChi];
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
            // A failed read leaves isInitialized false, so the next access retries.
            if (csv == null)
            {
                Logger.LogError("[ChemPhasePhenomenonInstance] load csv configuration file error.");
                return;
            }
            for (int i = 1; i < csv.Count; i++)
            {
                ChemPhasePhenomenonRecord record = CsvDeserializer.Deserialize<ChemPhasePhenomenonRecord>(csv.Rows[0], csv.Rows[i]);
                ChemPhasePhenomenonData data = new ChemPhasePhenomenonData(record);
                // A repeated inChi makes Add throw, stopping the load before the flag is set.
                phasePhenDict.Add(record.inChi, data);
            }
            isInitialized = true;
        }
    }
}
