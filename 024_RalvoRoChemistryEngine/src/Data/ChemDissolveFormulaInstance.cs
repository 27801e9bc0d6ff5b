/*
 * Maps inChi strings to dissolve formula records read from a pipe-separated CSV, reading the file
 * on the first Get or Load and caching it. An unknown key returns null with no log entry.
 */
using System.Collections.Generic;
using System.Text;
using RalvoRo.ChemistryEngine.Common;
using RalvoRo.ChemistryEngine.Container;
using RalvoRo.ChemistryEngine.Artifact;

namespace RalvoRo.ChemistryEngine.Data
{
    /// <summary>
    ///溶解配方表
    /// </summary>
    class ChemDissolveFormulaInstance : ChemDataBaseInstance
    {
        private const string CSV_FILE_NAME = "/che_dissolve_formula.csv";

        private Dictionary<string, ChemDissolveFormulaData> dissolveFormulaDict = new Dictionary<string, ChemDissolveFormulaData>();

        /// <summary>
        /// 以inChi获取
        /// </summary>
        public ChemDissolveFormulaData Get(string inChi)
        {
            Load();
            // ContainsKey before the indexer avoids the exception a missing key would raise.
            if (dissolveFormulaDict.ContainsKey(inChi))
            {
                return dissolveFormulaDict[inChi];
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
            // On a read failure the flag stays false, so each later Get retries the file.
            if (csv == null)
            {
                Logger.LogError("[ChemDissolveFormulaInstance] load csv configuration file error.");
                return;
            }

            for (int i = 1; i < csv.Count; i++)
            {
                ChemDissolveFormulaRecord record = CsvDeserializer.Deserialize<ChemDissolveFormulaRecord>(csv.Rows[0], csv.Rows[i]);
                ChemDissolveFormulaData data = new ChemDissolveFormulaData(record);
                // Keys come from the record's inChi column; a repeated value makes Add throw and
                // stops the load before the flag is set.
                dissolveFormulaDict.Add(record.inChi, data);
            }
            isInitialized = true;
        }
    }
}
