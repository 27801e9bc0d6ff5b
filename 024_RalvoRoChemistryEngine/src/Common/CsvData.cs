using System.Collections.Generic;


namespace RalvoRo.ChemistryEngine.Common
{
    /// <summary>
    /// The rows of one csv file as CsvReader read them; row 0 is the title row.
    /// </summary>
    internal class CsvData
    {
        private List<CsvRow> rows = new List<CsvRow>();

        public List<CsvRow> Rows
        {
            get
            {
                return this.rows;
            }
        }

        public int Count
        {
            get
            {
                return rows.Count;
            }
        }

        public void AddRow(CsvRow row)
        {
            this.rows.Add(row);
        }
    }
}
