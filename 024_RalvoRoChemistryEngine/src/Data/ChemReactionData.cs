/*
 * Wraps one reaction record and exposes its raw integer codes as enums and its JSON fields as
 * typed objects. Reactants, products, phenomena, catalysts and the Kc curve are parsed on first
 * read and cached. Conditions are parsed again on every read. GetBalanceKc evaluates the cached Kc
 * curve at a temperature. MaxReactMole is kept only on this object, not in the record.
 */
using LitJson;

namespace RalvoRo.ChemistryEngine.Data
{
    class ChemReactionData
    {
        /// <summary>
        /// Built from balanceKcJson on the first read of BalanceKc and reused afterwards.
        /// </summary>
        Common.FitCurve balanceKc;

        public ChemReactionData(ChemReactionRecord record)
        {
            Record = record;
        }

        public ChemReactionRecord Record { get; private set; }

        public FormulaFlag FormulaFlag
        {
            // The integer is cast directly with no range check, so an unlisted value yields an
            // undefined enum value rather than an error; the same holds for PolynomialType below.
            get { return (FormulaFlag)Record.formulaFlag; }
        }

        public Common.PolynomialType PolynomialType
        {
            get { return (Common.PolynomialType)Record.balanceFt; }
        }

        /// <summary>
        /// Not stored in Record; it is zero on a new instance until a caller assigns it.
        /// </summary>
        public double MaxReactMole { get; set; }

        ReactionMatter[] reactants;
        public ReactionMatter[] Reactants
        {
            get
            {
                if (reactants == null)
                {
                    // Caching depends on ChemDataHelper returning non-null; a null result makes
                    // every read parse again.
                    reactants = ChemDataHelper.ParseReactionMatters(Record.reactantsJson);
                }
                return reactants;
            }
        }

        ReactionMatter[] products;
        public ReactionMatter[] Products
        {
            get
            {
                if (products == null)
                {
                    products = ChemDataHelper.ParseReactionMatters(Record.productsJson);
                }
                return products;
            }
        }

        ConditionExpression[] conditions;
        public ConditionExpression[] Conditions
        {
            get
            {
                new ConditionExpression();
                new Core.ReactionEnvironment();
                new MatterCondition();
                new IonCondition();
                // Each read reparses conditionsJson, so callers receive a new array and new
                // condition objects every time.
                if (string.IsNullOrEmpty(Record.conditionsJson))
                {
                    conditions = new ConditionExpression[0];
                    return conditions;
                }
                conditions = JsonMapper.ToObject<ConditionExpression[]>(Record.conditionsJson);
                if (conditions == null)
                {
                    conditions = new ConditionExpression[0];
                }
                // JSON fills only the public fields, so UpdateConditions is called to build the
                // ICondition lists that matching uses, for the environment part and for each
                // matter condition.
                foreach (var condition in conditions)
                {
                    if (condition.evn_conditions != null)
                        condition.evn_conditions.UpdateConditions();

                    if (condition.matter_conditions != null)
                    {
                        foreach (var mc in condition.matter_conditions)
                        {
                            mc.UpdateConditions();
                        }
                    }
                }
                return conditions;
            }
        }

        PhenomenonExpression[] phenomenons;
        public PhenomenonExpression[] Phenomenons
        {
            get
            {
                new PhenomenonExpression();
                new RelativeMatter();
                if (phenomenons == null)
                {
                    phenomenons = ChemDataHelper.ParsePhenomenonExpressions(Record.phenomenonsJson);
                }
                return phenomenons;
            }
        }

        Catalyst[] catalysts;
        public Catalyst[] Catalysts
        {
            get
            {
                if (catalysts == null)
                {
                    new Catalyst();
                    if (string.IsNullOrEmpty(Record.catalystsJson))
                    {
                        catalysts = new Catalyst[0];
                        return catalysts;
                    }
                    // Null from the parser becomes an empty array, so Catalysts is never null once
                    // read.
                    catalysts = JsonMapper.ToObject<Catalyst[]>(Record.catalystsJson);
                    if (catalysts == null)
                    {
                        catalysts = new Catalyst[0];
                    }
                }
                return catalysts;
            }
        }

        public Common.FitCurve BalanceKc
        {
            get
            {
                if (balanceKc == null)
                {
                    var ddKeyFrames = JsonMapper.ToObject<Common.DDKeyFrame[]>(Record.balanceKcJson);
                    balanceKc = new Common.FitCurve(ddKeyFrames);
                }
                return balanceKc;
            }
        }

        /// <summary>
        /// Builds the Kc curve on first use, then reads its value at the given temperature.
        /// </summary>
        public double GetBalanceKc(double temperature)
        {
            return BalanceKc.GetValueAt(temperature);
        }
    }
}
