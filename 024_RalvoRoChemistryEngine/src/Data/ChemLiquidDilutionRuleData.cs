/*
 * Wraps a ChemLiquidDilutionRuleRecord and parses its JSON text fields on first read, caching each
 * result. The fields become solution data, dilution heat data, reaction formulas and dilution
 * phenomena. Solution and DilutionHeat stay null while their JSON text is empty, whereas
 * ReactFormula and Phenomenons always return an array, which is empty when there is nothing to
 * parse.
 */
using LitJson;
using RalvoRo.ChemistryEngine.Common;

namespace RalvoRo.ChemistryEngine.Data
{
    class ChemLiquidDilutionRuleData
    {
        SolutionData solution;
        DilutionHeatData dilutionHeat;
        ReactFormula[] reactFormula;
        DilutionPhenExpression[] phenomenons;

        public ChemLiquidDilutionRuleRecord Record { get; private set; }

        public ChemLiquidDilutionRuleData(ChemLiquidDilutionRuleRecord record)
        {
            Record = record;
        }

        public SolutionData Solution
        {
            get
            {
                // LitJson maps the JSON members onto SolutionData by name; with empty text nothing
                // is parsed and the next read checks again.
                if (solution == null && !string.IsNullOrEmpty(Record.solutionJson))
                {
                    solution = JsonMapper.ToObject<SolutionData>(Record.solutionJson);
                }

                return solution;
            }
        }

        public DilutionHeatData DilutionHeat
        {
            get
            {
                if (dilutionHeat == null && !string.IsNullOrEmpty(Record.dilutionHeatJson))
                {
                    dilutionHeat = JsonMapper.ToObject<DilutionHeatData>(Record.dilutionHeatJson);
                }

                return dilutionHeat;
            }
        }

        public ReactFormula[] ReactFormula
        {
            get
            {
                // A null parse result is replaced by an empty array, so after the first read this
                // field is never null and parsing runs only once.
                if (reactFormula == null)
                {
                    if (string.IsNullOrEmpty(Record.reactFormulaJson))
                    {
                        reactFormula = new ReactFormula[0];
                    }
                    else
                    {
                        reactFormula = JsonMapper.ToObject<ReactFormula[]>(Record.reactFormulaJson);
                        if (reactFormula == null)
                        {
                            reactFormula = new ReactFormula[0];
                        }
                    }
                }

                return reactFormula;
            }
        }

        /// <summary>
        /// Parsed once and cached, so phenomenon ids stay the same across calls.
        /// </summary>
        public DilutionPhenExpression[] Phenomenons
        {
            get
            {
                if (phenomenons != null)
                {
                    return phenomenons;
                }

                // Empty text gives an empty array without an id pass. Otherwise ChemDataHelper
                // stamps each parsed phenomenon with a fresh GUID, which requires
                // DilutionPhenExpression to be usable as a PhenomenonExpression.
                if (string.IsNullOrEmpty(Record.phenomenonsJson))
                {
                    phenomenons = new DilutionPhenExpression[0];
                }
                else {
                    phenomenons = JsonMapper.ToObject<DilutionPhenExpression[]>(Record.phenomenonsJson);
                    if (phenomenons == null)
                    {
                        phenomenons = new DilutionPhenExpression[0];
                    }
                    // Initialise phenomenon ids
                    ChemDataHelper.InitialisePhenID(phenomenons);
                }

                return phenomenons;
            }
        }
    }
}
