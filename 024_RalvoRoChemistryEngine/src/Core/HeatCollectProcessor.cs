/*
 * Balances heat between the container's artifacts and its environment once per tick. With no
 * artifacts the environment returns to normal temperature. With one artifact the environment takes
 * that artifact's temperature. With several, each artifact that is not a burning solid hands
 * c·m·ΔT to the environment and is set to the environment temperature.
 */
using System;
using RalvoRo.ChemistryEngine.Artifact;
using RalvoRo.ChemistryEngine.Data;
using RalvoRo.ChemistryEngine.Common;

namespace RalvoRo.ChemistryEngine.Core
{
    class HeatCollectProcessor : EngineProcessor
    {
        ContainerProcessor container;

        public override void Start()
        {
            container = EgnObject.GetComponent<ContainerProcessor>();
            if (container == null)
            {
                Enabled = false;
                Logger.LogError("HeatCollectProcessor is disabled : Container is not found.");
                return;
            }
        }

        public override void Update(double speedRate)
        {
            var artifacts = container.GetAllArtifacts();

            if (artifacts.Count == 0)
            {
                container.Environment.Temperature = Constants.TEMPERATURE_NORMAL;
                return;
            }

            if (artifacts.Count == 1)
            {
                container.Environment.Temperature = artifacts[0].Temperature;
                return;
            }

            for (int i = artifacts.Count - 1; i >= 0; i--)
            {
                var artifact = artifacts[i];
                var isArFire = artifact.IsOnFire;
                // Burning solids keep their own temperature and exchange no heat here.
                if (isArFire && artifact.PhyType == PhysicalType.Solid) continue;
                // Environment.Temperature is read again on each iteration, so any change
                // TransferHeat makes applies to the artifacts handled after it.
                if (artifact.Temperature == container.Environment.Temperature) continue;

                var deltaTemp = artifact.Temperature - container.Environment.Temperature;

                // Example: specific heat 4.2, mass 10, artifact at 30 and environment at 25 give
                // 4.2 × 10 × 5 = 210 passed to the environment; the amount is negative when the
                // artifact is colder. The artifact then drops to 25.
                var heatEnergy = artifact.SpecHeatCoefficient * artifact.Mass * deltaTemp;
                artifact.Temperature -= deltaTemp;
                container.Environment.TransferHeat(heatEnergy);
            }
        }
    }
}
