/*
 * Moves matter between the container's artifacts each tick according to the adsorb rules, and
 * keeps the rules' phenomena alive through a heartbeat map. Update first ages the heartbeats and
 * ends any phenomenon that was not refreshed during the previous tick. It then runs every rule,
 * which moves an amount capped by the adsorbent's capacity and starts or refreshes the matching
 * phenomena. A phenomenon therefore stays on while its rule keeps adsorbing, and it ends on the
 * first tick after adsorbing stops. Start must have found the ContainerProcessor, because every
 * step reads it.
 */
using System;
using System.Collections.Generic;
using RalvoRo.ChemistryEngine.Artifact;
using RalvoRo.ChemistryEngine.Common;
using RalvoRo.ChemistryEngine.Data;

namespace RalvoRo.ChemistryEngine.Core
{
    class AdsorbProcessor : EngineProcessor
    {
        ContainerProcessor container;
        /// <summary>
        /// Maps a phenomenon id to whether it was refreshed since the last heartbeat check; an
        /// entry exists exactly while that phenomenon is active on the container.
        /// </summary>
        Dictionary<string, bool> phenHeartbeat = new Dictionary<string, bool>();

        public override void Start()
        {
            container = EgnObject.GetComponent<ContainerProcessor>();
            // Without a container there is nothing to adsorb from, so the processor disables
            // itself here rather than failing later in Update.
            if (container == null)
            {
                Enabled = false;
                Logger.LogDebug("AdsorbProcessor is disabled : Container is not found.");
                return;
            }
        }

        public override void Update(double speedRate)
        {
            // Order matters: aging runs before this tick's rules set their flags, so a flag set
            // now survives until the next tick's check.
            CheckPhenHeartbeat();
            CheckAdsorbMatters(speedRate);
        }

        void CheckPhenHeartbeat()
        {
            // The keys are copied first because the loop removes entries and rewrites values,
            // which would invalidate an enumerator over the live dictionary.
            var keys = new string[phenHeartbeat.Keys.Count];
            phenHeartbeat.Keys.CopyTo(keys, 0);

            for (int i = keys.Length - 1; i >= 0; i--)
            {
                var key = keys[i];
                // False means no rule refreshed the phenomenon during the last tick, so it is
                // finished and removed; true is reset to false, so the phenomenon must be
                // refreshed again before the next check.
                if (!phenHeartbeat[key])
                {
                    FinishAdsorbPhen(key);
                }
                else
                {
                    phenHeartbeat[key] = false;
                }
            }
        }

