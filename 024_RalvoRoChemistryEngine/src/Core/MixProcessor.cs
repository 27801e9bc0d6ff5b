/*
 * Combines the drugs held in one container each frame and drives the phenomena and heat that
 * mixing produces. Update first merges artifacts of identical composition, then sorts the
 * container's artifacts into powder, smog, liquid and gas groups and blends each group into a
 * leading member, weighting temperature by mass or volume; liquids are blended only within
 * miscible subgroups. Miscibility queries also start, swap and time before-shake, after-shake and
 * after-calm phenomena held in dictionaries keyed by phenomenon id. A solute diluted past a rule's
 * minimum fraction queues heat that later frames pass to the environment, and can add product
 * matter. Start must run first, because it resolves the container and loads the rule caches that
 * everything else reads.
 */
using System;
using System.Collections.Generic;
using RalvoRo.ChemistryEngine.Artifact;
using RalvoRo.ChemistryEngine.Common;
using RalvoRo.ChemistryEngine.Data;

namespace RalvoRo.ChemistryEngine.Core
{
    /// <summary>
    /// 混合排水阀、加入、倾倒药品时发生的化学反应
    /// </summary>
    internal class MixProcessor : EngineProcessor
    {
        /// <summary>
        /// 震荡前现象
        /// </summary>
        private Dictionary<string, int> beforeShakePhens = new Dictionary<string, int>();

        /// <summary>
        /// 震荡后现象
        /// </summary>
        private Dictionary<string, int> afterShakePhens = new Dictionary<string, int>();

        /// <summary>
        /// 静置时显示对应静置时间的现象
        /// </summary>
        private Dictionary<string, int> afterCalmPhens = new Dictionary<string, int>();

        /// <summary>
        /// 静置现象的计时器
        /// </summary>
        private Dictionary<string, PhenomenonRecord> afterCalmPhenRecord = new Dictionary<string, PhenomenonRecord>();

        /// <summary>
        /// 稀释现象计时器
        /// </summary>
        private Dictionary<string, PhenomenonRecord> dilutionPhenRecord = new Dictionary<string, PhenomenonRecord>();

        /// <summary>
        /// 稀释生热计时器
        /// </summary>
        private Dictionary<int, DilutionHeatRecord> dilutionHeatRecord = new Dictionary<int, DilutionHeatRecord>();

        /// <summary>现象记录</summary>
        private class PhenomenonRecord
        {
            /// <summary>
            /// Rule phenomenon whose display this record times; its id is also the key under which
            /// the record is stored.
            /// </summary>
            public PhenomenonExpression phenomenon;
            /// <summary>
            /// Timer data, replaced as a whole through UpdatePhenTime rather than edited field by
            /// field.
            /// </summary>
            public PhenTime phenTime ;
            /// <summary>
            /// Id of the rule that produced the phenomenon; CheckPhenomenonChange uses it to end
            /// the after-shake phenomena of the same rule.
            /// </summary>
            public int ruleID;

            public PhenomenonRecord(PhenomenonExpression phenomenon, PhenTime phenTime, int ruleID)
            {
                this.phenomenon = phenomenon;
                this.phenTime = phenTime;
                this.ruleID = ruleID;
            }

            public void UpdatePhenTime(PhenTime phenTime)
            {
                this.phenTime = phenTime;
            }
        }
        
        
        /// <summary>稀释生热记录</summary>
        private class DilutionHeatRecord
        {
            /// <summary>
            /// Heat still waiting to be passed to the environment; CheckDilutionUpdate drains it
            /// each frame and drops the record once it is zero or below.
            /// </summary>
            public double heatAmount;
            public int ruleID;
            public DilutionHeatRecord(double heatAmount,int ruleID)
            {
                this.heatAmount = heatAmount;
                this.ruleID = ruleID;
            }

            /// <summary>
            /// Adds heat; a negative argument drains it, as CheckDilutionUpdate does with each
            /// frame's transferred share.
            /// </summary>
            public void ApoundHeat(double heat)
            {
                heatAmount += heat;
            }
        }

        /// <summary>稀释配方-物质记录</summary>
        private class DilutionMatterRecord
        {
            /// <summary>
            /// Solute mass fraction of the first artifact in a mix group that exceeded the rule's
            /// minimum; later qualifying artifacts do not change it.
            /// </summary>
            public double fraction;
            /// <summary>
            /// Solute moles summed over every qualifying artifact in the group.
            /// </summary>
            public double mole;
            public DilutionMatterRecord(double fraction,double mole)
            {
                this.fraction = fraction;
                this.mole = mole;
            }
        }
        
        /// <summary>
        /// startTime holds DateTime.Now.Ticks as a double, and the other fields are seconds,
        /// compared against elapsed ticks divided by TimeSpan.TicksPerSecond.
        /// </summary>
        private class PhenTime
        {
            public double startTime;
            public double calmTime;
            public double duration;
            public double stirDuration;

