/*
 * Holds one CSV line as an ordered list of cell strings; Columns hands out the list itself, so
 * callers can change it, and SetColumn throws for an index not yet added.
 */
using System.Collections.Generic;


namespace RalvoRo.ChemistryEngine.Common
{
    internal class CsvRow
    {
        private List<string> columns = new List<string>();

        public List<string> Columns
        {
            get
            {
                return this.columns;
            }
        }

        public int Length
        {
            get
            {
                return columns.Count;
            }
        }
        
        public void AddColumn(string column)
        {
            this.columns.Add(column);
        }

        public void SetColumn(int index, string value)
        {
            this.columns[index] = value;
        }
    }

}
