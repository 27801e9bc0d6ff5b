/*
 * Turns the container's pending heat each update into a temperature change shared by the container
 * environment and its artifacts. The change is clamped to the environment's temperature limits. It
 * is also cut short so that no artifact passes straight over a melting or boiling point that has
 * latent heat, which leaves that heat for phase handling. Artifacts whose temperature changes are
 * checked for temperature-driven phenomena. Colour phenomena are applied to the matter at once.
 * Other phenomena are kept alive by a heartbeat map and are reported to, or finished in, the
 * container.
 */
using RalvoRo.ChemistryEngine.Artifact;
using RalvoRo.ChemistryEngine.Common;
using RalvoRo.ChemistryEngine.Data;
using RalvoRo.ChemistryEngine.Events;
using RalvoRo.ChemistryEngine.Messages;

using System;
using System.Collections.Generic;

namespace RalvoRo.ChemistryEngine.Core
{
    internal class HeatShareProcessor : EngineProcessor
    {
        private ContainerProcessor container;

        /// <summary>
        /// Maps a phenomenon id to whether it was refreshed since the last heartbeat check; an
        /// entry that stays false through one check is finished.
        /// </summary>
        private Dictionary<string, bool> phenHeartbeat = new Dictionary<string, bool>();
        private List<TempPhenExpression> newPhenList = new List<TempPhenExpression>();
        /// <summary>
        /// Reused buffer of heartbeat keys, so entries can be removed from the dictionary without
        /// changing it while enumerating its keys.
        /// </summary>
        private List<string> phenKeys = new List<string>();

        public override void Start()
        {
            container = EgnObject.GetComponent<ContainerProcessor>();
            if (container == null) { Enabled = false; Logger.LogError("HeatShareProcessor is disabled : Container is not found."); }
        }

        /// <summary>
        /// Heat sharing must run before the heartbeat check so that phenomena refreshed in this
        /// update are still marked true when the check runs.
        /// </summary>
        public override void Update(double speedRate)
        {
            CheckShareHeat(speedRate);
            CheckPhenHeartbeat();
        }