            /// <summary>
            /// Calm-timer form used by after-calm records: the phenomenon is shown once calmTime
            /// seconds have passed.
            /// </summary>
            public PhenTime(double startTime, double calmTime)
            {
                this.startTime = startTime;
                this.calmTime = calmTime;
            }
            /// <summary>
            /// Duration form used by dilution records: the phenomenon ends after duration seconds,
            /// or after stirDuration once stirring is seen.
            /// </summary>
            public PhenTime(double startTime,double duration,double stirDuration)
            {
                this.startTime = startTime;
                this.duration = duration;
                this.stirDuration = stirDuration;
            }
        }

            
        /// <summary>药品容器</summary>
        private ContainerProcessor container;
        /// <summary>混溶规则缓存</summary>
        private List<ChemLiquidMixRuleData> miscibleDatas ;
        /// <summary>不相混溶规则缓存</summary>
        private List<ChemLiquidMixRuleData> immiscibleDatas ;

        /// <summary>
        /// Dilution rules keyed by rule id, taken from the rule store as is; MixLiquidsFrom and
        /// CheckDilutionUpdate index it with ids that come from its own values.
        /// </summary>
        private Dictionary<int, ChemLiquidDilutionRuleData> dilutionDatas;
        
        /// <summary>
        /// Reusable grouping buffers, cleared at the start of each MixArtifacts call; MixLiquids
        /// consumes the liquid buffer by removing items from it.
        /// </summary>
        private List<BaseArtifact> powderArtifacts = new List<BaseArtifact>();
        private List<BaseArtifact> smogArtifacts = new List<BaseArtifact>();
        private List<BaseArtifact> liquidArtifacts = new List<BaseArtifact>();
        private List<BaseArtifact> gasArtifacts = new List<BaseArtifact>();

        /// <summary>
        /// 温度四舍五入后精确到的小数位
        /// </summary>
        private const int TempDigits = 10;

        /// <summary>
        /// 稀释配方物质百分比最小值
        /// </summary>
        private const double DilutionThreshold = 1e-06;

        /// <summary>初始化处理器</summary>
        public override void Start()
        {
            // Without a container there is nothing to mix, so the processor turns itself off and
            // skips loading the rules.
            container = EgnObject.GetComponent<ContainerProcessor>();
            if (container == null)
            {
                Logger.LogError("MixProcessor disabled because Container is null");
                Enabled = false;
                return;
            }
            
            LoadLiquidMixDatas();
        }

        /// <summary>每帧更新，执行药品混合</summary>
        public override void Update(double speedRate)
        {
            // Merging runs before mixing, so identical artifacts are combined without miscibility
            // checks or dilution; phenomenon and heat timers advance only after this frame's
            // mixing has registered new ones.
            MergeIfNeed();
            MixArtifacts(container.GetAllArtifacts());
            CheckPhenomenonChange();
            CheckDilutionUpdate(speedRate);
        }
        /// <summary>将物品里的药品进行化学混合，不同状态的药品要提前分好组，否则会引起化学混合错误，但同时要考虑气体药品</summary>
        public void MixArtifacts(List<BaseArtifact> artifacts)
        {
            if (artifacts == null || artifacts.Count <= 1)
            {
                return;
            }

            powderArtifacts.Clear();
            smogArtifacts.Clear();
            liquidArtifacts.Clear();
            gasArtifacts.Clear();
            for (int i = 0; i < artifacts.Count; i++)
            {
                var cur = artifacts[i];
                // Each artifact goes to at most one group; a solid whose shape is none of powder,
                // smog or suspension is left out and not mixed this frame.
                switch (cur.ArtType)
                {
                    case ArtifactType.Gas:
                    case ArtifactType.GasMixture:
                        gasArtifacts.Add(cur);
                        break;
                    case ArtifactType.Liquid:
                    case ArtifactType.LiquidMixture:
                    case ArtifactType.Solution:
                        liquidArtifacts.Add(cur);
                        break;
                    case ArtifactType.Solid:
                    case ArtifactType.SolidMixture:
                        if (cur.ShType == ShapeType.Powder)
                        {
                            powderArtifacts.Add(cur);
                        }
                        else if (cur.ShType == ShapeType.Smog)
                        {
                            smogArtifacts.Add(cur);
                        }
                        else if (cur.ShType == ShapeType.Suspension)
                        {
                            // Suspended solids are mixed along with liquids, which is how
                            // MixLiquidsFrom later sees the suspension shape.
                            liquidArtifacts.Add(cur);
                        }
                        break;
                }
            }

            // Groups never mix with each other; each call blends only within its own group.
            MixPowders(powderArtifacts);

            MixSmogs(smogArtifacts);

            MixLiquids(liquidArtifacts);

            MixGases(gasArtifacts);
        }

        /// <summary> 找到最中可以相互混溶的组别进行混合，找不到相互混溶的组别则不进行混合</summary>
        private void MixLiquids(List<BaseArtifact> liquidArtifacts)
        {
            if (liquidArtifacts == null || liquidArtifacts.Count <= 1)
            {
                return;
            }

            // Each pass removes at least the first artifact inside FindMiscibleArts, so the loop
            // ends; e.g. liquids A, B, C where only A and C are miscible give the group [A, C] on
            // the first pass, leaving [B], which ends the loop unmixed.
            while (liquidArtifacts.Count > 1)
            {
                var m = FindMiscibleArts(liquidArtifacts);
                // A null result means the first artifact matched nothing; it has already been
                // dropped from the list and stays unmixed.
                if (m != null && m.Count > 1)
                {
                    MixLiquidsFrom(m);
                }
            }
        }

