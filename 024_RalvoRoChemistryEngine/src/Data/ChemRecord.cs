/*
 * Plain records, one per data table, that hold values as stored: codes as ints and shorts,
 * quantities as doubles, and nested structures as JSON text in fields ending in Json. The Data
 * wrappers keep a record in their Record property and parse these JSON fields lazily into typed
 * arrays, so the records do no validation or conversion of their own.
 */
namespace RalvoRo.ChemistryEngine.Data
{
    class ChemDissolveFormulaRecord
    {
        public string inChi;
        public string desc;
        public int ruleType;
        public string solventJson;
        public string productJson;
    }

    class ChemIonRecord
    {
        public string formula;
        public short valency;
        public string enName;
        public string cnName;
    }

    class ChemIndicatorRuleRecord
    {
        public string inChi;                //非水溶液状态下，指示剂的InChI编码，通常是MatterCondition：在水溶液中
        public string cnName;
        /// <summary>
        /// ChemIndicatorRuleData parses this into IndicatorPhenExpression objects; null or empty
        /// text means the indicator has no phenomena.
        /// </summary>
        public string phenomenonJson;
        public string color;
    }

    class ChemChemicalFormRecord
    {
        public string inChi;                //如果物质是分子状，则为物质的InChI编码；
                                            //如果物质是离子或单质，则为该物质的InChI编码和物理状态编码的组合；
                                            //如果物质时混合物，则编码为null
        public string cnName;
        public string enName;
        public int phyType;
        public double dimensions;
        public bool isColloid;
        public string solventInChI;             //如果物质是溶液或胶体，则该属性表示物质的溶剂InChI编码，null：非溶液或胶体
        public int refractivity;
        public double density;
        public double themoConductivity;
        public double electricConductivity;
        public double hardness;
        public double stretchability;
        public double ionizability;
        public double specHeatCapacity;
        public double bondEnergy;
    }

    /// <summary>
    /// Static properties of one substance. The integer fields are coded levels listed beside them,
    /// and elementsJson, ionsJson and ionizationKaJson carry nested data as JSON text.
    /// </summary>
    class ChemChemicalRecord
    {
        public string inChi;
        public string formula;
        public string enName;
        public string cnName;
        public double relMass;
        public short chemType;

        public string elementsJson;
        public bool isCrystal;
        public double meltPoint;
        public double boilPoint;
        public int freezeShape;             //0:无形状导向；1:自由结晶形状；2:依赖器壁结晶形状；3:环绕物体结晶形状
        public double heatOfMelting;
        public double heatOfBoiling;
        public double heatOfSublimating;
        public bool flammability;
        public double firePoint;
        public string flameColor;
        public int oxidizability;       //-1:弱；0:无；1:弱；2:中；3:强
        public int reducibility;        //-1:弱；0:无；1:弱；2:中；3:强
        public int poisonousness;       //1:微毒；2:轻毒；3:毒；4:剧毒
        public int causticity;          //0:无腐蚀性；1:微腐蚀性；2:轻腐蚀性；3:腐蚀性；4:强腐蚀性；5:极强腐蚀
        public int themoStability;      //-1:纯热解；0:热稳定；1:热解
        public int dewaterability;      //-1:吸水性；0:无；1:脱水性
        public int bleachability;       //-1:不消除；0：无；1:消除
        public int burnAssist;          //-1:弱助燃；1:助燃；2:强助燃
        public string smell;

        public bool isIonCompound;
        public string ionsJson;         //如果此物质是离子化合物，则此属性是其化学式分拆

        public bool isWeakElectrolyte;
        public string ionizationKaJson;       //如果是弱电解质，则此属性表示电离常数（可以是0个或多个）
    }

    /// <summary>
    /// Read through ChemReactionData. reactantsJson and productsJson become ReactionMatter arrays,
    /// conditionsJson becomes ConditionExpression objects, phenomenonsJson becomes phenomenon
    /// expressions and catalystsJson becomes Catalyst objects; empty catalyst or condition text
    /// gives an empty array.
    /// </summary>
    class ChemReactionRecord
    {
        public string equation;             //主反应式
        public string ionEquation;          //主反应式的离子反应式
        public string reactantsJson;
        public string productsJson;
        public string conditionsJson;
        public string phenomenonsJson;