        /// <summary> 分配热量 </summary>
        /// <param name="speedRate"> 速度倍率 </param>
        private void CheckShareHeat(double speedRate)
        {
            container.Collector.UpdateSpecHeat();
            double heatAmount = container.Environment.PureHeatAmount;

            // With no heat to share, the only work is clearing the transfer flag.
            if (heatAmount == 0) { container.Environment.ResetHeatFlag(); return; }

            double totalMass = container.Collector.ArtifactTotalMass;
            if (totalMass > 0)
            {
                double coefficient = container.Collector.SpecHeatCoefficient;
                // Temperature change is heat over heat capacity. For example, 4180 with
                // coefficient 4.18 and mass 1000 gives +1 degree.
                double deltaTemp = heatAmount / (coefficient * totalMass);

                #region 限制温度
                {
                    // Clamping depends on the direction recorded in HeatFlag; with neither flag
                    // set the change is not limited.
                    if (container.Environment.HeatFlag == TransferHeatFlag.TransferForHeat)
                    {
                        if (container.Environment.Temperature >= container.Environment.MaxTempLimit)
                        {
                            // 当前环境温度等于温度上限值时 则放弃传递
                            container.Environment.TransferHeat(-heatAmount);
                            container.Environment.ResetHeatFlag();
                            return;
                        }

                        if (container.Environment.Temperature + deltaTemp > container.Environment.MaxTempLimit)
                        {
                            // 温度增加值超过上限时 截断至上限值
                            deltaTemp = container.Environment.MaxTempLimit - container.Environment.Temperature;
                        }
                    }
                    else if (container.Environment.HeatFlag == TransferHeatFlag.TransferForCool)
                    {
                        if (container.Environment.Temperature <= container.Environment.MinTempLimit)
                        {
                            // 当前环境温度等于温度下限值时 则放弃传递
                            container.Environment.TransferHeat(-heatAmount);
                            container.Environment.ResetHeatFlag();
                            return;
                        }

                        if (container.Environment.Temperature + deltaTemp < container.Environment.MinTempLimit)
                        {
                            // 温度降低值超过下限时 截断至下限值
                            deltaTemp = container.Environment.MinTempLimit - container.Environment.Temperature;
                        }
                    }
                }
                #endregion

                // A non-zero result is the current temperature minus the crossed transition point,
                // so its negation lands exactly on that point; the heat is then recomputed for the
                // shorter step. Example: at 95 with +10 and a boiling point of 100, the result is
                // -5, deltaTemp becomes 5 and the heat shrinks to match.
                double validDeltaTemp = CheckDeltaToPhase(deltaTemp);
                if (validDeltaTemp != 0)
                {
                    deltaTemp = -validDeltaTemp;
                    heatAmount = coefficient * totalMass * deltaTemp;
                }

                container.Environment.Temperature += deltaTemp;

                List<BaseArtifact> artifacts = container.GetAllArtifacts();
                for (int i = artifacts.Count - 1; i >= 0; i--)
                {
                    BaseArtifact artifact = artifacts[i];
                    // A burning solid hotter than the environment keeps its own temperature
                    // instead of taking this step.
                    if (artifact.IsOnFire && artifact.PhyType == PhysicalType.Solid && artifact.Temperature > container.Environment.Temperature)
                        continue;
                    artifact.Temperature += deltaTemp;
                    DealArtifactTempPhens(artifact);
                }

                // The heat that was applied is passed negated to TransferHeat, in proportion to
                // the step actually taken.
                container.Environment.TransferHeat(-heatAmount);
            }
            else
            {
                // With no mass to warm, the heat is passed back negated without changing any
                // temperature.
                container.Environment.TransferHeat(-heatAmount);
            }

            container.Environment.ResetHeatFlag();
        }

        private void DealArtifactTempPhens(BaseArtifact artifact)
        {
            for (int j = artifact.Matters.Count - 1; j >= 0; j--)
            {
                ChemicalMatter matter = artifact.Matters[j];
                DealTempPhens(artifact, matter, FindTempPhens(matter.inchi));
            }
        }

        /// <summary>
        /// Scans artifacts from last to first and returns at the first matter whose melting point,
        /// or else boiling point, lies strictly between its artifact's current and next temperature
        /// and has non-zero latent heat. A point equal to either end does not count, and 0 means no
        /// crossing was found.
        /// </summary>
        private double CheckDeltaToPhase(double delta)
        {
            if (delta == 0) return 0;

            List<BaseArtifact> artifacts = container.GetAllArtifacts();
            for (int i = artifacts.Count - 1; i >= 0; i--)
            {
                var artifact = artifacts[i];
                double nextTemp = artifact.Temperature + delta;
                double minTemp = Math.Min(artifact.Temperature, nextTemp);
                double maxTemp = Math.Max(artifact.Temperature, nextTemp);

                for (int j = artifact.Matters.Count - 1; j >= 0; j--)
                {
                    var chemicalData = artifact.Matters[j].GetChemical();
                    if (minTemp < chemicalData.Record.meltPoint && chemicalData.Record.meltPoint < maxTemp)
                    {
                        if (chemicalData.Record.heatOfMelting != 0 || chemicalData.Record.heatOfSublimating != 0)
                            return artifact.Temperature - chemicalData.Record.meltPoint;
                    }
                    else if (minTemp < chemicalData.Record.boilPoint && chemicalData.Record.boilPoint < maxTemp)
                    {
                        if (chemicalData.Record.heatOfBoiling != 0 || chemicalData.Record.heatOfSublimating != 0)
                            return artifact.Temperature - chemicalData.Record.boilPoint;
                    }
                }
            }

            return 0;
        }
        #region TempPhen -- Config

