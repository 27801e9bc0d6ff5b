/*
 * Reads liquid dilution rules from a pipe-separated CSV and keys them by integer rule id. The only
 * access is the dictionary property, which loads the file on first use and returns the cached
 * dictionary itself.
 */
namespace RalvoRo.ChemistryEngine.Data
{
    using System.Collections.Generic;
    using System.Text;

    using RalvoRo.ChemistryEngine.Common;
    using RalvoRo.ChemistryEngine.Artifact;
    using RalvoRo.ChemistryEngine.Container;

    class ChemLiquidDilutionRuleInstance : ChemDataBaseInstance
    {
        private const string CSV_FILE_NAME = "/che_liquid_dilution_rule.csv";

        private Dictionary<int, ChemLiquidDilutionRuleData> liquidilutionRuleDict = new Dictionary<int, ChemLiquidDilutionRuleData>();

        public Dictionary<int, ChemLiquidDilutionRuleData> LiquidilutionRuleDict
        {
            get
            {
                // Load runs first so the dictionary is filled before it is returned; later reads
                // skip the file.
                Load();
                return liquidilutionRuleDict;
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
                Logger.LogError("[ChemLiquidDilutionRuleInstance] load csv configuration file error.");
                return;
            }

            for (int i = 1; i < csv.Count; i++)
            {
                ChemLiquidDilutionRuleRecord record = CsvDeserializer.Deserialize<ChemLiquidDilutionRuleRecord>(csv.Rows[0], csv.Rows[i]);
                ChemLiquidDilutionRuleData data = new ChemLiquidDilutionRuleData(record);
                // ruleId goes through an int cast to form the key; a repeated key makes Add throw
                // and leaves the flag unset.
                liquidilutionRuleDict.Add((int)record.ruleId, data);
            }
            isInitialized = true;
        }
    }
}
