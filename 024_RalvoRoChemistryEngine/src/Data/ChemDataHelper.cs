/*
 * Shared parsing helpers for the data wrappers. They turn JSON text into phenomenon and
 * reaction-matter arrays, stamp phenomena with fresh ids, and combine ion valencies. Both parsers
 * return an empty array, not null, for empty text or a null parse result, so callers can iterate
 * without checks.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using RalvoRo.ChemistryEngine.Common;
using LitJson;
using RalvoRo.ChemistryEngine.Events;

namespace RalvoRo.ChemistryEngine.Data
{
    static class ChemDataHelper
    {
        /// <summary>
        /// Every call produces new objects with new ids, so callers cache the result to keep the
        /// ids stable across reads.
        /// </summary>
        public static PhenomenonExpression[] ParsePhenomenonExpressions(string phenJson)
        {
            if (string.IsNullOrEmpty(phenJson))
            {
                return new PhenomenonExpression[0];
            }

            PhenomenonExpression[] phenomenons = JsonMapper.ToObject<PhenomenonExpression[]>(phenJson);
            if (phenomenons == null)
            {
                phenomenons = new PhenomenonExpression[0];
            }

            // Initialise phenomenon ids
            InitialisePhenID(phenomenons);

            return phenomenons;
        }

        /// <summary>
        /// Accepts any sequence of PhenomenonExpression, so arrays of derived expression types can
        /// be passed in too. Any id read from the JSON is overwritten with a new GUID string.
        /// </summary>
        public static void InitialisePhenID(IEnumerable<PhenomenonExpression> phens)
        {
            if (phens == null)
            {
                return;
            }

            foreach (var var in phens)
            {
                var.id = Guid.NewGuid().ToString();
            }
        }

        /// <summary>
        /// Valencies are made absolute before IntegerMath.FindLCM sees them, so ions with valency
        /// +2 and -3 are passed in as 2 and 3.
        /// </summary>
        public static int CalcValencyLCM(ChemIonData[] ions)
        {
            List<int> valencyList = new List<int>();
            foreach (var ion in ions)
            {
                valencyList.Add(Math.Abs(ion.Record.valency));
            }

            return IntegerMath.FindLCM(valencyList.ToArray());
        }

        public static ReactionMatter[] ParseReactionMatters(string matterJson)
        {
            ReactionMatterJson temp = new ReactionMatterJson();

            ReactionMatter[] reactionMatterArr = null;

            if (string.IsNullOrEmpty(matterJson))
            {
                reactionMatterArr = new ReactionMatter[0];
            }
            else
            {
                ReactionMatterJson[] matterJsonArr = JsonMapper.ToObject<ReactionMatterJson[]>(matterJson);
                if (matterJsonArr == null || matterJsonArr.Length < 1)
                {
                    reactionMatterArr = new ReactionMatter[0];
                }
                else
                {
                    int i = 0;
                    reactionMatterArr = new ReactionMatter[matterJsonArr.Length];
                    // Entries keep their JSON order. The chemical name is resolved through the
                    // chemical table, and the integer type and shType fields are cast straight to
                    // PhysicalType and ShapeType.
                    foreach (var matterEntry in matterJsonArr)
                    {
                        ReactionMatter reactionMatter = new ReactionMatter
                        {
                            chemical = ChemDataInstance.Instance.ChemicalInstance.Get(matterEntry.chemical),
                            phType = (PhysicalType)matterEntry.type,
                            shType = (ShapeType)matterEntry.shType,
                            coefficient = matterEntry.coefficient,
                            position = matterEntry.position,
                            adhere = matterEntry.adhere
                        };

                        reactionMatterArr[i++] = reactionMatter;
                    }
                }
            }

            return reactionMatterArr;
        }

        class ReactionMatterJson
        {
            public string chemical;
            public int type;
            public int shType;
            public double coefficient;
            public MatterPosition position;
            public AdhereMatter adhere;
        }
    }
}