        /// <summary> 检查现象心跳 </summary>
        private void CheckPhenHeartbeat()
        {
            // A phenomenon not refreshed since the previous check is finished; otherwise its flag
            // is reset, so it must be refreshed again before the next check to survive.
            phenKeys.AddRange(phenHeartbeat.Keys);
            for (int i = phenKeys.Count - 1; i >= 0; i--)
            {
                string key = phenKeys[i];
                if (!phenHeartbeat[key]) FinishPhasePhen(key);
                else phenHeartbeat[key] = false;
            }
            phenKeys.Clear();

            // New phenomena are reported only after the sweep; they start at true, so they survive
            // the first check even if nothing refreshes them.
            if (newPhenList.Count > 0)
            {
                foreach (var phen in newPhenList)
                {
                    container.NotifyAdditionalPhen(phen, null);
                }
                newPhenList.Clear();
            }
        }

        /// <summary> 获取临时反应 </summary>
        private IEnumerable<TempPhenExpression> FindTempPhens(string matterInChI)
        {
            // Returns null when the id is empty or has no data; DealTempPhens treats null as
            // nothing to do.
            if (string.IsNullOrEmpty(matterInChI)) return null;
            var tempPhenData = ChemDataInstance.Instance.TempPhenomenonInstance.Get(matterInChI);
            if (tempPhenData == null) return null;
            return tempPhenData.TempPhens;
        }

        /// <summary>
        /// Conditions are evaluated against a list holding only this artifact, and every
        /// ConditionExpression must match. A phenomenon with no conditions is always allotted.
        /// </summary>
        private void DealTempPhens(BaseArtifact artifact, ChemicalMatter matter, IEnumerable<TempPhenExpression> phens)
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
        private void AllotPhasePhen(BaseArtifact artifact, ChemicalMatter matter, TempPhenExpression phen)
        {
            // 如果该相态反应是变色反应 则即时处理
            if (phen.type == PhenomenonType.Discolour)
            {
                string color = string.Empty;
                // Invalid or missing temperature colours fall back to the fixed phen.color.
                if (phen.tempColors != null && phen.tempColors.IsValid)
                {
                    double curr = artifact.Temperature;
                    List<DSKeyFrame> l_HeatColor = phen.tempColors.GetNearFrames(curr);
                    // Fewer than two neighbouring frames means the first one is used as is, so
                    // GetNearFrames is expected to return at least one frame here.
                    if (l_HeatColor.Count < 2)
                    { color = l_HeatColor[0].value; }
                    else
                    {
                        var min = l_HeatColor[0];
                        var max = l_HeatColor[1];

                        if (min.key == max.key)
                        {
                            color = min.value;
                        }
                        else
                        {
                            RGB minColor = RGB.FromString(min.value);
                            RGB maxColor = RGB.FromString(max.value);
                            // Linear blend between the two neighbouring keyframes. For example,
                            // keys 20 and 100 at 60 degrees give a scale of 0.5, the midpoint
                            // colour.
                            double lerpScale = (curr - min.key) / (max.key - min.key);
                            color = RGB.Lerp(minColor, maxColor, lerpScale).ToString();
                        }
                    }
                }
                else color = phen.color;

                // The matter's colour is written only when it actually changes.
                if (matter.color != color)
                {
                    matter.color = color;
                }
            }
            // 否则 将反应任务投递到到容器当前反应任务中
            else
            {
                NotifyTempPhen(phen);
            }
        }

        /// <summary> 注册新的变温现象，或重置反应心跳 </summary>
        private void NotifyTempPhen(TempPhenExpression phen)
        {
            // A known id is only refreshed; an unknown id is queued for notification and marked
            // alive at once.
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
            // The container is told first, then the heartbeat entry is dropped, so the same id can
            // be registered again later.
            container.FinishAdditionalPhen(phenID);
            phenHeartbeat.Remove(phenID);
        }

        #endregion
    }
}
