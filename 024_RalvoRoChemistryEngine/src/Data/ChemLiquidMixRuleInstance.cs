/*
 * Reads liquid mix rules from a pipe-separated CSV into a list in file order, loaded on first
 * access through LiquidMixRules and cached afterward.
 */
namespace RalvoRo.ChemistryEngine.Data
{
    using System.Collections.Generic;
    using System.Text;

    using RalvoRo.ChemistryEngine.Common;
    using RalvoRo.ChemistryEngine.Artifact;
    using RalvoRo.ChemistryEngine.Container;

    class ChemLiquidMixRuleInstance : ChemDataBaseInstance
    {
        private const string CSV_FILE_NAME = "/che_liquid_mix_rule.csv";

        private List<ChemLiquidMixRuleData> liquidMixRules = new List<ChemLiquidMixRuleData>();

        /// <summary>
        /// Runs Load, then returns the cached list; an unreadable file yields an empty list and a
        /// retry on the next read.
        /// </summary>
        public List<ChemLiquidMixRuleData> LiquidMixRules
        {
            get
            {
                Load();
                return liquidMixRules;
            }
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
                Logger.LogError("[ChemLiquidMixRuleInstance] load csv configuration file error.");
                return;
            }

            // Skips row 0, the header whose column names the deserializer uses to fill each
            // record; every later row, duplicates included, becomes one entry.
            for (int i = 1; i < csv.Count; i++)
            {
                ChemLiquidMixRuleRecord record = CsvDeserializer.Deserialize<ChemLiquidMixRuleRecord>(csv.Rows[0], csv.Rows[i]);
                ChemLiquidMixRuleData data = new ChemLiquidMixRuleData(record);
                liquidMixRules.Add(data);
            }
            isInitialized = true;
        }
    }
}
