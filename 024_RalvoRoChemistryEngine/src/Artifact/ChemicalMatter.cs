/*
 * Represents an amount of one chemical in one physical form, with layer, cover and an indicator
 * color, plus two subclasses that tag a matter with a solvent InChI. The static Create methods
 * choose the class: a chemical listed in the solvent table becomes a SolventMatter,
 * CreateSolutionMatter makes other chemicals SoluteMatters, and the rest stay plain
 * ChemicalMatter. Construction runs through OnInit, which caches the chemical and form data.
 * GetMass and GetVolume instead look that data up again by inchi and phyType, and GetRecord saves
 * the fields that ArtifactFactory.RecoverArtifact reads back.
 */
using RalvoRo.ChemistryEngine.Data;
using RalvoRo.ChemistryEngine.Interface;

namespace RalvoRo.ChemistryEngine.Artifact
{
    class ChemicalMatter
    {
        public string inchi;
        public string formula;
        public PhysicalType phyType;
        /// <summary>
        /// Amount in moles; GetMass multiplies it by relMass.
        /// </summary>
        public double mol;
        public int layer; // 层
        public double cover; // 覆盖程度 
        // 缓存数据
        public ChemChemicalData chemical;
        /// <summary>
        /// chemical and chemicalForm are filled by OnInit, but GetChemical and GetForm ignore them
        /// and query the tables again.
        /// </summary>
        public ChemChemicalFormData chemicalForm;
        /// <summary>
        /// Stays empty unless an indicator rule exists for inchi.
        /// </summary>
        public string color = string.Empty;

        #region static methods

        /// <summary>
        /// A call with only chem, form and mol binds to this overload rather than the one with
        /// optional layer and cover, since C# prefers a candidate that needs no default arguments.
        /// Returns null when chem or form is null, and a SolventMatter tagged with the solvent
        /// record's InChI when chem is in the solvent table.
        /// </summary>
        public static ChemicalMatter Create(
            RalvoRo.ChemistryEngine.Data.ChemChemicalData chem,
            RalvoRo.ChemistryEngine.Data.ChemChemicalFormData form,
            double mol)
        {
            if (chem == null || form == null)
                return null;
            var solventData = ChemDataInstance.Instance.SolventInstane.Get(chem.Record.inChi);
            if (solventData != null)
            {
                return new SolventMatter(solventData.Record.inChI, chem, form, mol);
            }
            return new ChemicalMatter(chem, form, mol);
        }
        /// <summary>
        /// If either lookup yields null, the result is null.
        /// </summary>
        public static ChemicalMatter Create(string inchi,
                                          PhysicalType phyType,
                                          double mol)
        {
            var chem = ChemDataInstance.Instance.ChemicalInstance.Get(inchi);
            var form = ChemDataInstance.Instance.ChemicalFormInstance.Get(inchi, phyType);
            return Create(chem, form, mol);
        }

        /// <summary>
        /// SoluteMatter and SolventMatter override this so a clone keeps its runtime type and
        /// solventInChI.
        /// </summary>
        public virtual ChemicalMatter Clone()
        {
            return new ChemicalMatter(this);
        }
        /// <summary>
        /// Overwrites every base field with the other matter's values and shares its chemical and
        /// form references; this object's runtime type and any solventInChI stay as they were.
        /// </summary>
        public void Copy(ChemicalMatter copy)
        {
            this.inchi = copy.inchi;
            this.formula = copy.formula;
            this.phyType = copy.phyType;
            this.mol = copy.mol;
            this.chemical = copy.chemical;
            this.chemicalForm = copy.chemicalForm;
            this.color = copy.color;
            this.layer = copy.layer;
            this.cover = copy.cover;
        }
        #endregion
        #region 不允许外部构造的函数
        /// <summary>
        /// Shallow copy used by Clone and by the subclass copy constructors; chemical and form data
        /// are shared, not duplicated.
        /// </summary>
        protected ChemicalMatter(ChemicalMatter copy)
        {
            this.inchi = copy.inchi;
            this.formula = copy.formula;
            this.phyType = copy.phyType;
            this.mol = copy.mol;
            this.color = copy.color;
            this.layer = copy.layer;
            this.cover = copy.cover;
            this.chemical = copy.chemical;
            this.chemicalForm = copy.chemicalForm;
        }
        /// <summary>
        /// Layer and cover default to 0.
        /// </summary>
        public ChemicalMatter(ChemChemicalData chem,
                              ChemChemicalFormData form,
                              double mole, int layer = 0, double cover = 0)
        {
            OnInit(chem, form, mole, layer, cover);
        }
        /// <summary>
        /// Both lookups must succeed, because OnInit reads chem.Record and form.PhyType.
        /// </summary>
        protected ChemicalMatter(string inchi,
                                  PhysicalType phyType,
                                  double mole, int layer = 0, double cover = 0)
        {
            var chem = ChemDataInstance.Instance.ChemicalInstance.Get(inchi);
            var form = ChemDataInstance.Instance.ChemicalFormInstance.Get(inchi, phyType);
            OnInit(chem, form, mole, layer, cover);
        }
        /// <summary>
        /// Used by the parameterless Create; every field keeps its default, so inchi and the cached
        /// data are null and color is empty.
        /// </summary>
        protected ChemicalMatter() { }//不允许外部直接生成

