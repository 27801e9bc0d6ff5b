/*
 * Decides whether a reaction or phenomenon condition holds for a set of artifacts inside a
 * container. MatchConditions runs five groups of checks in a fixed order: environment, matter,
 * ion, pH and electrode. It stops at the first group that fails. Groups that are null or empty
 * pass. Matter checks hand each sub-condition's Verify either one artifact or, for solids, several
 * pieces. Electrode checks run matter conditions against the container's own artifacts or the
 * connected container's artifacts, in AND or OR mode.
 */
using System.Collections.Generic;
using System.Linq;
using RalvoRo.ChemistryEngine.Artifact;
using RalvoRo.ChemistryEngine.Common;
using RalvoRo.ChemistryEngine.Data;

namespace RalvoRo.ChemistryEngine.Core
{
    internal class ConditionAnalyzer
    {
        /// <summary>
        /// A null group counts as met, so a ConditionExpression with nothing set always matches; a
        /// non-null condition argument is still required.
        /// </summary>
        internal static bool MatchConditions(ConditionExpression condition, List<BaseArtifact> artifacts, ContainerProcessor container)
        {
            if (!MatchEnvConditions(condition.evn_conditions, container))
                return false;
            if (!MatchMatterConditions(condition.matter_conditions, artifacts))
                return false;
            if (!MatchIonConditions(condition.ion_conditions, artifacts))
                return false;
            if (!MatchPhConditions(condition.ph_condition, artifacts))
                return false;
            if (!MatchElectrodeCondition(condition.elec_Condition, container))
                return false;
            return true;
        }

