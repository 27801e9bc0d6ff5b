/*
 * Loads the reaction table from che_reaction.csv under DatabaseConfig.DBRoot on first use. It
 * serves the table both as a list in file order and as a dictionary keyed by equation text. Get
 * and Reactions both call Load first, so callers need no separate setup step.
 */
using System.Text;
using System.Collections.Generic;
using RalvoRo.ChemistryEngine.Common;

namespace RalvoRo.ChemistryEngine.Data
{
    class ChemReactionInstance : ChemDataBaseInstance
    {
        const string CSV_FILE_NAME = "/che_reaction.csv";

        public List<ChemReactionData> Reactions
        {
            get
            {
                Load();

                return reactions;
            }
        }

        Dictionary<string, ChemReactionData> reactionDict = new Dictionary<string, ChemReactionData>();
        List<ChemReactionData> reactions = new List<ChemReactionData>();

        public ChemReactionData Get(string equation)
        {
            Load();

            if (reactionDict.ContainsKey(equation))
            {
                return reactionDict[equation];
            }

            Logger.LogInfo("[ChemReactionInstance] unrecognized equation: {0}.", equation);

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
                // isInitialized stays false on this path, so the next Get or Reactions call tries
                // to read the file again.
                Logger.LogError("[ChemReactionInstance] load csv configuration file error.");

                return;
            }

            // Row 0 is passed as the header for every data row, so data rows start at index 1.
            for (int i = 1; i < csv.Count; i++)
            {
                ChemReactionRecord reaction = CsvDeserializer.Deserialize<ChemReactionRecord>(csv.Rows[0], csv.Rows[i]);
                ChemReactionData reactionData = new ChemReactionData(reaction);

                reactions.Add(reactionData);
                // A repeated equation is still added to the list, but only the first row with that
                // equation is reachable through Get; later rows only log a warning.
                if (reactionDict.ContainsKey(reaction.equation))
                {
                    Logger.LogWarn("[ChemReactionInstance] multiply equation: {0}.", reaction.equation);
                }
                else
                {
                    reactionDict.Add(reaction.equation, reactionData);
                }
            }

            isInitialized = true;
        }
    }
}
