/*
 * Converts part of a matter to another physical state when the container has pending heat and an
 * artifact's temperature is at or past that matter's melting or boiling point. The amount
 * converted is limited by the remaining heat and the latent heat. Each conversion uses up part of
 * the shared pendingHeat, so later matters in the same update see less heat. Converted amounts go
 * into an existing artifact that holds the same chemical in the new state, or into a new artifact
 * handed to the container. Matching phase phenomena are then either applied as a colour change or
 * kept alive through a heartbeat map until no longer refreshed.
 */
using RalvoRo.ChemistryEngine.Artifact;
using RalvoRo.ChemistryEngine.Common;
using RalvoRo.ChemistryEngine.Data;
using RalvoRo.ChemistryEngine.Messages;

using System;
using System.Collections.Generic;

namespace RalvoRo.ChemistryEngine.Core
{
    internal class PhaseProcessor : EngineProcessor
    {
        private ContainerProcessor container;
        /// <summary>
        /// Phase phenomena per matter InChI, cached from the shared chemistry data at start.
        /// </summary>
        private Dictionary<string, ChemPhasePhenomenonData> phasePhens;

        private Dictionary<string, bool> phenHeartbeat = new Dictionary<string, bool>();
        private List<PhenomenonExpression> newPhenList = new List<PhenomenonExpression>();
        private List<string> phenKeys = new List<string>();
        /// <summary>
        /// Heat still available in the current update; it starts as the container's pure heat and
        /// each PhaseChange reduces it toward zero.
        /// </summary>
        private double pendingHeat;

        public override void Start()
        {
            container = EgnObject.GetComponent<ContainerProcessor>();
            if (container == null) { Enabled = false; Logger.LogError("PhaseProcessor is disabled : Container is not found."); return; }
            phasePhens = ChemDataInstance.Instance.PhasePhenomenonInstance.PhasePhenDict;
        }

        /// <summary>
        /// Phase changes are processed before the heartbeat check so that phenomena refreshed in
        /// this update are not finished by it.
        /// </summary>
        public override void Update(double speedRate)
        {
            CheckPhaseChange(speedRate);
            CheckPhenHeartbeat();
        }

        #region Phase -- Logic