        public string catalystsJson;        //催化剂信息
        public double speed;
        public int reactType;               //化学反应类型（DDAdditionReactionType | DDDecompositionReactionType | DDSubstitutionReactionType | DDDoubleDecompositionReactionType | DDCombustionReactionType | DDOxidationReactionType）

        public double enthalpy;             //残余焓，单位：J
        public int balanceGroup;
        /// <summary>
        /// Cast unchecked to the FormulaFlag enum by ChemReactionData.
        /// </summary>
        public int formulaFlag;
        /// <summary>
        /// A JSON array of DDKeyFrame values; ChemReactionData builds a FitCurve from it and reads
        /// Kc off that curve at a given temperature.
        /// </summary>
        public string balanceKcJson;
        /// <summary>
        /// Cast unchecked to Common.PolynomialType by ChemReactionData.
        /// </summary>
        public int balanceFt;               //焓值调整多项式类型
    }

    /// <summary>
    /// Has the same fields as ChemReactionRecord and is read through ChemIonReactionData, which
    /// parses the JSON fields the same way but does not convert formulaFlag or balanceFt.
    /// </summary>
    class ChemIonReactionRecord
    {
        public string equation;             //主反应式
        public string ionEquation;          //主反应式的离子反应式
        public string reactantsJson;
        public string productsJson;
        public string conditionsJson;
        public string phenomenonsJson;

        public string catalystsJson;        //催化剂信息
        public double speed;
        public int reactType;               //化学反应类型（DDAdditionReactionType | DDDecompositionReactionType | DDSubstitutionReactionType | DDDoubleDecompositionReactionType | DDCombustionReactionType | DDOxidationReactionType）

        public double enthalpy;             //残余焓，单位：J
        public int balanceGroup;
        public int formulaFlag;
        public string balanceKcJson;
        public int balanceFt;
    }

    /// <summary>
    /// Wrapped unchanged by ChemSolventData.
    /// </summary>
    class ChemSolventRecord
    {
        public string inChI;
        public string cnName;
        public string enName;
    }

    class ChemDissolveRecord
    {
        public string inChI;                //被溶解物质
        public string cnName;               //被溶解物质
        public string solubilityJson;
        public string dissolveHeatJson;
        public string dissolvePhenJson;
        public string precipitinePhenJson;  //析出现象
    }

    class ChemTempPhenomenonRecord
    {
        public string inChi;
        public string cnName;
        public string phenDesc;
        public string phenDataJson;
    }

    class ChemDrugRecord
    {
        public int drugId;
        public string cnName;
        public string enName;
        public int artType;                 //器皿类型（无 | 碗 | 烧杯 | 试管 | 锥形瓶 | 量筒 | 集气瓶 | 燃烧匙 | 药匙 | 酒精灯 | 铁架台 | 吸管 | 匙形吸管 | 导管 | 镊子 | 试剂瓶 | 滴瓶 | 烧瓶）
        public int artShape;                //器皿外形（无 | 圆柱形 | 椭圆柱形 | 锥形 | 两端相同球体 | 锥形顶端球体 | 缩口外形）
        public string substancesJson;
    }

    /// <summary>
    /// Each Json field lists the phenomena for one kind of phase change. ChemPhasePhenomenonData
    /// parses each into a PhasePhenExpression array with fresh ids, and empty text means no
    /// phenomena for that change.
    /// </summary>
    class ChemPhasePhenomenonRecord
    {
        public string inChi;
        public string cnName;
        public string meltPhenJson;
        public string concretePhenJson;
        public string vaporizePhenJson;
        public string liquefyPhenJson;
        public string sublimatePhenJson;
        public string desublimatePhenJson;
        public string additionalPhenJson;
    }

    class ChemLiquidDilutionRuleRecord
    {
        public short ruleId;
        public string ruleDesc;
        public string solutionJson;
        public string dilutionHeatJson;
        public string reactFormulaJson;
        public string phenomenonsJson;
    }

    class ChemLiquidMixRuleRecord
    {
        public short ruleId;
        public string ruleDesc;
        public string liquidPairJson;
        public bool isMiscible;
        public string conditionsJson;
        public string beforeShakePhenJson;      //摇匀前的现象
        public string afterShakePhenJson;       //摇匀后的现象
        public double calmTime;                 //经过calmTime后静置现象会发生变化，单位（分钟）
        public string afterCalmPhenJson;        //现象静置后的现象
    }

    class ChemVersionRecord
    {
        public string version;
        public string releaseDate;
        public string releaseNote;
    }
}
