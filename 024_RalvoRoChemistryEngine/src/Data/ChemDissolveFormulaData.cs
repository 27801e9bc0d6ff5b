/*
 * Wraps a ChemDissolveFormulaRecord and exposes its rule type as a DissolveRuleType. It builds the
 * solvent and product FormulaChemical objects from JSON text on first read. For each side, the
 * chemical is resolved through the chemical table and the integer type codes are cast to enums,
 * and the result is cached.
 */
using LitJson;

namespace RalvoRo.ChemistryEngine.Data
{
    class ChemDissolveFormulaData
    {
        FormulaChemical solvent;
        FormulaChemical product;

        public ChemDissolveFormulaRecord Record { get; private set; }

        public ChemDissolveFormulaData(ChemDissolveFormulaRecord record)
        {
            Record = record;
        }

        public DissolveRuleType RuleType { get { return (DissolveRuleType)Record.ruleType; } }

        public FormulaChemical Solvent
        {
            get
            {
                // Stays null, and is checked again on every read, while the JSON text is empty or
                // parses to null.
                if (solvent == null && !string.IsNullOrEmpty(Record.solventJson))
                {
                    var json = JsonMapper.ToObject<FormulaChemicalJson>(Record.solventJson);
                    if (json != null)
                    {
                        // The JSON's integer type and shType are cast straight to PhysicalType and
                        // ShapeType, so their numbering must follow those enums.
                        solvent = new FormulaChemical
                        {
                            chemical = ChemDataInstance.Instance.ChemicalInstance.Get(json.chemical),
                                phType = (PhysicalType)json.type,
                                shType = (ShapeType)json.shType,
                                coefficient = json.coefficient
                        };
                    }
                }

                return solvent;
            }
        }

        public FormulaChemical Product
        {
            get
            {
                if (product == null && !string.IsNullOrEmpty(Record.productJson))
                {
                    var json = JsonMapper.ToObject<FormulaChemicalJson>(Record.productJson);
                    if (json != null)
                    {
                        product = new FormulaChemical
                        {
                            chemical = ChemDataInstance.Instance.ChemicalInstance.Get(json.chemical),
                                phType = (PhysicalType)json.type,
                                shType = (ShapeType)json.shType,
                                coefficient = json.coefficient,
                        };
                    }
                }

                return product;
            }
        }

        /// <summary>
        /// LitJson fills these fields by matching JSON member names; coefficient is declared as an
        /// int here, unlike the double coefficient in ChemDataHelper's reaction-matter JSON.
        /// </summary>
        class FormulaChemicalJson
        {
            public string chemical;
            public int type;
            public int shType;
            public int coefficient;
            public MatterPosition position;
            public AdhereMatter adhere;
        }
    }
}
