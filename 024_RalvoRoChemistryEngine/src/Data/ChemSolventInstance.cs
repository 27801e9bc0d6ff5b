/*
 * Loads the solvent table from che_solvent.csv under DatabaseConfig.DBRoot on the first Get and
 * keys it by solvent InChI; an unknown InChI returns null. ChemDissolveData resolves its
 * solubility entries through this table.
 */
using System.Text;
using System.Collections.Generic;
using RalvoRo.ChemistryEngine.Common;

namespace RalvoRo.ChemistryEngine.Data
{
    class ChemSolventInstance : ChemDataBaseInstance
    {
        const string CSV_FILE_NAME = "/che_solvent.csv";

        Dictionary<string, ChemSolventData> solventDict = new Dictionary<string, ChemSolventData>();

        public ChemSolventData Get(string inChi)
        {
            Load();

            if (solventDict.ContainsKey(inChi))
            {
                return solventDict[inChi];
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
                // isInitialized is left false, so a failed read is retried on the next Get.
                Logger.LogError("[ChemSolventInstance] load csv configuration file error.");

                return;
            }

            for (int i = 1; i < csv.Count; i++)
            {
                ChemSolventRecord solvent = CsvDeserializer.Deserialize<ChemSolventRecord>(csv.Rows[0], csv.Rows[i]);
                ChemSolventData solventData = new ChemSolventData(solvent);

                // Each InChI may appear only once in the file. Dictionary.Add throws on a repeated
                // key, which stops the load before isInitialized is set.
                solventDict.Add(solvent.inChI, solventData);
            }

            isInitialized = true;
        }
    }
}
