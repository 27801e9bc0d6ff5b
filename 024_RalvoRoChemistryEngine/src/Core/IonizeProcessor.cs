/*
 * Each update rebuilds the ion list of every solution artifact from the ionic compounds dissolved
 * in it, counting only solutes whose solvent is the water identifier. Strong electrolytes ionize
 * fully. For weak electrolytes, a fraction is derived from the dissociation constant at the
 * solution's temperature and the solute's concentration. Ions with the same formula from different
 * solutes are summed before being written back to the solution.
 */
using System.Collections.Generic;
using System.Linq;
using RalvoRo.ChemistryEngine.Artifact;
using RalvoRo.ChemistryEngine.Common;
using RalvoRo.ChemistryEngine.Data;

namespace RalvoRo.ChemistryEngine.Core
{
    /// <summary>
    /// 离子化器
    /// </summary>
    internal class IonizeProcessor : EngineProcessor
    {
        /// <summary>
        /// 水的化学分子式
        /// </summary>
        private const string WaterInChI = "1S/H2O/h1H2";

        /// <summary>
        /// 容器
        /// </summary>
        private ContainerProcessor container;

        /// <summary>
        /// 启动电离器
        /// </summary>
        public override void Start()
        {
            // Every update depends on this container; without it the processor is disabled.
            container = EgnObject.GetComponent<ContainerProcessor>();

            if (container == null)
            {
                Logger.LogError("IonizeProcessor disabled because Container is null");
                Enabled = false;
                return;
            }
        }

        /// <summary>
        /// 更新离子化器
        /// </summary>
        /// <param name="speedRate"></param>
        public override void Update(double speedRate)
        {
            var artifacts = container.GetAllArtifacts();
            var solutions = new List<BaseArtifact>();

            // Only artifacts whose type is Solution get ions; other artifacts are never updated
            // here.
            for (int i = artifacts.Count - 1; i >= 0; i--)
            {
                if (artifacts[i].ArtType == ArtifactType.Solution)
                {
                    solutions.Add(artifacts[i]);
                }
            }

            // With no solutions nothing is updated, so ion lists left from earlier updates stay as
            // they were.
            if (solutions.Count <= 0)
            {
                return;
            }

            for (int solutionIdx = solutions.Count - 1; solutionIdx >= 0; solutionIdx--)
            {
                var currSolution = solutions[solutionIdx];
                // Ions are keyed by formula so that the same ion from several solutes is combined
                // into one entry.
                var newIons = new Dictionary<string, ChemicalIons>();
                for (int i = currSolution.Matters.Count - 1; i >= 0; i--)
                {
                    var matter = currSolution.Matters[i];
                    var che = matter.GetChemical();
                    // Only dissolved matters whose chemical is marked as an ionic compound are
                    // ionized.
                    if (matter.phyType == PhysicalType.Solution && che.Record.isIonCompound)
                    {
                        // 相同的溶液才行，这里只有一种溶液的情况，故放弃处理
                        if (!(matter is SoluteMatter) || (matter as SoluteMatter).solventInChI != WaterInChI)
                        {
                            // Solutes in any solvent other than water are skipped and contribute
                            // no ions.
                            continue;
                        }

                        // A value of 1 means full ionization for strong electrolytes.
                        double ka = 1;
                        // 若存在弱电解质则计算电离度
                        if (che.Record.isWeakElectrolyte)
                        {
                            // Concentration is moles divided by a thousandth of the solution
                            // volume. For example, 0.1 mol in volume 1000 gives 0.1.
                            var concentrate = matter.mol / (currSolution.Volume / 1000);
                            // The fraction is the square root of the constant over the
                            // concentration. For example, a constant of 0.0001 at concentration
                            // 0.1 gives √0.001 ≈ 0.032, so about 3.2% of each ion's amount is
                            // produced.
                            ka = System.Math.Sqrt(che.GetIonizationKa(currSolution.Temperature) / concentrate);
                        }

                        var allIons = che.Ions;
                        var valency = ChemDataHelper.CalcValencyLCM(allIons);
                        // 离子化
                        for (int ionIdx = 0; ionIdx < allIons.Length; ionIdx++)
                        {
                            var ion = allIons[ionIdx];
                            // Each ion's multiplier is the shared valency value divided by its own
                            // absolute valency. If that value is 2 for ions of valency +2 and −1,
                            // the multipliers are 1 and 2, so 0.5 mol gives 0.5 and 1.0 mol.
                            var ionValency = valency / System.Math.Abs(ion.Record.valency);
                            var moleMount = matter.mol * ka * ionValency;
                            // 相同的离子数据
                            if (newIons.ContainsKey(ion.Record.formula))
                            {
                                // An ion already produced by another solute in this solution has
                                // its moles added instead of getting a second entry.
                                newIons[ion.Record.formula].mole += moleMount;
                                continue;
                            }

                            // 新的离子数据
                            var chemIons = new ChemicalIons(ion, moleMount);
                            newIons.Add(ion.Record.formula, chemIons);
                        }
                    }
                }

                // Ions are replaced every update, so a solution without ionic solutes ends up
                // with an empty ion list.
                solutions[solutionIdx].UpdateIons(newIons.Values.ToList());
            }
        }
    }
}
