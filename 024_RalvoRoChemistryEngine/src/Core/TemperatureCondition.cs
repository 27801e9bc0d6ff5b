/*
 * Checks a temperature against a range, either a container's environment or an artifact's own
 * temperature, with the lower bound inclusive and the upper exclusive. A null container or
 * artifact fails.
 */
using System.Collections.Generic;
using RalvoRo.ChemistryEngine.Artifact;
using RalvoRo.ChemistryEngine.Data;

namespace RalvoRo.ChemistryEngine.Core
{
    class TemperatureCondition : ICondition
    {
        private List<double> temperatures;
        public TemperatureCondition(double[] temperature)
        {
            this.temperatures = new List<double>();
            this.temperatures.AddRange(temperature);
            // A lower bound below absolute zero is raised to it, and the array needs at least two
            // items or indexing throws.
            if (temperatures[0] < Common.Constants.TEMPERATURE_ABSOLUTE_ZERO)
            {
                temperatures[0] = Common.Constants.TEMPERATURE_ABSOLUTE_ZERO;
            }
            // An upper bound of 0 becomes double.MaxValue, so [20, 0] accepts any temperature from
            // 20 up.
            if (temperatures[1] == 0)
            {
                temperatures[1] = double.MaxValue;
            }
        }

        public bool Verify(ContainerProcessor container)
        {
            if (container is null)
                return false;

            if (container.Environment.Temperature >= temperatures[0] && container.Environment.Temperature < temperatures[1])
            {
                return true;
            }
            return false;
        }

        public bool Verify(MatterCondition condition, BaseArtifact artifact)
        {
            if (artifact is null)
                return false;
            if (artifact.Temperature >= temperatures[0] && artifact.Temperature < temperatures[1])
            {
                return true;
            }
            return false;
        }
    }
}
