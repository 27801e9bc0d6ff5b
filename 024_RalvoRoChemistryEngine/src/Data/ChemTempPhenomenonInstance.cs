/*
 * Loads che_temp_phenomenon.csv under DatabaseConfig.DBRoot on the first Get and indexes each row
 * by its inChi column; an unknown key returns null. Each row becomes a ChemTempPhenomenonData
 * whose phenomena are parsed only when read.
 */
using System.Text;
using System.Collections.Generic;
using RalvoRo.ChemistryEngine.Common;

namespace RalvoRo.ChemistryEngine.Data
{
    class ChemTempPhenomenonInstance : ChemDataBaseInstance
    {
        const string CSV_FILE_NAME = "/che_temp_phenomenon.csv";

        Dictionary<string, ChemTempPhenomenonData> tempPhenDict = new Dictionary<string, ChemTempPhenomenonData>();

        public ChemTempPhenomenonData Get(string inChi)
        {
            Load();

            if (tempPhenDict.ContainsKey(inChi))
            {
                return tempPhenDict[inChi];
            }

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
                // isInitialized is not set here, so the next Get retries the read.
                Logger.LogError("[ChemTempPhenomenonInstance] load csv configuration file error.");

                return;
            }

            for (int i = 1; i < csv.Count; i++)
            {
                ChemTempPhenomenonRecord record = CsvDeserializer.Deserialize<ChemTempPhenomenonRecord>(csv.Rows[0], csv.Rows[i]);
                ChemTempPhenomenonData tempPhenData = new ChemTempPhenomenonData(record);

                // Keys must be unique. Dictionary.Add throws on a repeated inChi, and the load
                // ends before isInitialized is set.
                tempPhenDict.Add(record.inChi, tempPhenData);
            }

            isInitialized = true;
        }
    }
}
