/*
 * Indexes chemical records from a pipe-separated CSV by their inChi string, reading the file on
 * the first Get or Load. Get returns the stored data, or logs the unrecognized key and returns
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
    /// 化学物质
    /// 1.化学物质
    /// </summary>
    class ChemChemicalInstance : ChemDataBaseInstance
    {
        private const string CSV_FILE_NAME = "/che_chemical.csv";

        private Dictionary<string, ChemChemicalData> chemicalDict = new Dictionary<string, ChemChemicalData>();

        /// <summary>
        /// 以inChi获取
        /// </summary>
        public ChemChemicalData Get(string inChi)
        {
            Load();

            // ContainsKey guards the indexer, which would throw on a missing key; a null inChi
            // makes ContainsKey itself throw.
            if (chemicalDict.ContainsKey(inChi))
            {
                return chemicalDict[inChi];
            }

            Logger.LogInfo("[ChemChemicalInstance] unrecognized chemical: {0}.", inChi);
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
            // A failed read leaves the flag false, so each later Get tries the file again.
            if (csv == null)
            {
                Logger.LogError("[ChemChemicalInstance] load csv configuration file error.");
                return;
            }

            for (int i = 1; i < csv.Count; i++)
            {
                ChemChemicalRecord record = CsvDeserializer.Deserialize<ChemChemicalRecord>(csv.Rows[0], csv.Rows[i]);
                ChemChemicalData data = new ChemChemicalData(record);
                // Dictionary.Add throws on a repeated inChi, which ends the load with
                // isInitialized still false and the earlier rows already in the dictionary.
                chemicalDict.Add(record.inChi, data);
            }
            isInitialized = true;
        }
    }
}
