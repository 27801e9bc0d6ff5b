/*
 * Each update finds indicator matters in the container by their identifier in the rule dictionary
 * and applies each rule phenomenon whose conditions all match. Discolour phenomena recolour the
 * indicator directly, choosing or blending a colour from the pH of the first solution artifact
 * found. Other phenomena are raised through the container and kept alive by a heartbeat flag. The
 * heartbeat check runs before the indicator check in each update, so an effect not raised again is
 * ended at the start of the second update after it was last raised.
 */
using RalvoRo.ChemistryEngine.Artifact;
using RalvoRo.ChemistryEngine.Common;
using RalvoRo.ChemistryEngine.Data;
using System.Collections.Generic;
using System.Linq;

namespace RalvoRo.ChemistryEngine.Core
{
    // 物质加工器
    internal class IndicatorProcessor : EngineProcessor
    {
        // 容器对象
        private ContainerProcessor container;

        // 化学物质指示剂数据
        private Dictionary<string, ChemIndicatorRuleData> indicatorRules;

        // 是否需要心跳检查的指示剂ID容器
        private Dictionary<string, bool> phenHeartbeat = new Dictionary<string, bool>();

        public override void Start()
        {
            // Without a container, Enabled is false and the rules are never loaded, so Update must
            // not run.
            container = EgnObject.GetComponent<ContainerProcessor>();

            if (container == null)
            {
                this.Enabled = false;
                Logger.LogError("IndicatorProcessor is disabled : Container is not found.");
                return;
            }

            // 获取指示剂
            indicatorRules = ChemDataInstance.Instance.IndicatorRuleInstance.IndicatorRuleDict;
        }

        // 逐帧更新混合器
        public override void Update(double speedRate)
        {
            // 无条件约束的现象进行存活周期检查，条件现象每帧检查
            CheckPhenHeartbeat();
            // The heartbeat runs first so that flags reset here can be set again by this frame's
            // indicator check before the next check ends them.
            CheckIndicatorPhen();
        }

        // 心跳检查现象是否结束，结束则使用回调
        private void CheckPhenHeartbeat()
        {
            // Entries are removed or reassigned during the loop, so it walks a snapshot array
            // instead of the live key collection.
            var phenCheckStrs = new string[phenHeartbeat.Keys.Count];
            phenHeartbeat.Keys.CopyTo(phenCheckStrs, 0);
            for (int pIdx = phenCheckStrs.Length - 1; pIdx >= 0; pIdx--)
            {
                // A false flag means the phenomenon was not raised since the previous check, so it
                // ends now. Otherwise the flag is cleared and must be set again by
                // NotifyIndicatorPhen.
                if (!phenHeartbeat[phenCheckStrs[pIdx]])
                {
                    FinishIndicatorPhen(phenCheckStrs[pIdx]);
                    continue;
                }
                phenHeartbeat[phenCheckStrs[pIdx]] = false;
            }
        }

        // 检查并处理指示剂现象
        private void CheckIndicatorPhen()
        {
            // 收集每个现象检查时需要的物质检查结果
            List<BaseArtifact> artifacts = container.GetAllArtifacts();
            // 循环每个物件中的物质
            for (int artIdx = artifacts.Count - 1; artIdx >= 0; artIdx--)
            {
                BaseArtifact curArtifact = artifacts[artIdx];
                for (int matterIdx = curArtifact.Matters.Count - 1; matterIdx >= 0; matterIdx--)
                {
                    var matter = curArtifact.Matters[matterIdx];
                    // Rules are matched by exact identifier, and every matter in every artifact is
                    // checked, so the same indicator in two artifacts is processed twice.
                    if (indicatorRules.ContainsKey(matter.inchi))
                    {
                        // 产生的指示剂现象需要检查是否有对应的约束条件（任意匹配）
                        DealIndicatorPhens(artifacts, curArtifact, matter, indicatorRules[matter.inchi].Phenomenons);
                    }
                }
            }
        }
        // 处理指示剂现象
        private void DealIndicatorPhens(List<BaseArtifact> artifacts, BaseArtifact artifact, ChemicalMatter matter, IndicatorPhenExpression[] phens)
        {
            // An indicator rule with no phenomena does nothing.
            if (phens == null)
            {
                return;
            }

            foreach (var phen in phens)
            {
                if (phen.conditions != null && phen.conditions.Length > 0)
                {
                    // All conditions must match; the first failing one stops the check and the
                    // phenomenon is skipped.
                    var matched = true;
                    foreach (var cond in phen.conditions)
                    {
                        // 指示剂变色需要附带条件才会产生
                        if (!ConditionAnalyzer.MatchConditions(cond, artifacts, container))
                        {
                            matched = false;
                            break;
                        }
                    }

                    if (matched)
                    {
                        AllotIndicatorPhen(artifact, matter, phen);
                    }
                }
                else
                {
                    AllotIndicatorPhen(artifact, matter, phen);
                }
            }
        }

