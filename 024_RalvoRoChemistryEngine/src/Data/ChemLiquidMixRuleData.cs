/*
 * Wraps a ChemLiquidMixRuleRecord and parses its JSON text on first read into a liquid pair,
 * mixing conditions and the BeforeShake, AfterShake and AfterCalm phenomenon sets. Every parsed
 * value is cached in a private field. LiquidPair stays null while its JSON text is empty; the
 * other properties always return an array.
 */
using LitJson;
using System.Collections.Generic;

namespace RalvoRo.ChemistryEngine.Data
{
    class ChemLiquidMixRuleData
    {
        List<string> liquidPair;
        ConditionExpression[] conditions;
        PhenomenonExpression[] beforeShakePhen;
        PhenomenonExpression[] afterShakePhen;
        PhenomenonExpression[] afterCalmPhen;

        public ChemLiquidMixRuleRecord Record { get; private set; }

        public ChemLiquidMixRuleData(ChemLiquidMixRuleRecord record)
        {
            Record = record;
        }

        public List<string> LiquidPair
        {
            get
            {
                if (liquidPair == null
                    && !string.IsNullOrEmpty(Record.liquidPairJson))
                {
                    // LitJson reads the JSON as a list of strings, kept in file order.
                    liquidPair = JsonMapper.ToObject<List<string>>(Record.liquidPairJson);
                }

                return liquidPair;
            }
        }

        public ConditionExpression[] Conditions
        {
            get
            {
                if (conditions == null)
                {
                    if (string.IsNullOrEmpty(Record.conditionsJson))
                    {
                        conditions = new ConditionExpression[0];
                    }
                    else
                    {
                        // A null parse result falls back to an empty array, so parsing runs at
                        // most once and callers can loop without null checks.
                        conditions = JsonMapper.ToObject<ConditionExpression[]>(Record.conditionsJson);
                        if (conditions == null)
                        {
                            conditions = new ConditionExpression[0];
                        }
                    }
                }

                return conditions;
            }
        }

        public PhenomenonExpression[] BeforeShakePhen
        {
            get
            {
                // Each set goes through ChemDataHelper, which stamps new ids, so caching the first
                // result keeps those ids stable. The three sets are parsed independently, so
                // reading one does not parse the others.
                if (beforeShakePhen == null)
                {
                    beforeShakePhen = ChemDataHelper.ParsePhenomenonExpressions(Record.beforeShakePhenJson);
                }

                return beforeShakePhen;
            }
        }

        public PhenomenonExpression[] AfterShakePhen
        {
            get
            {
                if (afterShakePhen == null)
                {
                    afterShakePhen = ChemDataHelper.ParsePhenomenonExpressions(Record.afterShakePhenJson);
                }

                return afterShakePhen;
            }
        }

        public PhenomenonExpression[] AfterCalmPhen
        {
            get
            {
                if (afterCalmPhen == null)
                {
                    afterCalmPhen = ChemDataHelper.ParsePhenomenonExpressions(Record.afterCalmPhenJson);
                }

                return afterCalmPhen;
            }
        }
    }
}
