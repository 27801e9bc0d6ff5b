/*
 * Models the contents of one artifact as chemical matters, split into pure matters and
 * solvent-based solutions, and derives its bulk values from them. Mutating calls such as
 * InitMatters, the Mix methods, IncreaseMatter, DecreaseMatter, DissolveMatter, RemoveMatter and
 * Take change pureMatters or solutions. CheckMatters then rebuilds the combined matters list,
 * CheckArtType may retype the artifact, and RefreshData recomputes mass, mole, volume, density,
 * the MatterInfos rows and the fire, colloid, heat and bleach flags. Observers get delete, mix,
 * react, filter and take notices through ArtifactEvent. GetValueChangeData compares current values
 * with stored snapshots, and pH and conductivity come from an ion list given to UpdateIons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalvoRo.ChemistryEngine.Data;
using RalvoRo.ChemistryEngine.Engine;
using RalvoRo.ChemistryEngine.Events;
using RalvoRo.ChemistryEngine.Interface;
using RalvoRo.ChemistryEngine.Common;
using LitJson;

namespace RalvoRo.ChemistryEngine.Artifact
{
    /// <summary>
    /// Holds the matter lists and derived state of one artifact, with the nested Solution type
    /// grouping a solvent and its solutes. Any change to pureMatters or solutions must be followed
    /// by CheckMatters before FindMatter can see it.
    /// </summary>
    internal class BaseArtifact
    {
        /// <summary>
        /// A null or empty guid gets a fresh System.Guid string, so every instance has a non-empty
        /// id. PhyType is derived from artType here and stays Invalid when UpdatePhysicalType does
        /// not map that type.
        /// </summary>
        public BaseArtifact(string guid, ArtifactType artType)
        {
            Guid = string.IsNullOrEmpty(guid) ? System.Guid.NewGuid().ToString() : guid;
            ArtType = artType;
            UpdatePhysicalType();
        }

        /// <summary>
        /// Raised synchronously by NotifyEvent for delete, mix, react, filter and take-away
        /// notices; the args carry this instance plus its Guid and current CnName.
        /// </summary>
        public event EventHandler<ArtifactEventArgs> ArtifactEvent;
        /// <summary>
        /// Set by OnDestroy, OnMixed or OnFilterred and never cleared. It mutes OnMix and OnReact
        /// and makes the three terminal notices fire at most once.
        /// </summary>
        public bool IsDestroyed { get; private set; } = false;
        /// <summary>
        /// 制品ID
        /// </summary>
        public string Guid { get; protected set; }
        /// <summary>
        /// 中文名
        /// </summary>
        public string CnName { get; set; } = string.Empty;
        /// <summary>
        /// 英文名
        /// </summary>
        public string EnName { get; set; } = string.Empty;
        /// <summary>
        /// 制品类型（气体，液体等）
        /// </summary>
        public ArtifactType ArtType { get; set; } = ArtifactType.Undefined;
        /// <summary>
        /// 物理类型
        /// </summary>
        public PhysicalType PhyType { get; set; } = PhysicalType.Invalid;
        /// <summary>
        /// 形态类型（颗粒还是片状）
        /// </summary>
        public ShapeType ShType { get; set; } = ShapeType.None;
        /// <summary>
        /// 密度
        /// </summary>
        public double Density { get; set; } = 0;
        /// <summary>
        /// 质量
        /// </summary>
        public double Mass { get; set; } = 0;
        /// <summary>
        /// 摩尔数
        /// </summary>
        public double Mole { get; set; } = 0;
        /// <summary>
        /// 体积
        /// </summary>
        public double Volume { get; set; } = 0;
        /// <summary>PH值</summary>
        public double PH { get; set; } = 7.0f;
        /// <summary>比热系数</summary>
        public double SpecHeatCoefficient { get; protected set; } = 0;

        /// <summary>是否处于燃烧状态</summary>
        public bool IsOnFire
        {
            // Reads the backing flag is_OnFire; the separate isOnFire field is only the snapshot
            // that GetValueChangeData compares against.
            get
            {
                return is_OnFire;
            }
            set
            {
                // Setting true works only when some matter is flammable; otherwise the flag stays
                // false. For a solid, catching fire sets Temperature to the fire point of the
                // first flammable matter in Matters order. Setting false always clears the flag.
                // An equal value skips all of this, so setting true again on a burning solid does
                // not reset its temperature.
                if (is_OnFire != value)
                {
                    if(value)
                    {
                        ChemicalMatter fireMatter = FindFlammableMatter();
                        if (fireMatter != null)
                        {
                            is_OnFire = true;
                            if (PhyType == PhysicalType.Solid)
                            {
                                Temperature = fireMatter.GetChemical().Record.firePoint;
                            } 
                        }
                    }
                    else
                        is_OnFire = false;
                }
            }
        }
        /// <summary>是否含有胶体</summary>
        public bool IsColloid { get; private set; } = false;
        /// <summary>是否持续燃烧</summary>
        public bool IsFlammable { get; protected set; } = false;
        /// <summary>是否具有漂白性</summary>
        public bool IsBleachability { get; protected set; } = false;
        /// <summary>正在与气体土接触</summary>
        public bool IsContactGas { get; set; } = false;
        /// <summary>正在与液体土接触</summary>
        public bool IsContactLiquid { get; set; } = false;
        /// <summary>电流</summary>
        public double ElectricCurrent { get; set; } = 0;
        /// <summary>电势</summary>
        public double ElectricPotential { get; set; } = 0;

        /// <summary>
        /// Sum of |valency| × concentration over all ions, scaled by Ki. Only UpdateIons recomputes
        /// it, not RefreshData, so it keeps its old value after matter changes until new ions are
        /// supplied.
        /// </summary>
        public double Conductivity { get; protected set; } = 0;
        /// <summary>
        /// Scale factor applied to the ion sum in CalConductivity; at 1 the result equals the raw
        /// sum.
        /// </summary>
        private const double Ki = 1;
        /// <summary>
        /// Number of decimal places used when comparing double snapshots in GetValueChangeData, so
        /// drift below about 1e-8 is not reported.
        /// </summary>
        private const int CHECKDIGIT = 8;
        /// <summary>
        /// Ion list held by reference from the last UpdateIons call. It is null until then, which
        /// FindIons, CalcPH and CalConductivity treat as no ions.
        /// </summary>
        private List<ChemicalIons> ions;
        public void UpdateIons(List<ChemicalIons> ions)
        {
            // The list is stored first because CalcPH and CalConductivity read this.ions rather
            // than a parameter; PH is kept to 10 decimal places.
            this.ions = ions;
            this.PH = Math.Round(CalcPH(), 10);
            this.Conductivity = CalConductivity();
        }
        public ChemicalIons FindIons(string ionFormula)
        {
            // Returns the first ion whose formula matches exactly, or null when no ion list was
            // set or nothing matches.
            if (ions == null)
                return null;
            foreach (ChemicalIons ion in ions)
                if (ion.ionData.Record.formula == ionFormula)
                    return ion;
            return null;
        }
        /// <summary>
        /// Non-solutions, missing ions, or no H+ and no OH- give 7. Otherwise H+ and OH- moles are
        /// netted, and the excess is divided by Volume and multiplied by 1000 before the logarithm.
        /// Example: 0.001 mol H+ and no OH- in Volume 100 gives 0.001/100×1000 = 0.01, so pH = 2.
        /// Acid results are capped at 7 and basic ones floored at 7, and equal amounts give exactly
        /// 7.
        /// </summary>
        private double CalcPH()
        {
            if (ArtType != ArtifactType.Solution)
                return 7;
            if (ions == null || ions.Count < 1)
                return 7;
            double Amount_H = 0;
            double Amount_OH = 0;

            // Several entries with the same formula are summed, so repeated H+ or OH- ions add up.
            for (int i = 0; i < ions.Count; ++i)
            {
                if (ions[i].ionData.Record.formula == "H+")
                    Amount_H += ions[i].mole;
                else if (ions[i].ionData.Record.formula == "OH-")
                    Amount_OH += ions[i].mole;
            }
            if (Amount_H <= 0 && Amount_OH <= 0)
                return 7;
            if (Amount_OH <= 0)
            {
                double H = Amount_H / this.Volume * 1000;
                return Math.Min(7, -Math.Log10(H));
            }

            if (Amount_H <= 0)
            {
                double OH = Amount_OH / this.Volume * 1000;
                return Math.Max(7, 14 + Math.Log10(OH));
            }

            // Netting example: 0.003 mol H+ against 0.001 mol OH- in Volume 200 leaves
            // 0.002/200×1000 = 0.01, so pH = 2.
            if (Amount_H > Amount_OH)
            {
                double H = (Amount_H - Amount_OH) / this.Volume * 1000;
                return Math.Min(7, -Math.Log10(H));
            }
            else if (Amount_H < Amount_OH)
            {
                // An OH- excess uses pH = 14 + log10 of its scaled concentration; a concentration
                // of 0.01 gives 14 − 2 = 12.
                double OH = (Amount_OH - Amount_H) / this.Volume * 1000;
                return Math.Max(7, 14 + Math.Log10(OH));

            }
            return 7;
        }
        /// <summary>
        /// Non-solutions and empty ion lists give 0. Otherwise each ion adds |valency| × mole /
        /// (Volume × 0.001). Example: 0.01 mol of a +1 ion and 0.005 mol of a −2 ion in Volume 100
        /// give 0.01/0.1 + 2×0.005/0.1 = 0.2, then times Ki.
        /// </summary>
        private double CalConductivity()
        {
            if (ArtType != ArtifactType.Solution)
                return 0;
            if (ions == null || ions.Count == 0)
                return 0;

            double sum = 0;
            double volume = this.Volume * 0.001;
            foreach (var ion in ions)
            {
                sum += Math.Abs(ion.ionData.Record.valency) * ion.mole / volume;
            }
            return Ki * sum;

        }

        /// <summary>物质列表</summary>
        private List<ChemicalMatter> matters = new List<ChemicalMatter>();
        /// <summary>纯净物列表</summary>
        private List<ChemicalMatter> pureMatters = new List<ChemicalMatter>();
        /// <summary>溶解系列表</summary>
        private List<Solution> solutions = new List<Solution>();
        /// <summary>物质列表</summary>
        public List<ChemicalMatter> Matters { get { return matters; } }
        /// <summary>暴露物质列表</summary>
        private List<ChemicalMatter> exposedMats = new List<ChemicalMatter>();
        /// <summary>暴露物质列表</summary>
        public List<ChemicalMatter> ExposedMatters
        {
            // Rebuilds the one shared exposedMats list on every read. A list returned earlier is
            // cleared and refilled by the next read, so it is not a snapshot.
            get
            {
                exposedMats.Clear();
                foreach(ChemicalMatter mat in Matters)
                {
                    if (CheckMatterIsExposed(mat))
                        exposedMats.Add(mat);
                }
                return exposedMats;
            }
        }
        /// <summary>物质列表</summary>
        private List<ChemMatterInfo> matterInfos = new List<ChemMatterInfo>();
        /// <summary>物质列表</summary>
        public List<ChemMatterInfo> MatterInfos
        {
            // UpdateMatterList rewrites these rows in place and sorts them by matName. The setter
            // swaps the whole list, which the next RefreshData then resizes and refills.
            get { return matterInfos; }
            set { matterInfos = value; }
        }

        /// <summary>物质列表</summary>
        private List<ChemMatterInfo> preMatterInfos = new List<ChemMatterInfo>();
        /// <summary>物质是否都是相同的</summary>
        private bool CheckMatterList(List<ChemMatterInfo> left, List<ChemMatterInfo> right)
        {
            // Compares row by row in order, so the same rows in a different order count as
            // different; the matName sort in UpdateMatterList keeps the order stable between
            // calls. Name, InChI and colour must match exactly, and both percentages must agree
            // within 1e-8. A null list on either side counts as a change.
            if (left == null || right == null)
                return false;
            if (left.Count != right.Count)
                return false;
            for (int i = 0; i < left.Count; ++i)
            {
                if (left[i].matName!=right[i].matName||
                    left[i].inChi != right[i].inChi || left[i].color != right[i].color||
                    Math.Abs(left[i].massPercent - right[i].massPercent)>1e-8 || 
                    Math.Abs(left[i].volumePercent - right[i].volumePercent)>1e-8)
                    return false;
            }
            return true;
        }

        /// <summary>增加特定物质（增加指定量）</summary>
        /// <param name="inChi">inChi</param>
        /// <param name="phyType">物理类型</param>
        /// <param name="mol">物质量</param>
        public double IncreaseMatter(string inChi, PhysicalType phyType, double mol)
        {
            // Only a matter already present with the same InChI and physical type can grow;
            // otherwise nothing changes and 0 is returned. On success the requested amount is
            // returned unchanged, derived data is refreshed and a React notice follows. The matter
            // object in matters is the same one held in pureMatters or its Solution, so no list
            // rebuild is needed.
            ChemicalMatter mat = FindMatter(inChi, phyType);
            if (mat == null)
                return 0;
            mat.mol += mol;
            RefreshData();
            OnReact();
            return mol;
        }
        /// <summary>减少特定物质</summary>
        /// <param name="inChi">inChi</param>
        /// <param name="phyType">物理类型</param>
        /// <param name="mole">物质量</param>
        /// <returns></returns>
        public double DecreaseMatter(string inChi, PhysicalType phyType, double mole)
        {
            // Removes at most what is present: asking 2 mol from 0.5 mol removes 0.5 and returns
            // 0.5. A remainder that rounds to zero at 6 decimals, such as 4e-7 mol, drops the
            // matter entirely. If no matter is left the artifact is destroyed and no React notice
            // is sent; otherwise data is refreshed and React is raised.
            ChemicalMatter mat = FindMatter(inChi, phyType);
            if (mat == null)
                return 0;
            double realMole = Math.Min(mole, mat.mol);
            mat.mol -= realMole;
            if (Math.Round(mat.mol, 6) <= 0)
                RemoveMatter(mat);
            if (matters.Count <= 0)
                OnDestroy();
            else
            {
                RefreshData();
                OnReact();
            }
            return realMole;
        }

        public double DissolveMatter(string solventInChi, string soluteInChi, double mole)
        {
            // Solutes are looked up with PhysicalType.Solution. A known solute just gains moles,
            // whichever solvent it sits in. A new one is created under solventInChi through
            // AddSolute, which throws when no Solution exists for that solvent. The requested mole
            // is returned unchanged.
            PhysicalType phyType = PhysicalType.Solution;
            ChemicalMatter mat = FindMatter(soluteInChi, phyType);
            if (mat == null)
                AddSolute(solventInChi, new SoluteMatter(solventInChi, soluteInChi, phyType, mole));
            else
                mat.mol += mole;
            RefreshData();
            OnReact();
            return mole;
        }

        
        /// <summary>
        /// 初始化物质
        /// </summary>
        /// <param name="newmatter">物质</param>
        public void InitMatters(ChemicalMatter newmatter)
        {
            // A solvent opens a new Solution of its own, even if one with the same InChI exists.
            // Anything else, solutes included, goes straight into pureMatters without merging with
            // an equal entry. CheckArtType is not run here, so the artifact type stays as set.
            if (newmatter is SolventMatter)
                solutions.Add(new Solution(newmatter as SolventMatter));
            else
                pureMatters.Add(newmatter);
            CheckMatters();
            RefreshData();
        }
       
        public void InitMatters(List<ChemicalMatter> newmatters)
        {
            // The ArtType set at construction decides how matters are filed, so it must be correct
            // before this call. Gas and solid types take every item as a pure matter, as given,
            // without merging. A type outside the listed cases files nothing, yet the lists are
            // still rebuilt and refreshed.
            if (newmatters == null || newmatters.Count < 1)
                return;
            switch (ArtType)
            {
                case ArtifactType.Gas:
                case ArtifactType.GasMixture:
                case ArtifactType.Solid:
                case ArtifactType.SolidMixture:
                    pureMatters.AddRange(newmatters);
                    break;
                case ArtifactType.Liquid:
                case ArtifactType.LiquidMixture:
                case ArtifactType.Solution:
                    // Solvents are registered in a first pass, so a solute that comes before its
                    // solvent in the input still finds its Solution in the second pass.
                    foreach (ChemicalMatter matter in newmatters)
                        if (matter is SolventMatter)
                            solutions.Add(new Solution(matter as SolventMatter));
                    // Second pass: a solute with a Solution is merged into it by Solution.Add. A
                    // solute whose solvent has no Solution, and any plain matter, is merged by
                    // InChI and phase into the pure list through AddMatterToPureList.
                    foreach (ChemicalMatter matter in newmatters)
                    {
                        if (matter is SoluteMatter)
                        {
                            SoluteMatter solute = (matter as SoluteMatter);
                            Solution solution = FindSolution(solute.solventInChI);
                            if (solution != null)
                                solution.Add(solute);
                            else
                            {
                                //溶质对应的溶剂不存在时，以纯物质存在
                                AddMatterToPureList(solute);
                            }
                        }
                        else if (!(matter is SolventMatter))
                            AddMatterToPureList(matter);
                    }

                    break;
            }
            CheckMatters();
            RefreshData();
        }

        /// <summary>
        /// Searches the combined matters list, so it sees only what the last CheckMatters built.
        /// The same InChI in two phases counts as two separate matters; the first match on both
        /// keys is returned.
        /// </summary>
        public ChemicalMatter FindMatter(string inChi, PhysicalType phyType)
        {
            foreach (ChemicalMatter mat in matters)
                if (mat.inchi == inChi && mat.phyType == phyType)
                    return mat;
            return null;
        }

        /// <summary>
        /// An InChI and phase pair that is not present gives null from FindMatter, which the
        /// private overload turns into false.
        /// </summary>
        public bool CheckMatterIsExposed(string matterInChi, PhysicalType phyType)
        {
            return CheckMatterIsExposed(FindMatter(matterInChi, phyType));
        }

        /// <summary>
        /// A matter is hidden when any matter on a higher layer has a nonzero cover and at least
        /// that share of the artifact's Mass. Example: cover 0.3 on a top matter of 5 g in a 10 g
        /// artifact gives 0.5 ≥ 0.3, so it hides lower matters; at 2 g the share is 0.2 and they
        /// stay exposed. With nothing above, a matter is exposed; with layers above but Mass ≤ 0,
        /// it counts as hidden.
        /// </summary>
        private bool CheckMatterIsExposed(ChemicalMatter matter)
        {
            if (matter == null)
                return false;
            List<ChemicalMatter> highMats = matters.FindAll((mat) => { return mat.layer > matter.layer; });
            if (highMats.Count == 0)
                return true;
            if (Mass <= 0)
                return false;
            foreach (ChemicalMatter mat in highMats)
            {
                if (mat.cover != 0 && (mat.GetMass() / Mass) >= mat.cover)
                    return false;
            }
            return true;
        }
        

        #region 充放物质（气液固）
        /// <summary>制品混合过程（气）</summary>
        public void MixGas(BaseArtifact srcArtifact)
        {
            // Gas, powder and smog mixing all take the same path through MixSimple, with no
            // solvent or solute handling.
            MixSimple(srcArtifact);
        }
        /// <summary>制品混合过程（固）</summary>
        public void MixPowder(BaseArtifact srcArtifact)
        {
            MixSimple(srcArtifact);
        }
        /// <summary>制品混合过程（烟）</summary>
        public void MixSmog(BaseArtifact srcArtifact)
        {
            MixSimple(srcArtifact);
        }

        /// <summary>制品混合过程（气固烟）</summary>
        private void MixSimple(BaseArtifact srcArtifact)
        {
            // A null source is ignored. Each source matter is matched by InChI and phase against
            // the whole matters list. A match gains the source moles, even when it sits inside a
            // Solution; a new matter is added to pureMatters as matter.Clone(). Solutes therefore
            // arrive as pure matter, the type is not rechecked, and a Mix notice follows the
            // refresh.
            if (srcArtifact == null)
                return;
            foreach (ChemicalMatter matter in srcArtifact.matters)
            {
                ChemicalMatter mat = FindMatter(matter.inchi, matter.phyType);
                if (mat == null)
                {
                    mat = matter.Clone();
                    pureMatters.Add(mat);
                }
                else
                    mat.mol += matter.mol;
            }
            CheckMatters();
            RefreshData();
            OnMix();
        }

        /// <summary>制品混合过程（液体+溶液）</summary>
        public void MixLquid(BaseArtifact srcArtifact)
        {
            // Solvents fold into a Solution with the same solvent InChI or start a new one.
            // Solutes join their solvent's Solution or fall back to the pure list, as plain
            // matters do. Unlike MixSimple this reruns CheckArtType, so a liquid that gains a
            // second matter or a complete solution is retyped before the refresh and the Mix
            // notice.
            if (srcArtifact == null)
                return;
            foreach (ChemicalMatter matter in srcArtifact.Matters)
            {
                if (matter is SolventMatter)
                {
                    Solution solution = FindSolution(matter.inchi);
                    if (solution != null)
                        solution.solvent.mol += matter.mol;
                    else
                        solutions.Add(new Solution(matter as SolventMatter));
                }
                else if (matter is SoluteMatter)
                {
                    SoluteMatter solute = (matter as SoluteMatter);
                    Solution solution = FindSolution(solute.solventInChI);
                    if (solution != null)
                        solution.Add(matter as SoluteMatter);
                    else
                        AddMatterToPureList(matter);
                }
                else
                    AddMatterToPureList(matter);
            }
            CheckMatters();
            CheckArtType();
            RefreshData();
            OnMix();
        }

        //合并两个不反应的制品
        public void MergeArtifact(BaseArtifact srcArtifact)
        {
            // Only matters already present here, matched by InChI and phase, gain the source
            // moles; a source matter with no match is not added. The lists and type are not
            // rebuilt, only derived data, and a Mix notice follows.
            foreach (ChemicalMatter matter in srcArtifact.matters)
            {
                ChemicalMatter mat = FindMatter(matter.inchi, matter.phyType);
                if (mat != null)
                    mat.mol += matter.mol;
            }
            RefreshData();
            OnMix();
        }

        public void UpdateMatterColor(string matterInChi, string color)
        {
            // Both the matter and its MatterInfos row must exist, or nothing changes. The match is
            // by InChI only, so the first matter with that InChI is recoloured whatever its phase.
            ChemicalMatter matter = Matters.Find(mat => mat.inchi == matterInChi);
            ChemMatterInfo matterInfo = MatterInfos.Find(info => info.inChi == matterInChi);
            if (matter == null || matterInfo == null)
                return;
            matter.color = color;
            matterInfo.color = color;
        }
        #endregion

        #region 溶解系统相关功能



        //查找溶剂相对应的溶解系
        private Solution FindSolution(string solventInchi)
        {
            // Returns the first Solution whose solvent InChI matches, skipping any Solution whose
            // solvent is null.
            foreach (Solution sol in solutions)
                if (sol.solvent != null && sol.solvent.inchi == solventInchi)
                    return sol;
            return null;
        }

        //新增一个溶质
        private void AddSolute(string solventInchi, SoluteMatter cmatter)
        {
            // Throws when the solvent has no Solution, leaving the lists untouched. Otherwise
            // Solution.Add merges by InChI, and lists, type and derived data are all rebuilt in
            // one go.
            Solution solution = FindSolution(solventInchi);
            if (solution != null)
                solution.Add(cmatter);
            else
                throw new Exception("The solvent corresponding to the solute does not exist.");
            CheckMatters();
            CheckArtType();
            RefreshData();

        }
        /// <summary>删除一个物质</summary>
        internal void RemoveMatter(ChemicalMatter cmatter)
        {
            // Removing a solvent dissolves its Solution: each solute has its solventInChI cleared
            // and is merged into the pure list, then the Solution is dropped. Removing a solute
            // takes it out of its Solution. When neither path reports a removal, the matter is
            // taken from pureMatters instead. Lists and type are rebuilt, but derived data is not
            // refreshed here; callers such as DecreaseMatter do that.
            matters.Remove(cmatter);
            bool rt = false;
            if (cmatter is SolventMatter)
            {
                SolventMatter matter = cmatter as SolventMatter;
                Solution solution = FindSolution(matter.inchi);//找到这个溶剂相对应的溶解系
                if (solution != null)
                {
                    List<SoluteMatter> solutes = solution.solutes;
                    for (int i = 0; i < solutes.Count; ++i)
                    {
                        solutes[i].solventInChI = string.Empty;
                        AddMatterToPureList(solutes[i]);
                    }
                    rt = solutions.Remove(solution);
                }
            }
            else if (cmatter is SoluteMatter)
            {
                SoluteMatter matter = cmatter as SoluteMatter;
                Solution solution = FindSolution(matter.solventInChI);//找到这个溶质相对应的溶解系
                if (solution != null)
                    rt = solution.Remove(cmatter);
            }
            if (!rt)
                pureMatters.Remove(cmatter);
            CheckMatters();
            CheckArtType();
        }

        //检查物质列表
        private void CheckMatters()
        {
            // Rebuilds matters from scratch: pure matters first, then each Solution's solvent
            // followed by its solutes. The list holds the same object references, so mole changes
            // made through matters reach the underlying lists.
            matters.Clear();
            matters.AddRange(pureMatters);
            foreach (Solution sol in solutions)
            {
                matters.Add(sol.solvent);
                foreach (SoluteMatter solute in sol.solutes)
                    matters.Add(solute);
            }
        }


        //刷新物质数据
        private void UpdateMatterList()
        {
            // Resizes MatterInfos to the matter count and reuses existing rows: 3 rows and 5
            // matters append 2, while 5 rows and 3 matters drop the last 2. Rows are filled
            // solutions first, then pure matters, which is not the order of matters, and then
            // sorted by matName, so a row index does not map to a matter position. Mass and Volume
            // must be current before this runs.
            int len = matters.Count;
            int oldLen = MatterInfos.Count;
            if (len > oldLen)
            {
                for (int i = oldLen; i < len; ++i)
                    MatterInfos.Add(new ChemMatterInfo());
            }
            else if (len < oldLen)
            {
                MatterInfos.RemoveRange(matters.Count, oldLen - len);
            }

            int count = 0;
            foreach (Solution sol in solutions)
            {
                MatterInfos[count].SetInfo(sol.solvent, Mass, Volume);
                count++;
                foreach (SoluteMatter solute in sol.solutes)
                {
                    MatterInfos[count].SetInfo(solute, Mass, Volume);
                    count++;
                }
            }
            foreach (ChemicalMatter mat in pureMatters)
            {
                try
                {
                    MatterInfos[count].SetInfo(mat, Mass, Volume);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                count++;
            }
            MatterInfos.Sort((mat1, mat2) => { return string.Compare(mat1.matName, mat2.matName); });
        }

        //检查制品类型是否需要变更
        private void CheckArtType()
        {
            //检查是否能形成溶液
            bool intergrity = false;
            // The artifact becomes a Solution, named as one, once any Solution has a solvent and
            // at least one solute. Otherwise a plain Liquid with more than one matter becomes a
            // LiquidMixture. A Solution with more than two matters gets the Solution names again,
            // and a LiquidMixture that stays one gets its mixture names again. A Solution is never
            // retyped here, even if all its solutes are removed.
            foreach (Solution sol in solutions)
                if (sol.IsIntegrity)//溶剂和溶质都存在才算一个成功的溶液
                {
                    intergrity = true;
                    break;
                }
            ArtifactType oldType = ArtType;
            if (intergrity && ArtType != ArtifactType.Solution)
            {
                ChangeArtType(ArtifactType.Solution);
                CnName = "溶液";
                EnName = "Solution";
            }
            else if (matters.Count > 1 && ArtType == Data.ArtifactType.Liquid)
                ChangeArtType(ArtifactType.LiquidMixture);
            if (matters.Count > 2 && ArtType == ArtifactType.Solution)
            {
                CnName = "溶液";
                EnName = "Solution";
            }
            if (oldType == ArtifactType.LiquidMixture && ArtType == Data.ArtifactType.LiquidMixture)
            {
                CnName = "混合液体";
                EnName = "Liquid Mixture";
            }
        }


        //添加纯净物
        private void AddMatterToPureList(ChemicalMatter matter)
        {
            // Null is ignored. An existing pure entry with the same InChI and phase gains the
            // moles; otherwise matter.Clone() is stored. Lists are not rebuilt here, so callers
            // run CheckMatters afterwards.
            if (matter == null)
                return;
            ChemicalMatter mat = FindPureMatter(matter.inchi, matter.phyType);
            if (mat == null)
            {
                mat = matter.Clone();
                pureMatters.Add(mat);
            }
            else
                mat.mol += matter.mol;
        }

        //查找纯物质
        private ChemicalMatter FindPureMatter(string inChi, PhysicalType phyType)
        {
            // Unlike FindMatter this searches only pureMatters, so a matter with the same InChI
            // and phase inside a Solution is not merged with.
            foreach (ChemicalMatter mat in pureMatters)
                if (mat.inchi == inChi && mat.phyType == phyType)
                    return mat;
            return null;
        }
        #endregion

        #region 外部功能函数
        /// <summary>获取物质的溶解度</summary>
        public double GetSolubility(string soluteInchi, string solventInchi, double soluteExtraMass = 0)
        {
            // Returns 0 when no Solution has that solvent. Otherwise it returns the solute mass
            // per 100 of solvent mass from Solution.GetSolubility, with soluteExtraMass counted as
            // if it were already dissolved.
            Solution solution = FindSolution(solventInchi);
            
            if (solution != null)
                return solution.GetSolubility(soluteInchi, soluteExtraMass);
            
            return 0;
        }
        public double GetSolventMass(string solventInchi)
        {
            // Solvent mass is moles times relative molar mass; the result is 0 when no Solution
            // uses that solvent InChI.
            Solution solution = FindSolution(solventInchi);
            if (solution != null)
                return solution.solvent.mol*solution.solvent.GetChemical().Record.relMass;
            return 0;
        }
        /// <summary>
        /// One Solution is created per solvent entry given to InitMatters, so adding the same
        /// solvent InChI twice there yields a count of two.
        /// </summary>
        public int SolventCount { get { return solutions.Count; } }
        public int GetSoluteCount(string solventInchi) {
            // Returns 0 when the solvent is unknown; otherwise the number of solute entries in its
            // Solution.
            Solution solution = FindSolution(solventInchi);
            if (solution != null)
                return solution.solutes.Count;
            return 0;
        }
        public double GetSoluteMole(string solventInchi, string soluteInchi)
        {
            // Moles of that solute within that solvent's Solution; 0 if either one is missing.
            Solution solution = FindSolution(solventInchi);
            if (solution != null)
                return solution.GetMole(soluteInchi);
            return 0;
        }
        #endregion

        #region 外部通知消息
        /// <summary>NotifyEvent</summary>
        public void OnDestroy()
        {
            // Terminal step: the flag blocks repeats, and Mass and Volume drop to 0 and fire is
            // put out before the Delete notice, so listeners see the cleared state. The matter
            // lists themselves are left as they are.
            if (IsDestroyed == false)
            {
                IsDestroyed = true;
                Mass = Volume = 0;
                IsOnFire = false;
                NotifyEvent(ArtifactNotifyType.Delete);
            }
        }
        /// <summary>被烧杯搅拌</summary>
        public void OnMixed()
        {
            // Same terminal sequence as OnDestroy but with a Mixed notice; once any of the three
            // terminal methods has run, the other two do nothing.
            if (IsDestroyed == false)
            {
                IsDestroyed = true;
                Mass = Volume = 0;
                IsOnFire = false;
                NotifyEvent(ArtifactNotifyType.Mixed);
            }
        }
        /// <summary>被过滤</summary>
        public void OnFilterred()
        {
            // Filter variant of the same terminal sequence, ending with a Filterred notice.
            if (IsDestroyed == false)
            {
                IsDestroyed = true;
                Mass = Volume = 0;
                IsOnFire = false;
                NotifyEvent(ArtifactNotifyType.Filterred);
            }
        }
        /// <summary>物质混合</summary>
        private void OnMix()
        {
            // Mix and React notices are dropped once the artifact is destroyed.
            if (IsDestroyed == false)
                NotifyEvent(ArtifactNotifyType.Mix);
        }
        /// <summary>物质反应</summary>
        private void OnReact()
        {
            if (IsDestroyed == false)
                NotifyEvent(ArtifactNotifyType.React);
        }
        /// <summary>发送制品通知</summary>
        private void NotifyEvent(ArtifactNotifyType notifyType)
        {
            // Listeners run on the caller's thread before this returns, and the notice carries
            // CnName as it is at that moment.
            if (ArtifactEvent != null)
                ArtifactEvent(this, new ArtifactEventArgs(this, new ArtifactNotifyData(Guid, CnName, notifyType)));
        }
        #endregion



        #region 制品属性与数据处理

        /// <summary>
        /// One instance is reused by GetArtifactInfo, so every call overwrites and returns the same
        /// object.
        /// </summary>
        private ChemArtifactInfo artifactInfo = new ChemArtifactInfo();
        /// <summary>获取制品信息</summary>
        public ChemArtifactInfo GetArtifactInfo()
        {
            // Copies the current values into the shared artifactInfo; a caller that keeps the
            // result sees it change on the next call.
            artifactInfo.ComponentId = Guid;
            artifactInfo.CnName = CnName;
            artifactInfo.PhyType = PhyType;
            artifactInfo.Density = Density;
            artifactInfo.Mass = Mass;
            artifactInfo.Mole = Mole;
            artifactInfo.Volume = Volume;
            return artifactInfo;
        }

        /// <summary>计算制品质量</summary>
        protected virtual void CalcMass()
        {
            // Sum of each matter's GetMass; an empty list gives 0.
            double mass = 0;

            foreach (ChemicalMatter mat in Matters)
                mass += mat.GetMass();

            Mass = mass;
        }
        /// <summary>计算制品mole</summary>
        protected virtual void CalcMole()
        {
            // Plain sum of moles across all matters, solvents included.
            double mole = 0;
            foreach (ChemicalMatter mat in Matters)
                mole += mat.mol;

            Mole = mole;
        }
        /// <summary>计算容纳体积</summary>
        protected virtual void CalcVolume()
        {
            // Volume adds mass divided by form density for each matter, and Density is total mass
            // over that volume. Example: 10 g at density 1 plus 10 g at density 2 give 10 + 5 = 15
            // volume and a density of 20/15 ≈ 1.333.
            double volume;
            double tmVolume = 0;
            double tmMass = 0;
            foreach (ChemicalMatter mat in Matters)
            {
                double massTmp = mat.GetMass();
                //体积计算每次使用该值与0相除可能出现nan值
                tmVolume += (massTmp / mat.GetForm().Record.density);
                tmMass += massTmp;
            }
            Density = tmMass / tmVolume;
            volume = 0;
            foreach (ChemicalMatter mat in Matters)
                volume += (mat.GetMass() / mat.GetForm().Record.density);
            Volume = volume;
        }

        /// <summary>
        /// Order matters: Mass comes first because UpdateMatterList and UpdateSpecHeat read it, and
        /// Volume must be set before UpdateMatterList passes it to each row. The matters list is
        /// read as it is, so CheckMatters must run first after any list change. pH and conductivity
        /// are not part of this refresh.
        /// </summary>
        internal void RefreshData()
        {
            CalcMass();
            CalcMole();
            CalcVolume();
            UpdateMatterList();
            CheckColloid();
            UpdateFireState();
            UpdateSpecHeat();
            UpdateBleachability();
        }
        
        /// <summary>变更制品类型</summary>
        public void ChangeArtType(Data.ArtifactType artType)
        {
            // PhyType follows the new type at once. Mixture types get fixed names, and
            // SolidMixture picks the powder name only when ShType is already Powder. Gas, Solid,
            // Liquid and Solution keep whatever names are set.
            ArtType = artType;
            UpdatePhysicalType();
            switch (artType)
            {
                case ArtifactType.LiquidMixture:
                    CnName = "混合液体";
                    EnName = "Liquid Mixture";
                    break;
                case ArtifactType.SolidMixture:
                    if (ShType == ShapeType.Powder)
                    {
                        CnName = "混合粉末";
                        EnName = "Powder Mixture";
                    }
                    else
                    {
                        CnName = "混合固体";
                        EnName = "Solid Mixture";
                    }
                    break;
                case ArtifactType.GasMixture:
                    CnName = "气体";
                    EnName = "Gas";
                    break;
            }
        }
        /// <summary>更新制品物理状态</summary>
        private void UpdatePhysicalType()
        {
            // Maps each gas, solid, liquid or solution type to the matching PhyType; any other
            // ArtType leaves PhyType untouched.
            if (ArtifactType.Gas == ArtType || ArtifactType.GasMixture == ArtType)
            {
                this.PhyType = PhysicalType.Gas;
                return;
            }
            else if (ArtifactType.Solid == ArtType || ArtifactType.SolidMixture == ArtType)
            {
                this.PhyType = PhysicalType.Solid;
                return;
            }
            else if (ArtifactType.Liquid == ArtType || ArtifactType.LiquidMixture == ArtType)
            {
                this.PhyType = PhysicalType.Liquid;
                return;
            }
            else if (ArtifactType.Solution == ArtType)
            {
                this.PhyType = PhysicalType.Solution;
                return;
            }
        }
        /// <summary>检测数据是否变化</summary>
        private string cnName = string.Empty;
        /// <summary>
        /// These fields hold the values last reported by GetValueChangeData, not live state. The
        /// starting values 25 and 7 equal the defaults of Temperature and PH; the rest start empty,
        /// zero or false.
        /// </summary>
        private string enName = string.Empty;
        private double prePH = 7;
        private double temperature = 25;
        /// <summary>
        /// Live temperature, kept as a public field. The IsOnFire setter and Take write it, while
        /// the private temperature field is only its snapshot.
        /// </summary>
        public double Temperature = 25;
        private ArtifactType artType;
        private PhysicalType phyType;
        private ShapeType shType;
        private bool isOnFire;
        /// <summary>
        /// Backing flag of IsOnFire; Clone writes it directly to get past the setter's flammability
        /// lookup.
        /// </summary>
        private bool is_OnFire;
        private bool isColloid;
        private bool isFlammable;
        private bool isBleachability;
        private double density;
        private double mass;
        private double mole;
        private double volume;
        private double electricCurrent;
        private double electricPotential;
        /// <summary>
        /// True until the first GetValueChangeData call that updates snapshots; while true, every
        /// property is reported whether or not it changed.
        /// </summary>
        private bool isInitialValueCheck = true;
        /// <summary>
        /// The first updating call reports all properties, with their starting snapshots as old
        /// values. Later calls report only changes, with doubles compared at CHECKDIGIT places.
        /// With updateOldValue false nothing is stored, so the same changes come back next time and
        /// the report-all mode persists. Returns null when nothing is listed.
        /// </summary>
        public ArtifactValueNotifyData GetValueChangeData(bool updateOldValue = true)
        {
            List<DataStruct> dataList = new List<DataStruct>();

            bool onlyChangetAdd = true;
            if (isInitialValueCheck)
            {
                onlyChangetAdd = false;
                if (updateOldValue)
                    isInitialValueCheck = false;
            }
            AddChangeData(dataList, "CnName", ref cnName, CnName, onlyChangetAdd, updateOldValue);
            AddChangeData(dataList, "EnName", ref enName, EnName, onlyChangetAdd, updateOldValue);
            AddChangeData(dataList, "ArtType", ref artType, ArtType, onlyChangetAdd, updateOldValue);
            AddChangeData(dataList, "PhyType", ref phyType, PhyType, onlyChangetAdd, updateOldValue);
            AddChangeData(dataList, "ShType", ref shType, ShType, onlyChangetAdd, updateOldValue);
            AddChangeData(dataList, "IsOnFire", ref isOnFire, IsOnFire, onlyChangetAdd, updateOldValue);
            AddChangeData(dataList, "IsColloid", ref isColloid, IsColloid, onlyChangetAdd, updateOldValue);
            AddChangeData(dataList, "IsFlammable", ref isFlammable, IsFlammable, onlyChangetAdd, updateOldValue);
            AddChangeData(dataList, "IsBleachability", ref isBleachability, IsBleachability, onlyChangetAdd, updateOldValue);
            AddChangeData(dataList, "Density", ref density, Density, CHECKDIGIT, onlyChangetAdd, updateOldValue);
            AddChangeData(dataList, "PH", ref prePH, PH, CHECKDIGIT, onlyChangetAdd, updateOldValue);
            AddChangeData(dataList, "Mass", ref mass, Mass, CHECKDIGIT, onlyChangetAdd, updateOldValue);
            AddChangeData(dataList, "Mole", ref mole, Mole, CHECKDIGIT, onlyChangetAdd, updateOldValue);
            AddChangeData(dataList, "Volume", ref volume, Volume, CHECKDIGIT, onlyChangetAdd, updateOldValue);
            AddChangeData(dataList, "Temperature", ref temperature, Temperature, CHECKDIGIT, onlyChangetAdd, updateOldValue);
            AddChangeData(dataList, "ElectricCurrent", ref electricCurrent, ElectricCurrent, CHECKDIGIT, onlyChangetAdd, updateOldValue);
            AddChangeData(dataList, "ElectricPotential", ref electricPotential, ElectricPotential, CHECKDIGIT, onlyChangetAdd, updateOldValue);
            AddMatterChangdData(dataList, "MatterInfos", ref preMatterInfos, MatterInfos, onlyChangetAdd, updateOldValue);
            if (dataList.Count > 0)
                return new ArtifactValueNotifyData(Guid, CnName, dataList.ToArray());
            return null;
        }
        /// <summary>增加一条数据变化</summary>
        private void AddChangeData<T>(List<DataStruct> dataList, string propName, ref T oldValue, T newValue, bool onlyChangedAdd = true, bool updateOldValue = true)
        {
            // Uses Equals on the new value, so enums and bools compare by value and strings by
            // content. In report-all mode the entry is added even when old and new values are
            // equal.
            if (onlyChangedAdd)
            {
                if (!newValue.Equals(oldValue))
                {
                    dataList.Add(new DataStruct(propName, oldValue, newValue));
                    if (updateOldValue)
                        oldValue = newValue;
                }
            }
            else
            {
                dataList.Add(new DataStruct(propName, oldValue, newValue));
                if (updateOldValue)
                    oldValue = newValue;
            }

        }
        /// <summary>
        /// Compares after rounding both sides to digit places. With 8 places, 1.000000001 and 1.0
        /// both round to 1.0 and are not reported, while 1.00000002 differs from 1.0 and is
        /// reported. A reported entry carries the unrounded values.
        /// </summary>
        private void AddChangeData(List<DataStruct> dataList, string propName, ref double oldValue, double newValue, int digit, bool onlyChangedAdd = true, bool updateOldValue = true)
        {
            if (onlyChangedAdd)
            {
                if (Math.Round(newValue, digit) != Math.Round(oldValue, digit))
                {
                    dataList.Add(new DataStruct(propName, oldValue, newValue));
                    if (updateOldValue)
                        oldValue = newValue;
                }
            }
            else
            {
                dataList.Add(new DataStruct(propName, oldValue, newValue));
                if (updateOldValue)
                    oldValue = newValue;
            }
        }
        /// <summary>
        /// Reads the preMatterInfos and MatterInfos fields directly and compares them through
        /// CheckMatterList, so a change in order, name, colour or percentage counts. The new
        /// snapshot is stored as ObjectCopier.Clone of MatterInfos.
        /// </summary>
        private void AddMatterChangdData(List<DataStruct> dataList, string propName, ref List<ChemMatterInfo> oldValue, List<ChemMatterInfo> newValue, bool onlyChangedAdd = true, bool updateOldValue = true)
        {

            if (onlyChangedAdd)
            {
                if (!CheckMatterList(preMatterInfos, MatterInfos))
                {
                    dataList.Add(new DataStruct(propName, preMatterInfos, ObjectCopier.Clone(MatterInfos)));
                    if (updateOldValue)
                        preMatterInfos = ObjectCopier.Clone(MatterInfos);
                }
            }
            else
            {
                dataList.Add(new DataStruct(propName, preMatterInfos, ObjectCopier.Clone(MatterInfos)));
                if (updateOldValue)
                    preMatterInfos = ObjectCopier.Clone(MatterInfos);
            }
        }

        #endregion

        /// <summary>检测是否具有胶体</summary>
        private void CheckColloid()
        {
            // True when any matter's form record marks it as colloidal; an empty artifact is not
            // colloidal.
            bool isColloid = false;
            foreach (ChemicalMatter mat in Matters)
            {
                if (mat.GetForm().Record.isColloid)
                {
                    isColloid = true;
                    break;
                }
            }
            IsColloid = isColloid;
        }
        /// <summary>查找一种可燃物质</summary>
        private ChemicalMatter FindFlammableMatter()
        {
            // Returns the first matter in Matters order whose chemical record is flammable, or
            // null. The IsOnFire setter takes its fire point from this matter.
            foreach (ChemicalMatter matter in Matters)
                if (matter.GetChemical().Record.flammability)
                    return matter;
            return null;
        }
        /// <summary>更新火焰状态</summary>
        private void UpdateFireState()
        {
            // Keeps the rule that a burning artifact holds flammable matter: once the last
            // flammable matter is gone, the fire goes out. This method never starts a fire.
            IsFlammable = FindFlammableMatter() != null;
            if (IsOnFire && (!IsFlammable))
                IsOnFire = false;
        }
        /// <summary>更新比热系数</summary>
        private void UpdateSpecHeat()
        {
            // Mass-weighted average of each form's specific heat capacity. Example: 3 g at 4.2 and
            // 1 g at 0.9 give (12.6 + 0.9)/4 = 3.375. Zero Mass gives 0 and skips the division.
            double specHeat = 0;
            if (Mass != 0)
            {
                foreach (ChemicalMatter mat in Matters)
                {
                    specHeat += mat.GetForm().Record.specHeatCapacity * mat.GetMass() / Mass;
                }
            }
            SpecHeatCoefficient = specHeat;
        }
        /// <summary>是否具有漂白性</summary>
        private void UpdateBleachability()
        {
            // Any matter whose bleachability level is not None makes the whole artifact bleaching.
            bool isBleachability = false;
            foreach (ChemicalMatter mat in Matters)
            {
                if (mat.GetChemical().Bleachability != Data.LevelValue.None)
                {
                    isBleachability = true;
                    break;
                }
            }
            IsBleachability = isBleachability;
        }
        #region tool
        /// <summary>获取指定化学式物质的总摩尔数</summary>
        public double GetMatterMole(string formula)
        {
            // Matches by formula, not InChI, so entries with the same formula are all summed
            // across phases, solvents and solutes.
            double mole = 0;
            foreach (ChemicalMatter mat in Matters)
            {
                if (mat.formula == formula)
                    mole += mat.mol;
            }
            return mole;
        }
        /// <summary>获取一定量的原材料</summary>
        internal BaseArtifact Take(double amount, ArtifactUnitType unitType, double guarantee, string newArtID = "")
        {
            // Takes a share of every matter, sized in grams or by volume, while keeping at least
            // guarantee in the source. Nothing is taken for a non-positive amount or when the
            // source total does not exceed guarantee.
            if (amount <= 0)
                return null;
            if (ArtifactUnitType.g == unitType)
            {
                if (Mass <= 0 || Mass <= guarantee)
                    return null;
            }
            else if (ArtifactUnitType.ml == unitType)
            {
                if (Volume <= 0 || Volume <= guarantee)
                    return null;
            }
            // Example in grams, with Mass 10 and guarantee 2: asking 5 gives min(5/10, 8/10) =
            // 0.5, and asking 20 gives min(1, 0.8) = 0.8, leaving exactly 2 g. A unit other than g
            // or ml leaves the share at 0.
            double proportion = 0;
            if (unitType == ArtifactUnitType.g)
            {
                if (amount > Mass)
                    proportion = Math.Min(1, (Mass - guarantee) / Mass);
                else
                    proportion = Math.Min(amount / Mass, (Mass - guarantee) / Mass);
            }
            else if (unitType == ArtifactUnitType.ml)
            {
                if (amount > Volume)
                    proportion = Math.Min(1, (Volume - guarantee) / Volume);
                else
                    proportion = Math.Min(amount / Volume, (Volume - guarantee) / Volume);
            }

            // The piece keeps this ArtType, so InitMatters files its matters the same way. Each
            // clone gets share × moles, and the original keeps the rest, floored at 0.
            BaseArtifact base_CGPart = new BaseArtifact(newArtID, ArtType);
            List<ChemicalMatter> matters = new List<ChemicalMatter>();
            foreach (ChemicalMatter mat in Matters)
            {
                ChemicalMatter cloneMat = mat.Clone();
                cloneMat.mol = mat.mol * proportion;
                matters.Add(cloneMat);
                mat.mol = Math.Max(0, mat.mol * (1 - proportion));
            }

            // Mass and Volume are scaled directly here, then recomputed from moles by the
            // RefreshData at the end. PH and Temperature are copied because RefreshData does not
            // derive them. IsOnFire is set after InitMatters so the setter can find flammable
            // matter in the piece.
            base_CGPart.Mass = Mass * proportion;
            base_CGPart.Volume = Volume * proportion;
            base_CGPart.ShType = ShType;
            base_CGPart.Temperature = Temperature;
            base_CGPart.PH = PH;
            base_CGPart.CnName = CnName;
            base_CGPart.EnName = EnName;
            base_CGPart.InitMatters(matters);
            base_CGPart.IsOnFire = IsOnFire;
            // TakeAway is raised before this artifact's Mass and Volume properties are reduced, so
            // listeners still read the totals from before the take.
            NotifyEvent(ArtifactNotifyType.TakeAway);
            

            //剩余物质
            Mass = Math.Max(0, Mass * (1 - proportion));
            Volume = Math.Max(0, Volume * (1 - proportion));
            // Taking everything destroys the source and sends Delete, yet RefreshData still runs
            // afterwards and recomputes Mass and Volume from the remaining moles.
            if (Mass <= 0 || Volume <= 0)
            {
                OnDestroy();
            }
            RefreshData();
            base_CGPart.RefreshData();
            return base_CGPart;
        }
        /// <summary>预测反应放热</summary>
        public double CalReactHeatAmount(string inChi, PhysicalType phyType, double mol)
        {
            // An estimate only, with no state change: mol times the form's bondEnergy, or 0 when
            // the matter is absent. Example: 0.5 mol at bondEnergy 400 gives 200.
            ChemicalMatter mat = FindMatter(inChi, phyType);
            if (mat == null)
            {
                return 0;
            }
            return mol * mat.GetForm().Record.bondEnergy;
        }
        #endregion

        #region 克隆功能
        /// <summary>
        /// With isNewGuid false the clone shares this Guid. Matters are cloned and filed by
        /// InitMatters under the same ArtType, and its RefreshData recomputes Mass, Volume, Density
        /// and the flags from the cloned matters.
        /// </summary>
        public BaseArtifact Clone(bool isNewGuid)
        {
            // Flags that have a private setter can only be set here because this code is inside
            // the class. The fire state is copied again after the matters are added, so a
            // burning clone with flammable matter stays burning.
            BaseArtifact base_Clone = new BaseArtifact(isNewGuid ? System.Guid.NewGuid().ToString() : Guid, ArtType)
            {
                CnName = CnName,
                EnName = EnName,
                PhyType = PhyType,
                ShType = ShType,
                Density = Density,
                Mass = Mass,
                Mole = Mole,
                Volume = Volume,
                Temperature = Temperature,
                SpecHeatCoefficient = SpecHeatCoefficient,
                IsOnFire = IsOnFire,
                IsColloid = IsColloid,
                IsFlammable = IsFlammable,
                IsBleachability = IsBleachability
            };
            List<ChemicalMatter> newmats = new List<ChemicalMatter>();
            foreach (ChemicalMatter mat in matters)
                newmats.Add(mat.Clone());
            base_Clone.InitMatters(newmats);
            base_Clone.is_OnFire = IsOnFire && base_Clone.IsFlammable;
            return base_Clone;
        }
        #endregion
        //溶解系统
        private class Solution
        {
            /// <summary>
            /// One solvent per Solution, set by the constructor; Remove can clear it to null, and
            /// FindSolution skips such Solutions.
            /// </summary>
            public SolventMatter solvent;
            /// <summary>
            /// Solutes in this solvent; Add keeps one entry per InChI by merging moles.
            /// </summary>
            public List<SoluteMatter> solutes = new List<SoluteMatter>();

            /// <summary>
            /// Starts with no solutes, so IsIntegrity stays false until a solute is added.
            /// </summary>
            public Solution(SolventMatter solvent)
            {
                this.solvent = solvent;
            }

            public Solution(List<ChemicalMatter> newmatters)
            {
                for (int i = newmatters.Count - 1; i >= 0; --i)
                {
                    if (newmatters[i] is SolventMatter)
                    {
                        if (solvent != null)
                            throw new Exception("Solution contents error: there is no solvent exists.");
                        solvent = newmatters[i] as SolventMatter;
                    }
                    else if (newmatters[i] is SoluteMatter)
                    {
                        solutes.Add(newmatters[i] as SoluteMatter);
                    }
                    else
                        throw new Exception("Solution contents error: there exist non solution matter.");
                }
                if (solvent == null)
                    throw new Exception("Solution contents error: solution matter is incomplete.");
            }

            /// <summary>
            /// Returns true when the solvent itself was cleared or a solute entry was found and
            /// removed, and false for any other matter. RemoveMatter uses false to fall back to
            /// pureMatters.
            /// </summary>
            public bool Remove(ChemicalMatter cmatter)
            {
                if (solvent == cmatter)
                {
                    solvent = null;
                    return true;
                }
                else if (cmatter is SoluteMatter)
                    return solutes.Remove(cmatter as SoluteMatter);
                return false;
            }

            /// <summary>
            /// Null gives false. A solute whose InChI is already present adds its moles to the
            /// existing entry, and the passed object is not stored; otherwise it is appended. In
            /// both cases true is returned.
            /// </summary>
            public bool Add(SoluteMatter cmatter)
            {
                if (cmatter == null)
                    return false;
                foreach (SoluteMatter mat in solutes)
                {
                    if (mat.inchi == cmatter.inchi)
                    {
                        mat.mol += cmatter.mol;
                        return true;
                    }
                }
                solutes.Add(cmatter);
                return true;
            }

            public void Mix(Solution solution)
            {
                //增加溶质
                for (int i = solution.solutes.Count - 1; i >= 0; --i)
                {
                    SoluteMatter mis = solution.solutes[i];
                    SoluteMatter sur = GetSolute(mis.inchi);
                    if (sur != null)
                        sur.mol += mis.mol;
                    else
                        solutes.Add(mis);
                }
            }

            /// <summary>
            /// Returns 0 when the solute is not in this Solution.
            /// </summary>
            public double GetMole(string soluteInchi)
            {
                SoluteMatter solute = GetSolute(soluteInchi);
                if (solute != null)
                    return solute.mol;
                return 0;
            }

            /// <summary>
            /// Returns the first solute with that InChI, or null.
            /// </summary>
            public SoluteMatter GetSolute(string soluteInchi)
            {
                foreach (SoluteMatter solute in solutes)
                    if (solute.inchi == soluteInchi)
                        return solute;
                return null;
            }

            /// <summary>
            /// Mass of the named solute plus soluteExtraMass per 100 of solvent mass, rounded to 12
            /// places. Example: solvent 5 mol × relMass 20 = 100, solute 0.5 mol × relMass 60 = 30,
            /// and extra 6 give (30 + 6) × 100 / 100 = 36. An absent solute counts as 0, so only
            /// the extra mass counts.
            /// </summary>
            public double GetSolubility(string soluteInchi, double soluteExtraMass = 0)
            {
                double amount = 0;
                double mass = (solvent.mol * solvent.GetChemical().Record.relMass);
                foreach (SoluteMatter solute in solutes)
                {
                    if (solute.inchi == soluteInchi)
                        amount = solute.mol * solute.GetChemical().Record.relMass;
                }
                return Math.Round((amount + soluteExtraMass) * 100 / mass, 12);
            }

            /// <summary>
            /// A Solution counts as complete only with a solvent and at least one solute;
            /// CheckArtType relies on this to switch the artifact to Solution.
            /// </summary>
            public bool IsIntegrity
            {
                get
                {
                    return solvent != null && solutes.Count >= 1;
                }
            }
        }
    }
}