        // 通过初始化配置
        protected void OnInit(ChemChemicalData chem, 
            ChemChemicalFormData form, 
            double mole, int layer = 0, double cover = 0)
        {
            // inchi is assigned first because the indicator rule lookup further down reads this
            // field.
            this.inchi = chem.Record.inChi;
            this.formula = chem.Record.formula;
            this.phyType = form.PhyType;
            this.mol = mole;
            this.layer = layer;
            this.cover = cover;
            this.chemical = chem;
            this.chemicalForm = form;

            // 颜色
            var indicatorRule = ChemDataInstance.Instance.IndicatorRuleInstance.Get(inchi);
            if (indicatorRule != null)
                this.color = indicatorRule.Record.color; // 物质所带的颜色 会随溶解、沉淀而消失
            else
                this.color = string.Empty;
        }
        #endregion
        // 取项目 和 record里的数据一样，暂时数据驱动
        public ChemChemicalData GetChemical()
        {
            // Queries the table by the current inchi, so the result follows inchi if it is changed
            // after construction.
            return ChemDataInstance.Instance.ChemicalInstance.Get(inchi);
        }
        public ChemChemicalFormData GetForm()
        {
            return ChemDataInstance.Instance.ChemicalFormInstance.Get(inchi, phyType);
        }
        // 取计算值
        public double GetMass()
        {
            // For 0.1 mol at relMass 58.5 this gives 5.85 g.
            return this.GetChemical().Record.relMass * mol;
        }
        public double GetVolume()
        {
            // Uses the density of the form matching the current phyType: 5.85 g at density 2.16
            // gives about 2.71.
            return GetMass() / GetForm().Record.density;
        }
        /// <summary>
        /// Saves only inChi, phyType, mole, layer and cover. On recovery, formula, cached data and
        /// color are rebuilt through lookups, and solventInChI through the solvent scan in
        /// RecoverArtifact.
        /// </summary>
        public ChemArtifactRecord.ChemMatterRecord GetRecord()
        {
            return new ChemArtifactRecord.ChemMatterRecord
            {
                inChi = inchi,
                phyType = phyType,
                mole = mol,
                layer = layer,
                cover = cover
            };
        }
        /// <summary>
        /// Chosen whenever layer or cover is passed; the solvent branch drops both, so callers that
        /// need them set the fields afterwards, as ArtifactFactory does.
        /// </summary>
        public static ChemicalMatter Create(RalvoRo.ChemistryEngine.Data.ChemChemicalData chem,
                                            RalvoRo.ChemistryEngine.Data.ChemChemicalFormData form,
                                            double mol,
                                            int layer = 0, double cover = 0.0)
        {
            if (chem == null || form == null)
                return null;
            var solventData = ChemDataInstance.Instance.SolventInstane.Get(chem.Record.inChi);
            if (solventData != null)
            {
                return new SolventMatter(solventData.Record.inChI, chem, form, mol);
            }
            return new ChemicalMatter(chem, form, mol, layer, cover);
        }
        public static ChemicalMatter Create(string inchi,
                                          PhysicalType phyType,
                                          double mol,
                                          int layer = 0, double cover = 0.0)
        {
            var chem = ChemDataInstance.Instance.ChemicalInstance.Get(inchi);
            var form = ChemDataInstance.Instance.ChemicalFormInstance.Get(inchi, phyType);
            return Create(chem, form, mol, layer, cover);
        }

        /// <summary>
        /// Returns an empty matter with no chemical data; its fields must be filled, for example
        /// through Copy, before GetMass or GetVolume can look anything up.
        /// </summary>
        public static ChemicalMatter Create() { return new ChemicalMatter(); }

        /// <summary>
        /// A chemical in the solvent table becomes a SolventMatter tagged with the solvent record's
        /// InChI, and solventInchi is ignored. Any other chemical becomes a SoluteMatter tagged
        /// with solventInchi, which may be empty. Layer and cover start at 0 either way.
        /// </summary>
        public static ChemicalMatter CreateSolutionMatter(string solventInchi,
                                                ChemChemicalData chem,
                                                ChemChemicalFormData form,
                                                double mol)
        {
            if (chem == null || form == null)
                return null;
            var solventData = ChemDataInstance.Instance.SolventInstane.Get(chem.Record.inChi);
            if (solventData != null)
            {
                return new SolventMatter(solventData.Record.inChI, chem, form, mol);
            }
            return new SoluteMatter(solventInchi, chem, form, mol);
        }
    }
    class SoluteMatter : ChemicalMatter
    {
        /// <summary>
        /// InChI of the solvent this solute belongs to, stored exactly as the creator passed it.
        /// </summary>
        public string solventInChI;
        public override ChemicalMatter Clone()
        {
            return new SoluteMatter(this);
        }
        protected SoluteMatter(SoluteMatter copy) : base(copy)
        {
            this.solventInChI = copy.solventInChI;
        }
        internal SoluteMatter(string solventInChI,
                              ChemChemicalData chem,
                              ChemChemicalFormData form,
                              double mole) : base(chem, form, mole)
        {
            this.solventInChI = solventInChI;
        }
        internal SoluteMatter(string solventInChI,
                              string soluteInChI,
                              PhysicalType phyType, double mole) : base(soluteInChI, phyType, mole)
        {
            this.solventInChI = solventInChI;
        }
    }

    class SolventMatter : ChemicalMatter
    {
        /// <summary>
        /// Set from the solvent table record by every factory path shown.
        /// </summary>
        public string solventInChI;
        public override ChemicalMatter Clone()
        {
            return new SolventMatter(this);
        }
        protected SolventMatter(SolventMatter copy) : base(copy)
        {
            this.solventInChI = copy.solventInChI;
        }
        internal SolventMatter(string solventInChI, ChemChemicalData chem, ChemChemicalFormData form, double mole) : base(chem, form, mole)
        {
            this.solventInChI = solventInChI;
        }
        internal SolventMatter(string solventInChI, string soluteInChI, PhysicalType phyType, double mole) : base(soluteInChI, phyType, mole)
        {
            this.solventInChI = solventInChI;
        }
    }
}
