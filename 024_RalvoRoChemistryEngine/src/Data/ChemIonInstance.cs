/*
 * Indexes ion records by formula string from a pipe-separated CSV, reading the file on the first
 * Get or Load. An unknown formula is logged at info level and returns null.
 */
namespace RalvoRo.ChemistryEngine.Data
{
    using System.Collections.Generic;
    using System.Text;
    using RalvoRo.ChemistryEngine.Common;
    using RalvoRo.ChemistryEngine.Container;
    using RalvoRo.ChemistryEngine.Artifact;

    /// <summary>
    /// 离子相
    /// </summary>
    class ChemIonInstance : ChemDataBaseInstance
    {
        private const string CSV_FILE_NAME = "/che_ions.csv";

        private Dictionary<string, ChemIonData> ionDict = new Dictionary<string, ChemIonData>();

        /// <summary>
        /// 以化学式获取
        /// </summary>
        public ChemIonData Get(string formula)
        {
            Load();

            // Exact ordinal match on the formula text; the check guards the indexer against
            // missing keys.
            if (ionDict.ContainsKey(formula))
            {
                return ionDict[formula];
            }

            Logger.LogInfo("[ChemIonInstance] unrecognized ion element: {0}.", formula);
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
            // On a read failure the flag stays false and the next call retries.
            if (csv == null)
            {
                Logger.LogError("[ChemIonInstance] load csv configuration file error.");
                return;
            }

            for (int i = 1; i < csv.Count; i++)
            {
                ChemIonData data = new ChemIonData(CsvDeserializer.Deserialize<ChemIonRecord>(csv.Rows[0], csv.Rows[i]));
                // Keys come from the deserialized record's formula; a duplicate formula makes Add
                // throw and ends the load early.
                ionDict.Add(data.Record.formula, data);
            }
            isInitialized = true;
        }
    }
}