        /// <summary> 检查相态转变 </summary>
        private void CheckPhaseChange(double speedRate)
        {
            double heatAmount = container.Environment.PureHeatAmount;
            pendingHeat = heatAmount;

            if (heatAmount == 0) return;
            // Heating: at or above boiling, solids sublimate and liquids vaporize; otherwise at or
            // above melting, solids melt. Gases and other cases are left alone.
            if (heatAmount > 0)
            {
                List<BaseArtifact> artifacts = container.GetAllArtifacts();
                for (int a = artifacts.Count - 1; a >= 0; a--)
                {
                    var artifact = artifacts[a];
                    for (int i = artifact.Matters.Count - 1; i >= 0; i--)
                    {
                        ChemicalMatter matter = artifact.Matters[i];
                        ChemChemicalData chemical = matter.GetChemical();

                        if (artifact.Temperature >= chemical.Record.boilPoint)
                        {
                            switch (matter.phyType)
                            {
                                case PhysicalType.Gas: break;
                                case PhysicalType.Solid: PhaseChange(artifact, matter, pendingHeat, PhaseType.Sublimate, PhysicalType.Gas, ShapeType.None); break;
                                case PhysicalType.Liquid: PhaseChange(artifact, matter, pendingHeat, PhaseType.Vaporize, PhysicalType.Gas, ShapeType.None); break;
                                default: break;
                            }
                        }
                        else if (artifact.Temperature >= chemical.Record.meltPoint)
                        {
                            switch (matter.phyType)
                            {
                                case PhysicalType.Solid: PhaseChange(artifact, matter, pendingHeat, PhaseType.Melt, PhysicalType.Liquid, ShapeType.None); break;
                                case PhysicalType.Gas: break;
                                case PhysicalType.Liquid: break;
                                default: break;
                            }
                        }
                    }
                }
            }
            else
            {
                // Cooling: at or below both points, gases desublimate and liquids solidify into
                // the chemical's FreezeShape; between melting and boiling, only gases liquefy.
                List<BaseArtifact> artifacts = container.GetAllArtifacts();
                for (int a = artifacts.Count - 1; a >= 0; a--)
                {
                    var artifact = artifacts[a];
                    for (int i = artifact.Matters.Count - 1; i >= 0; i--)
                    {
                        ChemicalMatter matter = artifact.Matters[i];
                        ChemChemicalData chemical = matter.GetChemical();

                        if (artifact.Temperature <= chemical.Record.boilPoint)
                        {
                            if (artifact.Temperature <= chemical.Record.meltPoint)
                            {
                                switch (matter.phyType)
                                {
                                    case PhysicalType.Gas: PhaseChange(artifact, matter, pendingHeat, PhaseType.Desublimate, PhysicalType.Solid, chemical.FreezeShape); break;
                                    case PhysicalType.Solid: break;
                                    case PhysicalType.Liquid: PhaseChange(artifact, matter, pendingHeat, PhaseType.Concrete, PhysicalType.Solid, chemical.FreezeShape); break;
                                    default: break;
                                }
                            }
                            else
                            {
                                switch (matter.phyType)
                                {
                                    case PhysicalType.Gas: PhaseChange(artifact, matter, pendingHeat, PhaseType.Liquefy, PhysicalType.Liquid, ShapeType.None); break;
                                    case PhysicalType.Solid: break;
                                    case PhysicalType.Liquid: break;
                                    default: break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// <para> 相态变换 </para>
        /// <para></para>
        /// <para> 需要考虑相态变换过后的新化学物质如何合并到已有实体中 </para>
        /// <para> 这个过程实际上属于化学反应的相态比较 只不过是反应结果还是原来的化学物质 </para>
        /// </summary>
        /// <param name="matter"> 待发生相态变换的物质 </param>
        /// <param name="heatAmount"> 发生这个相态转换的热量 正数表示相态转变吸热 负表示放热 </param>
        /// <param name="phaseType"> 相态变换类型 </param>
        /// <param name="newPhase"> 新的相态 </param>
        private void PhaseChange(BaseArtifact artifact, ChemicalMatter matter, double heatAmount, PhaseType phaseType, PhysicalType newPhase, ShapeType shape)
        {
            // Zero heat, including heat already used up by earlier matters, stops the change.
            if (artifact == null || matter == null || heatAmount == 0) return;

            ChemChemicalData chemical = matter.GetChemical();
            double phaseH = GetPhaseHeat(chemical, phaseType);
            // A latent heat of zero means this chemical has no such transition and nothing is
            // converted.
            if (phaseH == 0) return;

            // 可供转变的热量
            double trueHeatAmount = Math.Abs(heatAmount);
            // Non-crystalline matter may use only 90% of the heat.
            if (!chemical.Record.isCrystal) { trueHeatAmount *= 0.9d; }

            // Moles that the heat can convert. Example: heat 100 against a latent heat of 40 gives
            // 2.5 mol, capped at the 1 mol present.
            double changeMol = trueHeatAmount / Math.Abs(phaseH);

            // 如果相态转换消耗的热量超过该化学物质的量值时 则只够使其全部转化
            if (changeMol > matter.mol) changeMol = matter.mol;

            // phaseH has the opposite sign to the heat, and changeMol never needs more heat than
            // is available, so pendingHeat moves toward zero without changing sign. In the
            // example, -40 turns +100 into +60.
            double phaseHeat = phaseH * changeMol;
            pendingHeat += phaseHeat;

            // 将消耗的热量归还给容器
            container.Environment.TransferHeat(phaseHeat);

            // 减少转变掉的物质
            artifact.DecreaseMatter(matter.inchi, matter.phyType, changeMol);

            // 将剩余的物质 与容器中存在的其他实体相合并
            List<BaseArtifact> artifacts = container.GetAllArtifacts();
            // Any artifact in the container that already holds this chemical in the new state
            // takes the converted amount, including the source artifact itself; only the first
            // match is used.
            for (int i = 0; i < artifacts.Count; i++)
            {
                ChemicalMatter m = artifacts[i].FindMatter(matter.inchi, newPhase);
                if (m != null)
                {
                    artifacts[i].IncreaseMatter(m.inchi, newPhase, changeMol);
                    DealPhasePhens(artifact, matter, FindPhasePhens(matter.inchi, phaseType));
                    return;
                }
            }

            // 如果容器中没有对应多合并的物质则构造新实体并投递到容器执行队列
            ChemicalMatter newMatter = ChemicalMatter.Create(matter.inchi, newPhase, changeMol);
            ChemChemicalFormData form = newMatter.GetForm();
            // The new artifact takes its names from the chemical form and its temperature from the
            // source artifact; liquids and gases get ShapeType.None.
            BaseArtifact newArtifact = new BaseArtifact(string.Empty, ArtifactTypeHelper.ToArtType(newPhase)) { CnName = form.Record.cnName, EnName = form.Record.enName, ShType = shape, Temperature = artifact.Temperature };
            newArtifact.InitMatters(newMatter);
            container.NewArtifactFromReactor(newArtifact);
            DealPhasePhens(artifact, matter, FindPhasePhens(matter.inchi, phaseType));
        }

        /// <summary>
        /// Returns null when the matter has no phase data; otherwise returns the list for this
        /// transition, which may itself be null.
        /// </summary>
        private IEnumerable<PhenomenonExpression> FindPhasePhens(string matterInChI, PhaseType phaseType)
        {
            IEnumerable<PhenomenonExpression> phens = null;

            if (phasePhens.ContainsKey(matterInChI))
            {
                var pd = phasePhens[matterInChI];
                switch (phaseType)
                {
                    case PhaseType.Melt: phens = pd.MeltPhens; break;
                    case PhaseType.Concrete: phens = pd.ConcretePhens; break;
                    case PhaseType.Vaporize: phens = pd.VaporizePhens; break;
                    case PhaseType.Liquefy: phens = pd.LiquefyPhens; break;
                    case PhaseType.Sublimate: phens = pd.SublimatePhens; break;
                    case PhaseType.Desublimate: phens = pd.DesublimatePhens; break;
                    default: break;
                }
            }

            return phens;
        }

        /// <summary>
        /// Each phenomenon's conditions are checked only against the source artifact, and all must
        /// match; one without conditions always applies.
        /// </summary>
        private void DealPhasePhens(BaseArtifact artifact, ChemicalMatter matter, IEnumerable<PhenomenonExpression> phens)
        {
            if (phens == null) return;
            foreach (var phen in phens)
            {
                if (phen.conditions != null && phen.conditions.Length > 0)
                {
                    bool allow = true;
                    List<BaseArtifact> artifacts = new List<BaseArtifact>() { artifact };
                    foreach (var condition in phen.conditions)
                    {
                        if (!ConditionAnalyzer.MatchConditions(condition, artifacts, container))
                        {
                            allow = false;
                            break;
                        }
                    }

                    if (allow) AllotPhasePhen(artifact, matter, phen);
                }
                else AllotPhasePhen(artifact, matter, phen);
            }
        }

        /// <summary> 任务化某相态反应 </summary>
        private void AllotPhasePhen(BaseArtifact artifact, ChemicalMatter matter, PhenomenonExpression phen)
        {
            // 如果该相态反应是变色反应 则即时处理
            if (phen.type == PhenomenonType.Discolour)
            {
                // Colour phenomena take effect at once with the phenomenon's fixed colour.
                if (matter.color != phen.color)
                {
                    matter.color = phen.color;
                }
            }
            // 否则 将反应任务投递到到容器当前反应任务中
            else
            {
                NotifyPhasePhen(phen);
            }
        }


        /// <summary> 注册新的现象，或重置反应心跳 </summary>
        private void NotifyPhasePhen(PhenomenonExpression phen)
        {
            // An id seen before is only refreshed; a new one is queued for reporting and marked
            // alive.
            if (phenHeartbeat.ContainsKey(phen.id))
                phenHeartbeat[phen.id] = true;
            else
            {
                newPhenList.Add(phen);
                phenHeartbeat.Add(phen.id, true);
            }
        }

        /// <summary> 结束现象 </summary>
        private void FinishPhasePhen(string phenID)
        {
            container.FinishAdditionalPhen(phenID);
            phenHeartbeat.Remove(phenID);
        }

        /// <summary> 心跳检查 </summary>
        private void CheckPhenHeartbeat()
        {
            // Keys are copied first because FinishPhasePhen removes entries from the dictionary.
            // An entry left false since the previous check ends here, and a true entry is reset
            // for the next round.
            phenKeys.AddRange(phenHeartbeat.Keys);
            for (int i = phenKeys.Count - 1; i >= 0; i--)
            {
                string key = phenKeys[i];
                if (!phenHeartbeat[key]) FinishPhasePhen(key);
                else phenHeartbeat[key] = false;
            }
            phenKeys.Clear();

            // New phenomena are reported to the container once per update, after the sweep.
            if (newPhenList.Count > 0)
            {
                foreach (var phen in newPhenList)
                {
                    container.NotifyAdditionalPhen(phen, null);
                }
                newPhenList.Clear();
            }
        }

        #endregion

        #region Phase -- Caculater

        private enum PhaseType { Melt, Concrete, Vaporize, Liquefy, Sublimate, Desublimate };

        /// <summary> 获取转变这个相态所要消耗的热量 </summary>
        private double GetPhaseHeat(ChemChemicalData chemical, PhaseType phaseType)
        {
            // 如果熔化的热量为正数 则代表需要吸收热量 所以为了使会用现象表达式统一 需要使热量变换为负数
            if (chemical == null) return 0;
            double result = 0;
            switch (phaseType)
            {
                case PhaseType.Melt: result = -chemical.Record.heatOfMelting; break;
                case PhaseType.Concrete: result = chemical.Record.heatOfMelting; break;
                case PhaseType.Vaporize: result = -chemical.Record.heatOfBoiling; break;
                case PhaseType.Liquefy: result = chemical.Record.heatOfBoiling; break;
                case PhaseType.Sublimate: result = -chemical.Record.heatOfSublimating; break;
                case PhaseType.Desublimate: result = chemical.Record.heatOfSublimating; break;
                default: break;
            }

            return result;
        }

        #endregion
    }
}