        private void AllotIndicatorPhen(BaseArtifact artifact, ChemicalMatter matter, IndicatorPhenExpression phen)
        {
            // 指示剂显示改色
            if (phen.type == PhenomenonType.Discolour)
            {
                string color = string.Empty;
                // 根据PH值判定颜色
                if (phen.phColors != null && phen.phColors.IsValid)
                {
                    // The pH colour table takes priority over the fixed colour whenever it is
                    // present and valid.
                    var currPH = GetContainerPH();
                    var nearFrames = phen.phColors.GetNearFrames(currPH);
                    // With a single nearby frame its colour is used as is.
                    if (nearFrames.Count < 2)
                    {
                        color = nearFrames[0].value;
                    }
                    else
                    {
                        var startFrame = nearFrames[0];
                        var endFrame = nearFrames[1];
                        // Equal keys would make the blend divide by zero, so the start colour is
                        // used.
                        if (startFrame.key == endFrame.key)
                        {
                            color = startFrame.value;
                        }
                        else
                        {
                            var startColor = RGB.FromString(startFrame.value);
                            var endColor = RGB.FromString(endFrame.value);
                            // The step is the current pH's position between the two keys. For
                            // example, keys 6 and 8 with pH 7 give 0.5, the midpoint of the two
                            // colours.
                            var lerpStep = (currPH - startFrame.key) / (endFrame.key - startFrame.key);
                            color = RGB.Lerp(startColor, endColor, lerpStep).ToString();
                        }
                    }
                }
                else
                {
                    color = phen.color;
                }

                // 指示剂改变物件颜色
                if (matter.color != color)
                {
                    // The colour is updated only when it differs, avoiding repeated updates each
                    // frame.
                    artifact.UpdateMatterColor(matter.inchi, color);
                }
            }
            else
            {
                // 其他现象走通用流程
                NotifyIndicatorPhen(phen);
            }
        }

        // 获取容器中液体的PH
        private double GetContainerPH()
        {
            // Only the first solution artifact found, scanning from the end of the list, supplies
            // the pH.
            var artifacts = container.GetAllArtifacts();
            for (int i = artifacts.Count - 1; i >= 0; i--)
            {
                if (artifacts[i].ArtType == ArtifactType.Solution)
                {
                    return artifacts[i].PH;
                }
            }
            // With no solution in the container, a neutral 7 is used.
            return 7d;
        }

        // 请求响应指示剂现象
        private void NotifyIndicatorPhen(PhenomenonExpression phen)
        {
            // A phenomenon already running only has its heartbeat refreshed, so the container is
            // notified once per run.
            if (phenHeartbeat.ContainsKey(phen.id))
            {
                phenHeartbeat[phen.id] = true;
                return;
            }

            phenHeartbeat.Add(phen.id, true);
            container.NotifyAdditionalPhen(phen, null);
        }

        // 结束指示剂现象
        private void FinishIndicatorPhen(string phenId)
        {
            // The container is told to end the phenomenon and its heartbeat entry is dropped, so a
            // later raise notifies again.
            container.FinishAdditionalPhen(phenId);
            phenHeartbeat.Remove(phenId);
        }
    }
}
