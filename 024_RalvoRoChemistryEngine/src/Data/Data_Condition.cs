/*
 * Defines the shape of reaction conditions as read from JSON, and turns a matter condition's flag
 * and range fields into runtime ICondition checks. A ConditionExpression bundles environment,
 * matter, ion, pH and electrode parts. MatterCondition builds its ICondition list from its public
 * fields in UpdateConditions, which must run after those fields are filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalvoRo.ChemistryEngine.Data
{
    class ConditionExpression
    {
        public Core.ReactionEnvironment evn_conditions;
        public MatterCondition[] matter_conditions;
        public IonCondition[] ion_conditions;
        public PhCondition ph_condition;
        public ElectrodeCondition elec_Condition;
    }

    class PhCondition
    {
        public double[] phRange;
    }

    class MatterCondition
    {
        public string chemical;
        public PhysicalType type;
        public MatterPosition position;
        public int fire;
        public int contactGas;
        public int contactLiquid;
        public int electric;
        public double[] temperature;
        public double[] concentration;
        public double[] amount;

        /// <summary>
        /// Builds the list lazily when it is empty. A condition with no flags or ranges produces no
        /// checks, so its list stays empty and is rebuilt on every read.
        /// </summary>
        internal List<Core.ICondition> Iconditons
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

        /// <summary>
        /// Clears the list first, so repeated calls never duplicate checks. A zero flag adds
        /// nothing, and a range array counts only with exactly two values; one or three values are
        /// dropped without notice.
        /// </summary>
        public void UpdateConditions()
        {
            icondtions.Clear();
            if (fire != 0)
                icondtions.Add(new Core.FireCondition(fire));
            if (contactGas != 0)
                icondtions.Add(new Core.ContactGasConditions(contactGas));
            if (contactLiquid != 0)
                icondtions.Add(new Core.ContactLiquidConditions(contactLiquid));
            if (electric != 0)
                icondtions.Add(new Core.ElectricCondition(electric));
            if (temperature != null && temperature.Length == 2)
                icondtions.Add(new Core.TemperatureCondition(temperature));
            if (concentration != null && concentration.Length == 2)
                icondtions.Add(new Core.ConcentrationCondition(concentration));
            if (amount != null && amount.Length == 2)
                icondtions.Add(new Core.AmountCondition(amount));
        }

        List<Core.ICondition> icondtions = new List<Core.ICondition>();
    }
}
