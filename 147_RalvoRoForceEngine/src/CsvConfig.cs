using System.Collections.Generic;
using System.IO;

namespace RalvoRo.ForceEngine {

    internal abstract class CsvConfig<T> where T : ConfigData, new() {
        protected Dictionary<string, T> configData = new Dictionary<string, T>();
        protected string content;

        protected abstract void ConfigDataInit(Dictionary<string, string> d);

        public T GetDataById(string id) {
            if (!configData.ContainsKey(id)) {
                return null;
            }
            return configData[id];
        }

        /// <summary>
        /// Key of a material pair: the two ids joined by '_', so 1 and 12 give "1_12" and
        /// different pairs get different keys.
        /// </summary>
        protected static string PairKey(int first, int second) {
            return first + "_" + second;
        }

        /// <summary>
        /// A missing file leaves the table empty. Row 0 is skipped, row 1 holds column names, data
        /// begins at row 2.
        /// </summary>
        public void OnInit(string fileName) {
            if (!File.Exists(fileName)) {
                return;
            }

            //读取csv文档
            StreamReader s = new StreamReader(fileName);
            string ss = s.ReadToEnd();
            s.Close();

            //处理文档
            ss = ss.Replace("\r", "");
            // Carriage returns are stripped so CRLF files split like LF files; blank lines are
            // dropped.
            string[] rows = ss.Split(new string[] { "\n" }, System.StringSplitOptions.RemoveEmptyEntries);
            string[] attrName = rows[1].Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);



            var d = new Dictionary<string, string>();
            string[] info;
            for (int i = 2; i < rows.Length; ++i) {//从排除表头的第二行开始读取
                d.Clear();
                // Empty cells are kept, so each value stays under its own column name.
                info = rows[i].Split(new string[] { "," }, System.StringSplitOptions.None);
                for (int j = 0, length = System.Math.Min(info.Length, attrName.Length); j < length; ++j) {
                    // Cells beyond the last column name are ignored.
                    d.Add(attrName[j], info[j]);
                }

                ConfigDataInit(d);
            }
        }
    }

    public class ConfigData {

    }
}
