/*
 * Loads che_version.csv under DatabaseConfig.DBRoot on first use into a list kept in file order.
 * LastVersion returns whichever row was read last, and Get scans for an exact version string
 * match.
 */
using System.Text;
using System.Collections.Generic;
using RalvoRo.ChemistryEngine.Common;

namespace RalvoRo.ChemistryEngine.Data
{
    class ChemVersionInstance : ChemDataBaseInstance
    {
        const string CSV_FILE_NAME = "/che_version.csv";

        public ChemVersionData LastVersion
        {
            get
            {
                Load();

                // Needs at least one loaded row. The list is never sorted, so "last" means last in
                // the file.
                return versionList[versionList.Count - 1];
            }
        }

        List<ChemVersionData> versionList = new List<ChemVersionData>();

        public ChemVersionData Get(string version)
        {
            Load();

            // Linear scan that returns the first row with an equal version string, so a repeated
            // version resolves to its earliest row.
            foreach (var var in versionList)
            {
                if (var.Record.version == version)
                {
                    return var;
                }
            }
                    
			Logger.LogInfo("[ChemVersionInstance] unrecognized version: {0}.", version);

			return null;
        }

        public void Load()
        {
            if (isInitialized)
            {
                return;
            }

			CsvData csv = CsvReader.ReadDataFromCsv(DatabaseConfig.DBRoot + CSV_FILE_NAME, Encoding.UTF8, "|");
            if (csv == null)
            {
                // isInitialized stays false, so later calls try the file again.
                Logger.LogError("[ChemVersionInstance] load csv configuration file error.");

                return;
            }

            for (int i = 1; i < csv.Count; i++)
            {
                ChemVersionRecord version = CsvDeserializer.Deserialize<ChemVersionRecord>(csv.Rows[0], csv.Rows[i]);
                ChemVersionData versionData = new ChemVersionData(version);
                versionList.Add(versionData);
            }

            isInitialized = true;
        }
    }
}