        void CheckAdsorbMatters(double speedRate)
        {
            var artifacts = container.GetAllArtifacts();
            foreach (var rule in ChemDataInstance.Instance.AdsorbRuleInstance.AdsorbRules)
            {
                // Both matters are looked up among all artifacts with no shape filter, and the
                // rule is skipped when either side is absent.
                var adsorbArtifact = Utils.FindArtifactByMatter(artifacts, rule.AdsorbMatter.name, rule.AdsorbMatter.type, ShapeType.None);
                if (adsorbArtifact == null)
                    continue;

                // Example: a rule speed of 0.2 at speedRate 1 with shaking only gives 0.2 × 2 =
                // 0.4 per unit time, which is then multiplied by EngineConfig.TimeStep for this
                // tick.
                var baseSpeed = rule.Record.speed * speedRate;
                var speed = CalculateSpeed(baseSpeed);

                var beAdsorbedMatter = rule.AdsorbedMatter;
                var beAdsorbedArtifact = Utils.FindArtifactByMatter(artifacts, beAdsorbedMatter.name, beAdsorbedMatter.type, ShapeType.None);
                if (beAdsorbedArtifact == null)
                    continue;

                // Capacity is the adsorbent's moles times the rule coefficient, e.g. 2 mol × 0.5 =
                // 1 mol; one step never moves more than this.
                var maxAdsorb = adsorbArtifact.FindMatter(rule.AdsorbMatter.name, rule.AdsorbMatter.type).mol * rule.Record.coefficient;
                var adsorbDelta = Math.Min(maxAdsorb, speed * EngineConfig.TimeStep);

                var adsorbed = adsorbArtifact.FindMatter(beAdsorbedMatter.name, beAdsorbedMatter.type);
                // When the adsorbent already holds the matter, only the remaining capacity may
                // move. With capacity 1 and 0.8 held, at most 0.2 moves even if the speed allows
                // 0.4, and a full adsorbent skips the rule.
                if (adsorbed != null)
                {
                    var deltaMatter = maxAdsorb - adsorbed.mol;
                    adsorbDelta = Math.Min(adsorbDelta, deltaMatter);
                    if (adsorbDelta <= 0)
                    {
                        continue;
                    }

                    // The amount actually removed, as returned by DecreaseMatter, is the amount
                    // added, so both sides change by the same quantity even if the source held
                    // less than requested.
                    var adsorbedValue = beAdsorbedArtifact.DecreaseMatter(beAdsorbedMatter.name, beAdsorbedMatter.type, adsorbDelta);
                    adsorbArtifact.IncreaseMatter(beAdsorbedMatter.name, beAdsorbedMatter.type, adsorbedValue);

                    DealAdsorbPhens(artifacts, rule.Phenomenons);
                }
                else
                {
                    // This is the first adsorption of this matter: the removed amount becomes a
                    // new ChemicalMatter that InitMatters places into the adsorbent, and no
                    // held-amount subtraction applies here.
                    var adsorbedValue = beAdsorbedArtifact.DecreaseMatter(beAdsorbedMatter.name, beAdsorbedMatter.type, adsorbDelta);
                    var beAdsorbedCMatter = ChemicalMatter.Create(beAdsorbedMatter.name, beAdsorbedMatter.type, adsorbedValue);
                    adsorbArtifact.InitMatters(beAdsorbedCMatter);

                    DealAdsorbPhens(artifacts, rule.Phenomenons);
                }
            }
        }

        /// <summary>
        /// A phenomenon with no conditions always fires; otherwise every condition must match the
        /// current artifacts and container, and checking stops at the first miss. A null list does
        /// nothing.
        /// </summary>
        void DealAdsorbPhens(List<BaseArtifact> artifacts, IEnumerable<PhenomenonExpression> phens)
        {
            if (phens == null)
                return;

            foreach (var phen in phens)
            {
                if (phen.conditions == null || phen.conditions.Length == 0)
                {
                    NotifyAdsorbPhen(phen);
                }
                else
                {
                    var isAllConditionMatch = true;
                    foreach (var condition in phen.conditions)
                    {
                        if (ConditionAnalyzer.MatchConditions(condition, artifacts, container))
                            continue;

                        isAllConditionMatch = false;
                        break;
                    }

                    if (isAllConditionMatch)
                        NotifyAdsorbPhen(phen);
                }
            }
        }

        /// <summary>
        /// A new id is registered and announced to the container once; later calls only refresh its
        /// heartbeat, so the container is not notified again while the phenomenon stays active.
        /// </summary>
        void NotifyAdsorbPhen(PhenomenonExpression phen)
        {
            if (phenHeartbeat.ContainsKey(phen.id))
            {
                phenHeartbeat[phen.id] = true;
            }
            else
            {
                phenHeartbeat.Add(phen.id, true);
                container.NotifyAdditionalPhen(phen, null);
            }
        }

        /// <summary>
        /// Tells the container to end the phenomenon and drops its entry, so a later adsorption can
        /// announce it anew.
        /// </summary>
        void FinishAdsorbPhen(string phenID)
        {
            container.FinishAdditionalPhen(phenID);
            phenHeartbeat.Remove(phenID);
        }

        /// <summary>
        /// Shaking adds 1 and stirring adds 0.75 to a base factor of 1, so both together give 2.75
        /// times the base speed.
        /// </summary>
        double CalculateSpeed(double baseSpeed)
        {
            var rate = 1.0;
            if (container.Environment.IsShock)
                rate += 1;

            if (container.Environment.IsStir)
                rate += 0.75;

            return rate * baseSpeed;
        }
    }
}
