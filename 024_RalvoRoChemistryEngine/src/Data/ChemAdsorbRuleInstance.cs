/*
 * Lazily reads the adsorb rule table from a pipe-separated UTF-8 CSV under the database root and
 * exposes it as a list in file order, one entry per data row.
 */
namespace RalvoRo.ChemistryEngine.Data
{
    using System.Collections.Generic;
    using System.Text;

    using RalvoRo.ChemistryEngine.Common;
    using RalvoRo.ChemistryEngine.Container;
    using RalvoRo.ChemistryEngine.Artifact;

    class ChemAdsorbRuleInstance : ChemDataBaseInstance
    {
        private const string CSV_FILE_NAME = "/che_adsorb_rules.csv";

        private List<ChemAdsorbRuleData> adsorbRules = new List<ChemAdsorbRuleData>();

        /// <summary>
        /// Reading this property runs Load on first use, so callers never see the list before the
        /// file is read; it returns the cached list itself.
        /// </summary>
        public List<ChemAdsorbRuleData> AdsorbRules { 
            get
            {
                Load();
                return adsorbRules;
            }
        }

        public void Load()
        {
            if (isInitialized)
            {
                return;
            }

            CsvData csv = CsvReader.ReadDataFromCsv(DatabaseConfig.DBRoot + CSV_FILE_NAME, Encoding.UTF8, "|");
            // On a missing or unreadable file isInitialized stays false, so the next access tries
            // the read again.
            if (csv == null)
            {
                Logger.LogError("[ChemAdsorbRuleInstance] load csv configuration file error.");
                return;
            }

            // Row 0 is the header naming the columns; each later row is deserialized against it,
            // so a file with only a header yields an empty list.
            for (int i = 1; i < csv.Count; i++)
            {
                ChemAdsorbRuleRecord record = CsvDeserializer.Deserialize<ChemAdsorbRuleRecord>(csv.Rows[0], csv.Rows[i]);
                ChemAdsorbRuleData data = new ChemAdsorbRuleData(record);
                adsorbRules.Add(data);
            }
            isInitialized = true;
        }
    }
}
