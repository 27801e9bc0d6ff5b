/*
 * Defines reaction condition checks, each implementing ICondition with two Verify overloads: one
 * against a container's environment and one against a matter entry inside an artifact. Most checks
 * answer false on the overload they do not handle. Ranges are two-element lists of lower and upper
 * bound copied from the constructor's array. ReactCondition collects reactions from the shared
 * data instance whose reactants cover a given set of identifiers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using RalvoRo.ChemistryEngine.Artifact;
using RalvoRo.ChemistryEngine.Data;

namespace RalvoRo.ChemistryEngine.Core
{
    /// <summary>
    /// Checks that the moles of one matter in an artifact fall inside a range.
    /// </summary>
    class AmountCondition : ICondition
    {
        public List<double> amounts;
        public bool Verify(ContainerProcessor re)
        {
            return false;
        }

        public bool Verify(MatterCondition ce, BaseArtifact ca)
        {
            double curamount = 0;
            if (ca != null)
            {
                var artmatter = ca.FindMatter(ce.chemical, ce.type);
                if (artmatter == null)
                    return false;
                curamount = artmatter.mol;
                // Lower bound inclusive, upper exclusive: with amounts [0.5, 2], 0.5 mol passes
                // and 2 mol fails; missing matter also fails.
                if (curamount < amounts[0] || curamount >= amounts[1])
                {
                    return false;
                }
            }
            else
            {
                // Without an artifact, only a [0, 0] range passes.
                if (amounts[0] == 0 && amounts[1] == 0)
                    return true;
                return false;
            }
            return true;
        }

        public AmountCondition(double[] amount)
        {
            this.amounts = new List<double>();
            this.amounts.AddRange(amount);
        }
    }
    class ConcentrationCondition : ICondition
    {
        private List<double> concentrations;
        public ConcentrationCondition(double[] temp)
        {
            this.concentrations = new List<double>();
            this.concentrations.AddRange(temp);
        }

        public bool Verify(ContainerProcessor re)
        {
            return false;
        }

        public bool Verify(MatterCondition ce, BaseArtifact ca)
        {
            if (ca != null)
            {
                var artmater = ca.FindMatter(ce.chemical, ce.type);
                if (artmater == null)
                    return false;
                // The share is the matter's mass over the artifact's mass; 2 of 10 gives 0.2,
                // which passes [0.1, 0.3] since both bounds are inclusive.
                var curcontrat = artmater.GetMass() / ca.Mass;
                // The negated comparisons make a NaN share, as from 0 over 0, fail the check.
                if (!(curcontrat >= this.concentrations[0]) || !(curcontrat <= this.concentrations[1]))
                {
                    return false;
                }
            }
            else
            {
                if (concentrations[0] == 0 && concentrations[1] == 0)
                    return true;
                return false;
            }
            return true;
        }
    }
    class ElectrifyCondition : ICondition
    {
        private int electrify;
        public ElectrifyCondition(int electrify)
        {
            this.electrify = electrify;
        }
        public bool Verify(ContainerProcessor re)
        {
            // A stored 1 requires an electric container; any other stored value requires a
            // container that is not electric.
            if (re.Environment.IsElectric == (electrify == 1))
                return true;
            return false;
        }

        public bool Verify(MatterCondition ce, BaseArtifact ca)
        {
            return false;
        }
    }
    class FireCondition : ICondition
    {
        private int onfire;
        public FireCondition(int onfire)
        {
            this.onfire = onfire;
        }
        public bool Verify(ContainerProcessor re)
        {
            if (re.Environment.IsOnFire == (onfire == 1))
                return true;
            return false;
        }
        public bool Verify(MatterCondition ce, BaseArtifact ca)
        {
            // Passes whenever the artifact is on fire, whatever the stored setting or the matter.
            return ca.IsOnFire;
        }
    }
    class LightCondition : ICondition
    {
        private List<double> lights;
        public LightCondition(double[] light)
        {
            this.lights = new List<double>(light);
        }
        public bool Verify(ContainerProcessor re)
        {
            // Fewer than two bounds means no light requirement, so any container passes, even a
            // null one.
            if (lights == null || lights.Count < 2)
                return true;
            if (re == null)
                return false;
            // Lower bound inclusive, upper exclusive, so light equal to the upper bound fails.
            if (re.Environment.LightPower >= lights[0] && re.Environment.LightPower < lights[1])
            {
                return true;
            }
            return false;
        }

        public bool Verify(MatterCondition ce, BaseArtifact ca)
        {
            return false;
        }
    }
    class PressureCondition : ICondition
    {
        private List<double> pressures;
        public PressureCondition(double[] pressure)
        {
            this.pressures = new List<double>();
            this.pressures.AddRange(pressure);
        }

        public bool Verify(ContainerProcessor re)
        {
            // Both bounds are inclusive here, unlike the light and temperature checks.
            if (re.Environment.Pressure >= pressures[0] && re.Environment.Pressure <= pressures[1])
            {
                return true;
            }
            return false;
        }

        public bool Verify(MatterCondition ce, BaseArtifact ca)
        {
            return false;
        }
    }
    /// <summary>
    /// The parameterless constructor leaves the reaction list unset, so GetReactionEnvironment
    /// needs an instance built with the other constructor.
    /// </summary>
    public class ReactCondition
    {
        private List<ChemReactionData> reactionformulas;
        private List<ICondition> conditionslist = new List<ICondition>();
        private List<ChemReactionData> relateformulas = new List<ChemReactionData>();
        private List<ReactionEnvironment> relateenvironment = new List<ReactionEnvironment>();
        public ReactCondition(bool creatall)
        {
            this.reactionformulas = ChemDataInstance.Instance.ReactionInstance.Reactions;
            // Builds one instance of every class in loaded assemblies that implements ICondition,
            // using a parameterless constructor. Classes without one are skipped.
            Type[] allicondis = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a => a.GetTypes()).Where(t => t.GetInterfaces()
                .Contains(typeof(ICondition))).ToArray();
            foreach (var t in allicondis)
            {
                // Interfaces, abstract types and types without a public parameterless constructor
                // are passed over; each condition class above takes constructor arguments, so none
                // of them is created here.
                if (t.IsClass && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
                    conditionslist.Add(Activator.CreateInstance(t) as ICondition);
            }
        }

        /// <summary>
        /// Adds each reaction whose reactants cover every given InChI string: for [A, B], a
        /// reaction with reactants A, B and C is added, one with only A is not.
        /// </summary>
        public void GetReactionEnvironment(string[] reacts)
        {
            var matchcount = 0;

            foreach (var route in reactionformulas)
            {
                for (int rt = 0; rt < reacts.Length; rt++)
                {
                    // Counts per given identifier, so a repeated identifier counts twice; an empty
                    // array matches every reaction, since 0 equals 0.
                    if (route.Reactants.Any(r => r.chemical.Record.inChi == reacts[rt]))
                    {
                        matchcount++;
                    }
                }
                if (matchcount == reacts.Length)
                {
                    // The list is not cleared here, so calling again appends matches after earlier
                    // ones, repeats included.
                    relateformulas.Add(route);
                }
                matchcount = 0;
            }
        }

        private void TransEnvironment()
        {
            relateenvironment.Clear();
            for (int i = 0; i < relateformulas.Count; i++)
            {
            }
        }
        public ReactCondition()
        {

        }

        private void UpdateCurrentConditons(List<string> reactmatter)
        {

        }
        public bool Verify(List<string> reactmatters, ReactionEnvironment em)
        {
            UpdateCurrentConditons(reactmatters);
            return true;
        }
    }
}
