/*
 * Answers solubility questions per solute from a dissolve table read lazily from a pipe-separated
 * CSV. Every query first finds the solute's row by inChI through Get, then hands the solvent, and
 * temperature where given, to that row's own method. An unknown solute gives 0 for the numeric
 * results and null for the phenomenon results.
 */
namespace RalvoRo.ChemistryEngine.Data
{
    using System.Collections.Generic;
    using System.Text;
    using RalvoRo.ChemistryEngine.Common;
    using RalvoRo.ChemistryEngine.Container;
    using RalvoRo.ChemistryEngine.Artifact;

    /// <summary>
    /// 溶解表
    /// </summary>
    class ChemDissolveInstance : ChemDataBaseInstance
    {
        private const string CSV_FILE_NAME = "/che_dissolve.csv";

        private List<ChemDissolveData> dissolveList = new List<ChemDissolveData>();

        /// <summary>
        /// Scans the list in file order and returns the first row for the solute; rows are not
        /// indexed, so each query is linear in the table size.
        /// </summary>
        public ChemDissolveData Get(string soluteInChI)
        {
            Load();

            foreach (ChemDissolveData data in dissolveList)
            {
                if (data.Record.inChI == soluteInChI)
                {
                    return data;
                }
            }
            return null;
        }

        /// <summary>
        /// True whenever the solute has any row, whatever the solvent or temperature.
        /// </summary>
        public bool CheckSoluble(string soluteInChI)
        {
            return Get(soluteInChI) != null ? true : false;
        }

        public double GetSolubility(string soluteInChI, string solventInChI, double temperature)
        {
            ChemDissolveData data = Get(soluteInChI);
            // Example: an unknown solute returns 0d without reaching the row's lookup; for a known
            // one the temperature is passed through unchanged.
            return data != null ? data.GetSolubility(solventInChI, temperature) : 0d;
        }

        public double GetDissolveSpeed(string soluteInChI, string solventInChI)
        {
            ChemDissolveData data = Get(soluteInChI);
            return data != null ? data.GetDissolveSpeed(solventInChI) : 0d;
        }

        public double GetDissolveHeat(string soluteInChI, string solventInChI, double temperature)
        {
            ChemDissolveData data = Get(soluteInChI);
            return data != null ? data.GetDissolveHeat(solventInChI, temperature) : 0d;
        }

        public DissolvePhenExpression GetDissolvePhen(string soluteInChI, string solventInChI)
        {
            ChemDissolveData data = Get(soluteInChI);
            // Null for an unknown solute; otherwise the row decides per solvent.
            return data != null ? data.GetDissolvePhen(solventInChI) : null;
        }

        public DissolvePhenExpression GetPrecipitinePhen(string soluteInChI, string solventInChI)
        {
            ChemDissolveData data = Get(soluteInChI);
            return data != null ? data.GetPrecipitinePhen(solventInChI) : null;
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
                Logger.LogError("[ChemDissolveInstance] load csv configuration file error.");
                return;
            }

            // Row 0 is the header; each data row becomes one list entry, duplicates included,
            // though Get only ever returns the first.
            for (int i = 1; i < csv.Count; i++)
            {
                ChemDissolveRecord record = CsvDeserializer.Deserialize<ChemDissolveRecord>(csv.Rows[0], csv.Rows[i]);
                ChemDissolveData data = new ChemDissolveData(record);
                dissolveList.Add(data);
            }
            isInitialized = true;
        }
    }
}
