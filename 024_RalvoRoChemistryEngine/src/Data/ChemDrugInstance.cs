/*
 * Indexes reagent records by integer id from a pipe-separated CSV. ChemDataInstance.Load calls
 * Load on this table eagerly, and Get also loads it on demand; an unknown id is logged and returns
 * null.
 */
namespace RalvoRo.ChemistryEngine.Data
{
    using System.Collections.Generic;
    using System.Text;
    using RalvoRo.ChemistryEngine.Common;
    using RalvoRo.ChemistryEngine.Container;
    using RalvoRo.ChemistryEngine.Artifact;

    /// <summary>
    /// 试剂实例
    /// </summary>
    class ChemDrugInstance : ChemDataBaseInstance
    {
        private const string CSV_FILE_NAME = "/che_drug.csv";

        private Dictionary<int, ChemDrugData> drugDict = new Dictionary<int, ChemDrugData>();

        /// <summary>
        /// 以id获取
        /// </summary>
        public ChemDrugData Get(int drugId)
        {
            Load();

            // Guarded lookup: a missing id returns null instead of letting the indexer throw.
            if (drugDict.ContainsKey(drugId))
            {
                return drugDict[drugId];
            }

            Logger.LogInfo("[ChemDrugInstance] unrecognized drug id: {0}.", drugId);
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
            // An unreadable file leaves the flag false, so the next Get retries.
            if (csv == null)
            {
                Logger.LogError("[ChemDrugInstance] load csv configuration file error.");
                return;
            }

            for (int i = 1; i < csv.Count; i++)
            {
                ChemDrugRecord record = CsvDeserializer.Deserialize<ChemDrugRecord>(csv.Rows[0], csv.Rows[i]);
                ChemDrugData data = new ChemDrugData(record);
                // Keyed by the record's drugId; a repeated id makes Add throw and ends the load
                // without setting the flag.
                drugDict.Add(record.drugId, data);
            }
            isInitialized = true;
        }
    }
}
