/*
 * Indexes element records by formula string from a pipe-separated CSV, read on the first Get or
 * Load and cached. Lookups are exact, case-sensitive string matches; an unknown formula is logged
 * and returns null.
 */
namespace RalvoRo.ChemistryEngine.Data
{
    using System.Collections.Generic;
    using System.Text;
    using RalvoRo.ChemistryEngine.Common;
    using RalvoRo.ChemistryEngine.Container;
    using RalvoRo.ChemistryEngine.Artifact;

    /// <summary>
    /// 元素相
    /// </summary>
    class ChemElementInstance : ChemDataBaseInstance
    {
        private const string CSV_FILE_NAME = "/che_elements.csv";

        private Dictionary<string, ChemElementData> elementDict = new Dictionary<string, ChemElementData>();

        /// <summary>
        /// 以化学式获取
        /// </summary>
        public ChemElementData Get(string formula)
        {
            Load();

            // The formula must match the CSV text exactly; a null formula makes ContainsKey throw.
            if (elementDict.ContainsKey(formula))
            {
                return elementDict[formula];
            }

            Logger.LogInfo("[ChemElementInstance] unrecognized chemical element: {0}.", formula);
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
                Logger.LogError("[ChemElementInstance] load csv configuration file error.");
                return;
            }

            for (int i = 1; i < csv.Count; i++)
            {
                // Builds the data object first and then keys it by its Record's formula; a
                // repeated formula makes Add throw before the flag is set.
                ChemElementData data = new ChemElementData(CsvDeserializer.Deserialize<ChemElementRecord>(csv.Rows[0], csv.Rows[i]));
                elementDict.Add(data.Record.formula, data);
            }
            isInitialized = true;
        }
    }
}