        private void MixGases(List<BaseArtifact> gasArtifacts)
        {
            if (gasArtifacts == null || gasArtifacts.Count <= 1)
            {
                return;
            }

            // The first gas absorbs all the others, which is why the loop below stops before index
            // 0.
            var art = gasArtifacts[0];
            double totalTemp = 0;
            double totalVolume = 0;
            bool isOnFire = false;
            // Temperature is a volume-weighted mean: 2 L at 300 and 1 L at 330 give (600 + 330) /
            // 3 = 310.
            totalTemp += art.Temperature * art.Volume;
            totalVolume += art.Volume;
            isOnFire |= art.IsOnFire;
            for (int i = gasArtifacts.Count - 1; i > 0; i--)
            {
                var curArt = gasArtifacts[i];
                totalTemp += curArt.Temperature * curArt.Volume;
                totalVolume += curArt.Volume;
                isOnFire |= curArt.IsOnFire;
                art.MixGas(curArt);
                // OnMixed is called on each absorbed artifact after its content has been taken
                // into the first one.
                curArt.OnMixed();
            }

            art.ChangeArtType(ArtifactType.GasMixture);
            var temp = totalTemp / totalVolume;
            // A total volume of zero gives 0 / 0 = NaN; the mix then falls back to the normal
            // temperature instead of storing NaN.
            if (double.IsNaN(temp))
            {
                Logger.LogError("混合气体药品时计算温度异常：温度计算结果为NaN, 药品总体温度{0}，药品总体积{1}",totalTemp,totalVolume);
                art.Temperature = Constants.TEMPERATURE_NORMAL;
            }
            else
            {
                // Rounding to TempDigits decimals keeps accumulated floating-point noise out of
                // the stored temperature.
                art.Temperature = Math.Round(temp, TempDigits);
            }

            art.IsOnFire = isOnFire;
            art.ShType = ShapeType.None;
        }
        /// <summary>将一组粉末相互之间进行混合，粉末混合需要保留下每种粉末的质量占比</summary>
        private void MixPowders(List<BaseArtifact> powderArtifacts)
        {
            if (powderArtifacts == null || powderArtifacts.Count <= 1)
            {
                return;
            }

            // Powders are averaged by mass rather than volume; otherwise the steps match MixGases,
            // with the first powder absorbing the rest.
            var art = powderArtifacts[0];
            double totalTemp = 0;
            double totalMass = 0;
            bool isOnFire = false;
            totalTemp += art.Temperature * art.Mass;
            totalMass += art.Mass;
            isOnFire |= art.IsOnFire;
            for (int i = powderArtifacts.Count - 1; i > 0; i--)
            {
                var curArt = powderArtifacts[i];
                totalTemp += curArt.Temperature * curArt.Mass;
                totalMass += curArt.Mass;
                isOnFire |= curArt.IsOnFire;
                art.MixPowder(curArt);
                curArt.OnMixed();
            }

            // The result is a solid mixture that keeps the powder shape, so it is grouped with
            // powders again next frame.
            art.ChangeArtType(ArtifactType.SolidMixture);
            var temp = totalTemp / totalMass;
            if (double.IsNaN(temp))
            {
                Logger.LogError("混合粉末药品时计算温度异常：温度计算结果为NaN, 药品总体温度{0}，药品总质量{1}",totalTemp,totalMass);
                art.Temperature = Constants.TEMPERATURE_NORMAL;
            }
            else
            {
                art.Temperature = Math.Round(temp, TempDigits);
            }
            art.IsOnFire = isOnFire;
            art.ShType = ShapeType.Powder;
        }
        /// <summary> 混合多组烟体药品 </summary>
        private void MixSmogs(List<BaseArtifact> smogArtifacts)
        {
            if (smogArtifacts == null || smogArtifacts.Count <= 1)
            {
                return;
            }

            // Smogs are blended by mass like powders; the result is typed as a solid mixture and
            // keeps the smog shape.
            var art = smogArtifacts[0];
            double totalTemp = 0;
            double totalMass = 0;
            bool isOnFire = false;
            totalTemp += art.Temperature * art.Mass;
            totalMass += art.Mass;
            isOnFire |= art.IsOnFire;
            for (int i = smogArtifacts.Count - 1; i > 0; i--)
            {
                var curArt = smogArtifacts[i];
                totalTemp += curArt.Temperature * curArt.Mass;
                totalMass += curArt.Mass;
                isOnFire |= curArt.IsOnFire;
                art.MixSmog(curArt);
                curArt.OnMixed();
            }

            art.ChangeArtType(ArtifactType.SolidMixture);
            var temp = totalTemp / totalMass;
            if (double.IsNaN(temp))
            {
                Logger.LogError("混合粉末药品时计算温度异常：温度计算结果为NaN, 药品总体温度{0}，药品总质量{1}",totalTemp,totalMass);
                art.Temperature = Constants.TEMPERATURE_NORMAL;
            }
            else
            {
                art.Temperature = Math.Round(temp, TempDigits);
            }

            art.IsOnFire = isOnFire;
            art.ShType = ShapeType.Smog;
        }

