/*
 * Loads ion reaction rows from a pipe-separated CSV into a list of every row and a dictionary
 * keyed by equation text. The list keeps duplicates for callers that iterate all reactions, while
 * Get looks up by equation and returns the first row with that text.
 */
namespace RalvoRo.ChemistryEngine.Data
{
    using System.Collections.Generic;
    using System.Text;
    using RalvoRo.ChemistryEngine.Common;
    using RalvoRo.ChemistryEngine.Container;
    using RalvoRo.ChemistryEngine.Artifact;

    /// <summary>
    /// 离子反应
    /// 1.物质数据存储器
    /// </summary>
    class ChemIonReactionInstance : ChemDataBaseInstance
    {
        private const string CSV_FILE_NAME = "/che_ion_reaction.csv";

        private Dictionary<string, ChemIonReactionData> ionReactionDict = new Dictionary<string, ChemIonReactionData>();
        private List<ChemIonReactionData> ionReactions = new List<ChemIonReactionData>();

        /// <summary>
        /// Reading this runs Load, then returns the full list, including rows whose equation
        /// repeats.
        /// </summary>
        public List<ChemIonReactionData> IonReactions
        {
            get
            {
                Load();
                return ionReactions;
            }
        }

        /// <summary>
        /// 以方程式获取
        /// </summary>
        public ChemIonReactionData Get(string equation)
        {
            Load();

            if (ionReactionDict.ContainsKey(equation))
            {
                return ionReactionDict[equation];
            }

            // An unknown equation is logged and gives null.
            Logger.LogInfo("[ChemIonReactionInstance] unrecognized equation: {0}.", equation);
            return null;
        }

        /// <summary>
        /// 加载*.csv
        /// </summary>
        public void Load()
        {
            if (isInitialized)
            {
                return;
            }

            CsvData csv = CsvReader.ReadDataFromCsv(DatabaseConfig.DBRoot + CSV_FILE_NAME, Encoding.UTF8, "|");
            if (csv == null)
            {
                Logger.LogError("[ChemIonReactionInstance] load csv configuration file error.");
                return;
            }

            for (int i = 1; i < csv.Count; i++)
            {
                ChemIonReactionRecord record = CsvDeserializer.Deserialize<ChemIonReactionRecord>(csv.Rows[0], csv.Rows[i]);
                ChemIonReactionData data = new ChemIonReactionData(record);
                // The row joins the list before the duplicate check, so the list length equals the
                // number of data rows.
                ionReactions.Add(data);
                // Example: two rows with the same equation both land in the list, but only the
                // first is keyed; the second logs a warning instead of making Add throw.
                if (ionReactionDict.ContainsKey(record.equation))
                {
                    Logger.LogWarn("[ChemIonReactionInstance] multiply equation: {0}.", record.equation);
                }
                else
                {
                    ionReactionDict.Add(record.equation, data);
                }
            }
            isInitialized = true;
        }
    }
}