        /// <summary>
        /// Every entry in Iconditons must verify against the container; the container-level Verify
        /// of each ICondition decides what that means.
        /// </summary>
        private static bool MatchEnvConditions(ReactionEnvironment condition, ContainerProcessor container)
        {
            if (condition is null || condition.Iconditons is null || condition.Iconditons.Count == 0)
                return true;

            var conditions = condition.Iconditons;
            for (int i = 0; i < conditions.Count; i++)
            {
                if (!conditions[i].Verify(container))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Each MatterCondition must hold on its own. A present liquid or gas, or an absent matter
        /// of any type, is judged by one artifact for all sub-conditions, and that artifact may be
        /// null.
        /// </summary>
        private static bool MatchMatterConditions(MatterCondition[] conditions, List<BaseArtifact> artifacts)
        {
            if (conditions is null || conditions.Length == 0)
                return true;

            foreach (var condition in conditions)
            {
                var artifact = Utils.FindArtifactByMatter(artifacts, condition.chemical, condition.type);
                // A solid that is present may lie in several pieces, and each sub-condition needs
                // one piece that meets it.
                if (artifact != null && condition.type == PhysicalType.Solid)
                {
                    // Hands over to the single-condition overload, which lets different solid
                    // pieces satisfy different sub-conditions.
                    if (!MatchMatterConditions(condition, artifacts))
                        return false;
                    continue;
                }

                // Reached for non-solids and for solids that were not found, in which case each
                // Verify receives a null artifact.
                for (int i = 0; i < condition.Iconditons.Count; i++)
                {
                    if (!condition.Iconditons[i].Verify(condition, artifact))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// An exist flag of true requires some artifact holding the ion formula, and false requires
        /// that none does; only the first hit from FindArtifactByIons is looked at.
        /// </summary>
        private static bool MatchIonConditions(IonCondition[] condition, IEnumerable<BaseArtifact> artifacts)
        {
            if (condition is null || condition.Length == 0)
                return true;

            foreach (var ion_condition in condition)
            {
                var ion_name = ion_condition.formula;
                var ion_exist = ion_condition.exist;
                var artifact = Utils.FindArtifactByIons(artifacts, ion_name).FirstOrDefault();
                if (ion_exist && artifact is null)
                    return false;
                if (!ion_exist && artifact != null)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// A range with fewer than two entries imposes nothing. Otherwise only artifacts of type
        /// Solution count, and one in range is enough. For example, range [6, 8] passes if any
        /// solution has PH 7, and fails when there are no solutions at all.
        /// </summary>
        private static bool MatchPhConditions(PhCondition condition, IEnumerable<BaseArtifact> artifacts)
        {
            if (condition is null || condition.phRange is null || condition.phRange.Length < 2)
                return true;

            var ph_range = condition.phRange;
            foreach (var art in artifacts)
            {
                if (art.ArtType == ArtifactType.Solution && art.PH >= ph_range[0] && art.PH <= ph_range[1])
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Anode and cathode lists pass if any one of their conditions matches (OR mode); the
        /// elecMatters list needs all of its conditions to match (AND mode).
        /// </summary>
        private static bool MatchElectrodeCondition(ElectrodeCondition condition, ContainerProcessor container)
        {
            if (condition is null)
                return true;

            var anodeMatch = MatchMatterConditions(condition.anodeMatters, container, false);
            if (!anodeMatch)
                return false;

            var cathodeMatch = MatchMatterConditions(condition.cathodeMatters, container, false);
            if (!cathodeMatch)
                return false;

            var elecMatch = MatchMatterConditions(condition.elecMatters, container, true);
            if (!elecMatch)
                return false;

            return true;
        }

        /// <summary>
        /// Returns false with no container and true with an empty list. Otherwise resultMatch
        /// starts as allMatch: AND mode starts true and flips to false at the first failure, and OR
        /// mode starts false and flips to true at the first success. Example in OR mode: [fails,
        /// passes] gives true after the second entry.
        /// </summary>
        private static bool MatchMatterConditions(MatterCondition[] conditions, ContainerProcessor container, bool allMatch = true)
        {
            if (container is null)
                return false;
            if (conditions is null || conditions.Length == 0)
                return true;

            bool resultMatch = allMatch;
            for (int i = 0; i < conditions.Length; i++)
            {
                var condition = conditions[i];

                if (condition.position == MatterPosition.ConnectContainer)
                {
                    var cntCntr = container.Environment.ConnectContainer;
                    // A condition aimed at a connected container that does not exist ends the
                    // check with false in both modes.
                    if (cntCntr is null)
                    {
                        resultMatch = false;
                        break;
                    }

                    if (allMatch) // 与条件
                    {
                        if (!MatchMatterConditions(condition, cntCntr.Collector.AllArtifacts))
                        {
                            resultMatch = false;
                            break;
                        }
                    }
                    else // 或条件
                    {
                        if (MatchMatterConditions(condition, cntCntr.Collector.AllArtifacts))
                        {
                            resultMatch = true;
                            break;
                        }
                    }
                }
                else
                {
                    if (allMatch) // 与条件
                    {
                        if (!MatchMatterConditions(condition, container.GetAllArtifacts()))
                        {
                            resultMatch = false;
                            break;
                        }
                    }
                    else // 或条件
                    {
                        if (MatchMatterConditions(condition, container.GetAllArtifacts()))
                        {
                            resultMatch = true;
                            break;
                        }
                    }
                }
            }

            return resultMatch;
        }

        /// <summary>
        /// For a solid, every sub-condition needs at least one matching piece among all pieces of
        /// that chemical. With pieces P1 and P2, sub-condition A may pass on P1 and B on P2. With
        /// no pieces, any sub-condition makes it fail. Other phases use the single artifact found,
        /// which may be null.
        /// </summary>
        private static bool MatchMatterConditions(MatterCondition condition, List<BaseArtifact> artifacts)
        {
            if (condition is null)
                return true;

            if (condition.type == PhysicalType.Solid)
            {
                var expectAtfts = Utils.FindArtifactsByMatter(artifacts, condition.chemical, condition.type);
                for (int j = 0; j < condition.Iconditons.Count; j++)
                {
                    bool any = false;
                    foreach (var expectArt in expectAtfts)
                    {
                        if (condition.Iconditons[j].Verify(condition, expectArt))
                        {
                            any = true;
                            break;
                        }
                    }

                    if (!any)
                        return false;
                }
            }
            else
            {
                var expectAtft = Utils.FindArtifactByMatter(artifacts, condition.chemical, condition.type);
                for (int j = 0; j < condition.Iconditons.Count; j++)
                {
                    if (!condition.Iconditons[j].Verify(condition, expectAtft))
                        return false;
                }
            }

            return true;
        }
    }
}
