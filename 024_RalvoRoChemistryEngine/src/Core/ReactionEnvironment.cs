/*
 * Describes the conditions a reaction needs as public fields and turns them into condition checks.
 * Iconditons builds the list on first read and again whenever it is empty, so an environment with
 * no fields set rebuilds on every read. Changing fields after the list is built has no effect
 * until UpdateConditions is called again.
 */
using System.Collections.Generic;

namespace RalvoRo.ChemistryEngine.Core
{
    public class ReactionEnvironment
    {
        internal List<ICondition> Iconditons
        {
            get
            {
                if (icondtions.Count <= 0)
                {
                    UpdateConditions();
                }
                return icondtions;
            }
        }

        private List<ICondition> icondtions = new List<ICondition>();

        #region
        public double[] temperature;
        public double[] pressure;
        public double[] lightPower;
        public int fire;
        public int electric;
        public int shock;
        public int stir;
        #endregion

        public void UpdateConditions()
        {
            icondtions.Clear();
            // Ranges count only with exactly two bounds; flags count when nonzero, so 0 means no
            // requirement, and fire and electricity read 1 as required and other nonzero values as
            // required absent.
            if (temperature != null && temperature.Length == 2)
            {
                icondtions.Add(new TemperatureCondition(temperature));
            }
            if (pressure != null && pressure.Length == 2)
            {
                icondtions.Add(new PressureCondition(pressure));
            }
            if (lightPower != null && lightPower.Length == 2)
            {
                icondtions.Add(new LightCondition(lightPower));
            }
            if (fire != 0)
            {
                icondtions.Add(new FireCondition(fire));
            }
            if (electric != 0)
            {
                icondtions.Add(new ElectrifyCondition(electric));
            }
            if (shock != 0)
            {
                icondtions.Add(new ShockCondition(shock));
            }
            if (stir != 0)
            {
                icondtions.Add(new StirCondition(stir));
            }
        }
    }
}
