/*
 * Stores chemical form rows from a pipe-separated CSV and finds one by identifier plus physical
 * state. The table is read on the first Get or Load and kept afterward; lookups scan the list in
 * file order.
 */
namespace RalvoRo.ChemistryEngine.Data
{
    using System.Collections.Generic;
    using System.Text;
    using RalvoRo.ChemistryEngine.Common;
    using RalvoRo.ChemistryEngine.Container;
    using RalvoRo.ChemistryEngine.Artifact;

    /// <summary>
    /// 化学（配比）存储器
    /// </summary>
    class ChemChemicalFormInstance : ChemDataBaseInstance
    {
        private const string CSV_FILE_NAME = "/che_chemicalform.csv";

        private List<ChemChemicalFormData> chemicalFormList = new List<ChemChemicalFormData>();

        /// <summary>
        /// 以inChi获取
        /// </summary>
        public ChemChemicalFormData Get(string inChi, PhysicalType phyType)
        {
            Load();

            // Linear scan: the first row whose inChi and physical type both match wins, so a later
            // row with the same pair is never returned.
            foreach (ChemChemicalFormData item in chemicalFormList)
            {
                if (item.Record.inChi == inChi && item.PhyType == phyType)
                {
                    return item;
                }
            }
            // No match is only logged at info level and yields null, so callers must handle null.
            Logger.LogInfo("[ChemChemicalFormInstance] unrecognized chemical form inchi: {0}, phyType: {1}", inChi, phyType);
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
            // If the file can't be read, isInitialized stays false and the next Get retries the
            // read.
            if (csv == null)
            {
                Logger.LogError("[ChemChemicalFormInstance] load csv configuration file error.");
                return;
            }
            // Start at 1 because row 0 is the header whose names map columns to record fields.
            for (int i = 1; i < csv.Count; i++)
            {
                ChemChemicalFormRecord record = CsvDeserializer.Deserialize<ChemChemicalFormRecord>(csv.Rows[0], csv.Rows[i]);
                ChemChemicalFormData data = new ChemChemicalFormData(record);
                chemicalFormList.Add(data);
            }
            isInitialized = true;
        }
    }
}
