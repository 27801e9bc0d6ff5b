/*
 * Loads a delimited text file into a CsvData made of CsvRow objects. ReadLines reads every line
 * with the given encoding. ReadDataFromCsv splits each non-empty line on the separator, trims each
 * cell and adds the cells as a row. A missing or unreadable file is logged through Logger and
 * yields null, as does a file with no lines, and quotes get no special handling.
 */
using System;


namespace RalvoRo.ChemistryEngine.Common
{
    internal class CsvReader
    {
        public static CsvData ReadDataFromCsv(string csvPath, System.Text.Encoding encoding, string seperator)
        {
            string[] Lines = ReadLines(csvPath, encoding);

            if (Lines != null && Lines.Length > 0)
            {
                CsvData csvData = new CsvData();

                for (int line = 0; line < Lines.Length; ++line)
                {
                    // Only truly empty lines are skipped; a line of spaces still becomes a
                    // one-cell row holding an empty string.
                    if (string.IsNullOrEmpty(Lines[line]))
                    {
                        continue;
                    }

                    // Each character of the separator string is a delimiter on its own, so ",;"
                    // splits on either character.
                    string[] values = Lines[line].Split(seperator.ToCharArray());

                    if (values != null && values.Length > 0)
                    {
                        CsvRow csvRow = new CsvRow();

                        for (int col = 0; col < values.Length; ++col)
                        {
                            csvRow.AddColumn(values[col].Trim());
                        }

                        csvData.AddRow(csvRow);
                    }

                }

                return csvData;
            }

            return null;
        }

        private static string[] ReadLines(string csvPath, System.Text.Encoding encoding)
        {
            string[] Lines;

            if (System.IO.File.Exists(csvPath))
            {
                try
                {
                    Lines = System.IO.File.ReadAllLines(csvPath, encoding);
                }
                catch (Exception e)
                {
                    Logger.LogError("[CsvReader] read csv file: {0}, exception: {1}", csvPath, e.Message);
                    Lines = null;
                }
            }
            else
            {
                Logger.LogWarn("[CsvReader] csv file does not exist: {0}.", csvPath);
                return null;
            }

            return Lines;
        }

    }
}