        /// <summary>合并物质组成相同的药品</summary>
        private void MergeIfNeed()
        {
            // Each pair i < j of the container's artifacts is compared once.
            var arts = container.GetAllArtifacts();
            if (arts.Count < 2)
            {
                return;
            }
            for (var i = 0; i < arts.Count; i++)
            {
                var cur = arts[i];
                if (cur.ArtType == ArtifactType.Solid || cur.ArtType == ArtifactType.SolidMixture)
                {
                    if (cur.ShType != ShapeType.Powder || cur.ShType != ShapeType.Smog)
                    {
                        continue;
                    }
                }

                for (var j = i + 1; j < arts.Count; j++)
                {
                    var other = arts[j];
                    // Candidates must agree on artifact type, shape and matter count and hold at
                    // least one matter; e.g. two liquids each holding the same two matters pass,
                    // while a liquid with an extra trace matter does not.
                    if (cur.ArtType == other.ArtType &&
                        cur.ShType == other.ShType &&
                        cur.Matters.Count == other.Matters.Count &&
                        cur.Matters.Count != 0)
                    {
                        bool sameMatter = true;
                        // With equal counts, finding each matter of cur in other by inchi and
                        // physical type shows the two hold the same matters; amounts are not
                        // compared.
                        foreach (var m in cur.Matters)
                        {
                            var otherMatter = other.FindMatter(m.inchi, m.phyType);
                            if (otherMatter == null)
                            {
                                sameMatter = false;
                                break;
                            }
                        }

                        // Two solutions of the same matters still stay apart when, for any
                        // dilution rule, their solute fractions differ by more than 0.00001 and
                        // either exceeds the rule's minimum; e.g. 0.9 and 0.3 with a minimum of
                        // 0.6 block the merge, so mixing happens in MixLiquidsFrom, where dilution
                        // heat is computed.
                        if (cur.PhyType == PhysicalType.Solution && other.PhyType == PhysicalType.Solution)
                        {
                            foreach (var d in dilutionDatas.Values)
                            {
                                if (d.Solution != null && d.DilutionHeat != null)
                                {
                                    double f1 = GetMatterMassFraction(other, d.Solution.solute, d.Solution.solvent,
                                        out var mA1);
                                    double f2 = GetMatterMassFraction(cur, d.Solution.solute, d.Solution.solvent,
                                        out var mA2);
                                    if (Math.Abs(f1 - f2) > 0.00001)
                                    {
                                        if (f1 > d.DilutionHeat.minMassFraction || f2 > d.DilutionHeat.minMassFraction)
                                        {
                                            sameMatter = false;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        
                        if (sameMatter)
                        {
                            // cur takes in other's content and keeps burning if either one was on
                            // fire.
                            cur.MergeArtifact(other);
                            other.OnMixed();
                            cur.IsOnFire |= other.IsOnFire;
                        }
                    }
                }
            }
        }

        /// <summary>将稀释规则拆分</summary>
        private void LoadLiquidMixDatas()
        {
            // Rules are split once at start, so each miscibility query scans miscible rules first
            // and immiscible rules second.
            miscibleDatas = new List<ChemLiquidMixRuleData>();
            immiscibleDatas = new List<ChemLiquidMixRuleData>();
            foreach (var d in ChemDataInstance.Instance.LiquidMixRuleInstance.LiquidMixRules)
            {
                if (d.Record.isMiscible)
                {
                    miscibleDatas.Add(d);    
                }
                else
                {
                    immiscibleDatas.Add(d);
                }
            }

            dilutionDatas = ChemDataInstance.Instance.LiquidDilutionRuleInstance.LiquidilutionRuleDict;
        }

        /// <summary>查询a和b是否可以相互混溶</summary>
        private bool CheckMiscible(string inchiF, string inchiS)
        {
            // A matter is always miscible with itself; no rule is consulted and no phenomenon is
            // triggered.
            if (inchiF == inchiS)
            {
                return true;
            }
            
            // The first miscible rule naming both matters decides: its conditions, checked against
            // the whole container, must all hold.
            foreach (var d in miscibleDatas)
            {
                if (d.LiquidPair.Contains(inchiF) && d.LiquidPair.Contains(inchiS))
                {
                    var r = true;
                    if (d.Conditions != null && d.Conditions.Length > 0)
                    {
                        foreach (var c in d.Conditions)
                        {
                            if (!ConditionAnalyzer.MatchConditions(c,container.GetAllArtifacts(),container))
                            {
                                r = false;
                            }
                        }
                    }
                    // Phenomena are handled as a side effect of the query, whether or not the
                    // conditions held, so every miscibility check can start or end displayed
                    // effects.
                    DealMixPhenomenons(d);
                    return r;
                }
            }

            foreach (var d in immiscibleDatas)
            {
                if (d.LiquidPair.Contains(inchiF) && d.LiquidPair.Contains(inchiS))
                {
                    DealMixPhenomenons(d);
                    return false;
                }
            }
            // A pair named by no rule counts as miscible.
            return true;
        }

        private bool CheckMiscible(BaseArtifact artifactF, BaseArtifact artifactS)
        {
            if (artifactF == null || artifactF.Matters == null || artifactF.Matters.Count == 0)
                return false;
            if (artifactS == null || artifactS.Matters == null || artifactS.Matters.Count == 0)
                return false;
            // Every matter of one artifact must be miscible with every matter of the other; e.g.
            // artifacts with 2 and 3 matters lead to up to 6 pair queries, stopping at the first
            // immiscible pair. Null or empty artifacts are never miscible.
            foreach (var matterF in artifactF.Matters)
            {
                foreach (var matterS in artifactS.Matters)
                {
                    if (!CheckMiscible(matterF.inchi, matterS.inchi))
                    {
                        return false;
                    }   
                }
            }
            return true;
        }

        /// <summary> 找到容器中可以相互混溶的一组物品 </summary>
        private List<BaseArtifact> FindMiscibleArts(List<BaseArtifact> artifactList)
        {
            if (artifactList == null || artifactList.Count <= 1)
            {
                return null;
            }

            var result = new List<BaseArtifact>();
            // The first artifact is removed from the list before scanning, so even when nothing
            // matches, the caller's list shrinks and its loop cannot repeat forever.
            var mainArtifact = artifactList[0];

            // 该物品只和自己混合，返回null防止死循环
            artifactList.RemoveAt(0);
            // Members are checked only against the first artifact, not against each other; i--
            // undoes the shift caused by RemoveAt so that the next item is not skipped.
            for (int i = 0; i < artifactList.Count; i++)
            {
                var curArtf = artifactList[i];
                if (CheckMiscible(mainArtifact, curArtf))
                {
                    result.Add(curArtf);
                    artifactList.RemoveAt(i);
                    i--;
                }
            }

            if (result.Count > 0)
            {
                // The first artifact is put back at index 0 so that MixLiquidsFrom blends the
                // group into it.
                result.Insert(0, mainArtifact);
                return result;
            }

            return null;
        }

        /// <summary> 混合一组相互之间可以混溶的液体 </summary>
        private void MixLiquidsFrom(List<BaseArtifact> liquidArtifacts)
        {
            if (liquidArtifacts == null || liquidArtifacts.Count <= 1)
            {
                return;
            }

            //循环前记录
            double totalTemp = 0;
            double totalVolume = 0;
            bool isOnFire = false;
            ShapeType shType = ShapeType.None;
            var dilutionFractions = new Dictionary<int, DilutionMatterRecord>();
            // Totals and dilution inputs are gathered before any blending, while each artifact
            // still has its own composition; after mixing only the combined fractions can be read.
            foreach (var art in liquidArtifacts)
            {
                totalTemp += art.Temperature * art.Volume;
                totalVolume += art.Volume;
                isOnFire |= art.IsOnFire;
                // The mix is a suspension if any member is one; otherwise its shape is set to
                // none.
                if (art.ShType == ShapeType.Suspension)
                {
                    shType = ShapeType.Suspension;
                }

                foreach (var d in dilutionDatas.Values)
                {
                    if (d.Solution != null && d.DilutionHeat != null)
                    {
                        double matAMole = 0;
                        var matterFraction = GetMatterMassFraction(art, d.Solution.solute, d.Solution.solvent,
                            out matAMole);
                        // Only solutions above the rule's minimum fraction count toward dilution;
                        // e.g. with a minimum of 0.6, artifacts at 0.95 (1 mol) and 0.8 (0.5 mol)
                        // record fraction 0.95 and 1.5 mol, while one at 0.4 is ignored.
                        if (matterFraction != 0 && matterFraction > d.DilutionHeat.minMassFraction)
                        {
                            if (dilutionFractions.ContainsKey(d.Record.ruleId))
                            {
                                dilutionFractions[d.Record.ruleId].mole += matAMole;
                            }
                            else
                            {
                                dilutionFractions.Add(d.Record.ruleId, new DilutionMatterRecord(matterFraction,matAMole));
                            }
                        }
                    }
                }
            }

            //混合
            var mainArt = liquidArtifacts[0];
            
            for (int i = liquidArtifacts.Count - 1; i > 0; i--)
            {
                var curArt = liquidArtifacts[i];
                mainArt.MixLquid(curArt);
                curArt.OnMixed();
            }

            //更新属性
            if (mainArt != null)
            {
                var temp = totalTemp / totalVolume;
                if (double.IsNaN(temp))
                {
                    Logger.LogError("混合液体药品时计算温度异常：温度计算结果为NaN, 药品总体温度{0}，药品总体积{1}",totalTemp,totalVolume);
                    mainArt.Temperature = Constants.TEMPERATURE_NORMAL;
                }
                else
                {
                    mainArt.Temperature = Math.Round(temp, TempDigits);
                }

                mainArt.IsOnFire = isOnFire;
                
                mainArt.ShType = shType;
                // Fractions are read again from the blended artifact; a rule whose solute is
                // absent gives 0 and is left out.
                var curSolutionFractions = new Dictionary<int, double>();
                
                foreach (var d in dilutionDatas.Values)
                {
                    if (d.Solution != null && d.DilutionHeat != null)
                    {
                        double matAMol = 0;
                        var matterFraction = GetMatterMassFraction(mainArt, d.Solution.solute, d.Solution.solvent,
                            out matAMol);
                        if (matterFraction != 0)
                        {
                            curSolutionFractions.Add(d.Record.ruleId, matterFraction);
                        }
                    }
                }

                //稀释
                foreach (var r in curSolutionFractions)
                {
                    var ruleID = r.Key;
                    
                    // Dilution applies only when the fraction dropped by more than
                    // DilutionThreshold from the value recorded before mixing.
                    if (dilutionFractions.ContainsKey(ruleID) && dilutionFractions[ruleID].fraction - r.Value > DilutionThreshold)
                    {
                        var d = dilutionDatas[ruleID];
                        
                        if (d.DilutionHeat != null)
                        {
                            // Heat counts only the drop down to the rule's minimum: a recorded
                            // 0.95 with 1.5 mol, a new fraction of 0.5 and a minimum of 0.6 give
                            // (0.95 - 0.6) * 1.5 * moleHeat = 0.525 * moleHeat.
                            double heat = (dilutionFractions[ruleID].fraction 
                                           - Math.Max(r.Value, d.DilutionHeat.minMassFraction)) 
                                          * dilutionFractions[ruleID].mole * d.DilutionHeat.moleHeat;
                            
                            // Heat from repeated dilutions under one rule accumulates in a single
                            // record that CheckDilutionUpdate releases gradually.
                            if (dilutionHeatRecord.ContainsKey(ruleID))
                            {
                                dilutionHeatRecord[ruleID].ApoundHeat(heat);
                            }
                            else
                            {
                                dilutionHeatRecord.Add(ruleID,new DilutionHeatRecord(heat,ruleID));
                            }

                            //生成新物品
                            if (d.ReactFormula != null && d.ReactFormula.Length != 0)
                            {
                                foreach (var react in d.ReactFormula)
                                {
                                    if (react != null)
                                    {
                                        if (react.reactant != null && react.product != null)
                                        {
                                            // The same fraction drop, scaled by moleReact, sets
                                            // the reacted moles; a product is created only when
                                            // DecreaseMatter returns a positive amount, and with
                                            // that amount.
                                            var deltaMole = (dilutionFractions[ruleID].fraction 
                                                             - Math.Max(r.Value, d.DilutionHeat.minMassFraction)) 
                                                            * dilutionFractions[ruleID].mole * react.moleReact;
                                            var smallMole = mainArt.DecreaseMatter(react.reactant.name, react.reactant.type,
                                                deltaMole);
                                            if (smallMole > 0)
                                            {
                                                CreateNewArtifact(react.product.name, react.product.type, smallMole);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        //生成新现象
                        if (d.Phenomenons != null)
                        {
                            foreach (var p in d.Phenomenons)
                            {
                                //将生成的现象放入现象器并记录计时
                                if (CheckPhenConditions(p))
                                {
                                    // A phenomenon that is already running only gets a fresh
                                    // timer; a new one is also shown through the container.
                                    if (dilutionPhenRecord.ContainsKey(p.id))
                                    {
                                        dilutionPhenRecord[p.id].UpdatePhenTime(new PhenTime(DateTime.Now.Ticks,p.duration,p.stirDuration));
                                    }
                                    else
                                    {
                                        dilutionPhenRecord.Add(p.id,new PhenomenonRecord(p,new PhenTime(DateTime.Now.Ticks,p.duration,p.stirDuration),d.Record.ruleId));

                                        container.NotifyAdditionalPhen(p, null);
                                    }
                                }
                            }
                        }
                    }
                }
                
            }
        }


        /// <summary> 检查预混现象是否有改变，如果现象发生改变则结束现象旧现象并触发新现象 </summary>
        private void CheckPhenomenonChange()
        {
            // While the container is shaken, before-shake phenomena and any after-calm phenomena
            // already shown are ended; pending calm timers are kept.
            if (container.Environment.IsShock)
            {
                if (beforeShakePhens.Count > 0)
                {
                    foreach (var p in beforeShakePhens.Keys)
                    {
                        container.FinishAdditionalPhen(p);
                    }
                    beforeShakePhens.Clear();
                }

                if (afterCalmPhens.Count > 0)
                {
                    foreach (var p in afterCalmPhens.Keys)
                    {
                        container.FinishAdditionalPhen(p);
                    }
                    afterCalmPhens.Clear();
                }
            }
            else
            {
                if (afterCalmPhenRecord.Count > 0)
                {
                    foreach (var c in afterCalmPhenRecord.Values)
                    {
                        if (!afterCalmPhens.ContainsKey(c.phenomenon.id))
                        {
                            //在非预混现象状态下计算计时器,当前静置时间已超过计时器所需时间，停止预混现象显示
                            if ((DateTime.Now.Ticks - c.phenTime.startTime) / TimeSpan.TicksPerSecond >= c.phenTime.calmTime)
                            {
                                // Keys are collected first because removing from afterShakePhens
                                // while enumerating its keys would throw.
                                List<string> finishPhen = new List<string>();

                                foreach (var s in afterShakePhens.Keys)
                                {
                                    if (afterShakePhens[s] == c.ruleID)
                                    {
                                        finishPhen.Add(s);
                                        container.FinishAdditionalPhen(s);
                                    }
                                }

                                foreach (var s in finishPhen)
                                {
                                    afterShakePhens.Remove(s);
                                }
                                
                                afterCalmPhens.Add(c.phenomenon.id,c.ruleID);
                                container.NotifyAdditionalPhen(c.phenomenon, null);
                            }
                        }
                    }

                    // Timers whose phenomenon is now shown are dropped after the loop, because
                    // afterCalmPhenRecord was being enumerated.
                    foreach (var k in afterCalmPhens.Keys)
                    {
                        afterCalmPhenRecord.Remove(k);
                    }
                }
            }
        }

        /// <summary>
        /// 处理混合反应产生的现象
        /// </summary>
        private void DealMixPhenomenons(ChemLiquidMixRuleData mixData)
        {
            if (mixData == null)
            {
                return;
            }

            // The phenomenon dictionaries map phenomenon id to rule id, so one rule's before-shake
            // effects can be ended when its after-shake effects start.
            if (container.Environment.IsShock)
            {
                if (mixData.AfterShakePhen != null)
                {
                    foreach (var p in mixData.AfterShakePhen)
                    {
                        if (CheckPhenConditions(p))
                        {
                            // Starting an after-shake phenomenon ends each before-shake phenomenon
                            // of the same rule; phenomena whose conditions no longer hold are
                            // ended if shown.
                            if (!afterShakePhens.ContainsKey(p.id))
                            {
                                List<string> finishPhen = new List<string>();
                                
                                foreach (var c in beforeShakePhens.Keys)
                                {
                                    if (beforeShakePhens[c] == mixData.Record.ruleId)
                                    {
                                        finishPhen.Add(c);
                                        container.FinishAdditionalPhen(c);
                                    }
                                }

                                foreach (var s in finishPhen)
                                {
                                    beforeShakePhens.Remove(s);
                                }
                                afterShakePhens.Add(p.id,mixData.Record.ruleId);
                                container.NotifyAdditionalPhen(p, null);
                            }
                        }
                        else
                        {
                            if (afterShakePhens.Remove(p.id))
                            {
                                container.FinishAdditionalPhen(p.id);
                            }
                        }
                    }
                }

                if (mixData.AfterCalmPhen != null)
                {
                    foreach (var p in mixData.AfterCalmPhen)
                    {
                        if (CheckPhenConditions(p))
                        {
                            // A calm timer starts only once per phenomenon, at the first shake
                            // seen, so continued shaking does not restart it;
                            // CheckPhenomenonChange shows the phenomenon once calmTime has passed
                            // and the container is not being shaken.
                            if (!afterCalmPhenRecord.ContainsKey(p.id))
                            {
                                afterCalmPhenRecord.Add(p.id,
                                    new PhenomenonRecord(p, new PhenTime(DateTime.Now.Ticks,
                                        mixData.Record.calmTime), mixData.Record.ruleId));
                            }
                        }
                        else
                        {
                            // Failing conditions cancel the pending timer and end the phenomenon
                            // if it is shown.
                            afterCalmPhenRecord.Remove(p.id);
                            if (afterCalmPhens.Remove(p.id))
                            {
                                container.FinishAdditionalPhen(p.id);
                            }
                        }
                    }
                }
            }
            else
            {
                // While any calm timer is pending, before-shake phenomena are left untouched, and
                // a rule already showing an after-calm phenomenon does not show its before-shake
                // ones again.
                if (afterCalmPhenRecord.Count > 0)
                {
                    return;
                }

                if (mixData.BeforeShakePhen != null)
                {
                    if (afterCalmPhens.ContainsValue(mixData.Record.ruleId))
                    {
                        return;
                    }
                    foreach (var p in mixData.BeforeShakePhen)
                    {
                        if (CheckPhenConditions(p))
                        {
                            if (!beforeShakePhens.ContainsKey(p.id))
                            {
                                beforeShakePhens.Add(p.id,mixData.Record.ruleId);
                                container.NotifyAdditionalPhen(p, null);
                            }
                        }
                        else
                        {
                            if (beforeShakePhens.Remove(p.id))
                            {
                                container.FinishAdditionalPhen(p.id);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 查看现象配方是否满足
        /// </summary>
        private bool CheckPhenConditions(PhenomenonExpression phen)
        {
            // All conditions must hold, each checked against every artifact in the container; a
            // phenomenon with no conditions always passes.
            if (phen.conditions != null && phen.conditions.Length > 0)
            {
                bool res = true;
                foreach (var c in phen.conditions)
                {
                    if (!ConditionAnalyzer.MatchConditions(c, container.GetAllArtifacts(), container))
                    {
                        res = false;
                        break;
                    }
                }

                return res;
            }

            return true;
        }

        /// <summary>
        /// 获取目标反应物目标反应物在特定溶液中的占比
        /// </summary>
        private double GetMatterMassFraction(BaseArtifact artifact, RelativeMatter matterA,
            RelativeMatter matterB, out double matterA_Mole)
        {
            // The mole output is zeroed first, so every early return leaves a defined value.
            matterA_Mole = 0;
            if (artifact == null || matterA == null || matterB == null)
            {
                return 0;
            }

            var aMatter = artifact.FindMatter(matterA.name, matterA.type);
            if (aMatter == null)
            {
                return 0;
            }

            matterA_Mole = aMatter.mol;
            var bMatter = artifact.FindMatter(matterB.name, matterB.type);
            if (bMatter == null)
            {
                // Solute without solvent counts as fraction 1.
                return 1;
            }

            // Mass fraction of A against A plus B only, ignoring any other matters: 20 g of A and
            // 80 g of B give 20 / 100 = 0.2.
            var aGamut = aMatter.GetMass();
            return aGamut / (aGamut + bMatter.GetMass());
        }

        /// <summary>
        /// 稀释反应生热更新
        /// </summary>
        private void CheckDilutionUpdate(double speedRate)
        {
            var removeHeatKeys = new List<int>();
            foreach (var v in dilutionHeatRecord.Values)
            {
                // A record at zero or below is removed here, so a record drained to zero in one
                // frame is removed on the following frame.
                if (v.heatAmount <= 0)
                {
                    removeHeatKeys.Add(v.ruleID);  
                }
                else
                {
                    // Each frame releases heatSpeed * TimeStep * speedRate, capped at what
                    // remains; e.g. 5 left and a share of 8 pass 5 and leave 0.
                    var frameHeatAmount = dilutionDatas[v.ruleID].DilutionHeat.heatSpeed * EngineConfig.TimeStep * speedRate;
                    frameHeatAmount = Math.Min(frameHeatAmount,v.heatAmount);
                    container.Environment.TransferHeat(frameHeatAmount);
                    dilutionHeatRecord[v.ruleID].ApoundHeat(-(frameHeatAmount));
                }
            }

            // Removal waits until after the loop because the dictionary was being enumerated.
            foreach (var k in removeHeatKeys)
            {
                dilutionHeatRecord.Remove(k);
            }

            var removePhenKeys = new List<string>();
            foreach (var k in dilutionPhenRecord.Keys)
            {
                var v = dilutionPhenRecord[k];
                // Once stirring is seen, the timer switches to stirDuration while keeping the
                // original start time; the inequality check makes the switch happen only once.
                if (container.Environment.IsStir && v.phenTime.duration != v.phenTime.stirDuration)
                {
                    //装换为搅拌结束计时
                    v.UpdatePhenTime(new PhenTime(v.phenTime.startTime, v.phenTime.stirDuration, v.phenTime.stirDuration));
                }

                // Elapsed wall-clock seconds, independent of speedRate, end the phenomenon once
                // they reach the duration.
                if ((DateTime.Now.Ticks - v.phenTime.startTime) / TimeSpan.TicksPerSecond >= v.phenTime.duration)
                {
                    removePhenKeys.Add(v.phenomenon.id);
                    container.FinishAdditionalPhen(v.phenomenon.id);
                }
            }

            foreach (var k in removePhenKeys)
            {
                dilutionPhenRecord.Remove(k);
            }
        }

        private void CreateNewArtifact(string matInChi,PhysicalType phType,double mole)
        {
            var artifacts = container.GetAllArtifacts();
            // If any artifact already holds the product with the same physical type, the first
            // such artifact gains the moles and no new artifact is made.
            for(int i = 0; i < artifacts.Count; i++)
            {
                var artf = artifacts[i];
                var matter = artf.FindMatter(matInChi, phType);
                if (matter != null)
                {
                    artf.IncreaseMatter(matter.inchi, phType, mole);
                    return; 
                }
            }

            var newMatter = ChemicalMatter.Create(matInChi, phType, mole);
            var form = newMatter.GetForm();
            // The new artifact's type follows the product's physical type, and its names come from
            // the matter's form record.
            var art = new BaseArtifact(string.Empty, ArtifactTypeHelper.ToArtType(phType))
            {
                CnName = form.Record.cnName,
                EnName = form.Record.enName,
            };
            // Starts at the environment temperature, clamped to the phase boundary when the
            // product's phase would not exist there and the matching latent heat is nonzero; e.g.
            // a liquid product with boiling point 100 in a 120 environment starts at 100.
            double artfTemp = container.Environment.Temperature;
            var chem = newMatter.GetChemical();
            if (chem != null)
            {
                switch (phType)
                {
                    case PhysicalType.Solid:
                        if (artfTemp > chem.Record.meltPoint && chem.Record.heatOfMelting != 0)
                        {
                            artfTemp = chem.Record.meltPoint;
                        }
                        break;
                    case PhysicalType.Liquid:
                        if(artfTemp < chem.Record.meltPoint && chem.Record.heatOfMelting != 0)
                        {
                            artfTemp = chem.Record.meltPoint;
                        }
                        else if (artfTemp > chem.Record.boilPoint && chem.Record.heatOfBoiling != 0)
                        {
                            artfTemp = chem.Record.boilPoint;
                        }
                        break;
                    case PhysicalType.Gas:
                        if (artfTemp < chem.Record.boilPoint && chem.Record.heatOfBoiling != 0)
                        {
                            artfTemp = chem.Record.boilPoint;
                        }
                        break;
                    default:
                        break;
                }
            }
            // Matters and temperature are set before the artifact is given to the container, so it
            // arrives fully built.
            art.InitMatters(newMatter);
            art.Temperature = artfTemp;
            container.NewArtifactFromReactor(art);
        }
    }
}
