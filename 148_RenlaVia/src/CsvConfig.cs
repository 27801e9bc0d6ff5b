/*
 * Loads a CSV file into a string-keyed table of rows, and each subclass turns one row's
 * column-to-cell map into a typed entry.
 */
using System.Collections.Generic;
using System.IO;

namespace RenlaVia
{
    internal abstract class CsvConfig<T> where T : ConfigData, new()
    {
        protected string content;//内容

        protected Dictionary<string, T> configData = new Dictionary<string, T>();

        protected abstract void ConfigDataInit(Dictionary<string, string> d);

        public T GetDataById(string id)
        {
            if (!configData.ContainsKey(id))
            {
                return null;
            }
            return configData[id];
        }

        /// <summary>
        /// Key of a material pair: the two ids joined by '_', so 1 and 12 give "1_12" and
        /// different pairs get different keys.
        /// </summary>
        protected static string PairKey(int first, int second)
        {
            return first + "_" + second;
        }

        /// <summary>
        /// A missing file leaves the table empty. The first non-empty line is skipped, the second
        /// holds the column names and data starts at the third, so the file needs at least two
        /// non-empty lines. Data cells keep empty entries so they stay aligned with the headers,
        /// and only as many cells are paired as both lengths allow.
        /// </summary>
        public void OnInit(string fileName)
        {
            if (!File.Exists(fileName))
            {
                return;
            }
            StreamReader sr = new StreamReader(fileName);
            string value = sr.ReadToEnd();

            sr.Close();
            value = value.Replace("\r", "");

            string[] strArray = value.Split(new string[] { "\n" }, System.StringSplitOptions.RemoveEmptyEntries);

            string[] strKey = strArray[1].Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);//列名

            Dictionary<string, string> d = new Dictionary<string, string>();

            for (int i = 2, count = strArray.Length; i < count; i++)
            {
                // The same map is reused for every row, so ConfigDataInit has to take what it
                // needs before returning.
                d.Clear();
                string[] TmpData = strArray[i].Split(new string[] { "," }, System.StringSplitOptions.None);
                for (int k = 0, count1 = System.Math.Min(TmpData.Length, strKey.Length); k < count1; k++)
                {
                    d.Add(strKey[k], TmpData[k]);
                }
                ConfigDataInit(d);
            }
        }
    }
}
