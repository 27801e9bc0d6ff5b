/*
 * Holds the ICondition checks that the condition analyzer calls: contact with gas, contact with
 * liquid and electric current are checked per artifact, and shock and stir are checked per
 * container. Each class keeps an integer setting from its constructor. The artifact-level checks
 * first require that the artifact contains the condition's chemical in the condition's physical
 * type. Contact, shock and stir compare a true/false state against the setting equal to 1.
 */
using RalvoRo.ChemistryEngine.Artifact;
using RalvoRo.ChemistryEngine.Data;


namespace RalvoRo.ChemistryEngine.Core
{
    /// <summary> 接触气体条件 </summary>
    internal class ContactGasConditions : ICondition
    {
        public int contactGas;

        public ContactGasConditions(int contactGas)
        {
            this.contactGas = contactGas;
        }

        public bool Verify(ContainerProcessor container) { return true; }

        public bool Verify(MatterCondition condition, BaseArtifact artifact)
        {
            if (condition == null || artifact == null) return false;
            if (artifact.FindMatter(condition.chemical, condition.type) == null) return false;

            // A setting of 1 requires the artifact to touch gas; any other value requires that it
            // does not.
            return artifact.IsContactGas == (contactGas == 1);
        }
    }

    /// <summary> 接触液体条件 </summary>
    internal class ContactLiquidConditions : ICondition
    {
        public int contactLiquid;

        public ContactLiquidConditions(int contactLiquid)
        {
            this.contactLiquid = contactLiquid;
        }

        public bool Verify(ContainerProcessor container) { return false; }

        public bool Verify(MatterCondition condition, BaseArtifact artifact)
        {
            if (condition == null || artifact == null) return false;
            if (artifact.FindMatter(condition.chemical, condition.type) == null) return false;

            // Same rule as the gas check: 1 demands liquid contact and every other value demands
            // its absence.
            return artifact.IsContactLiquid == (contactLiquid == 1);
        }
    }

    /// <summary> 电流条件 </summary>
    internal class ElectricCondition : ICondition
    {
        private int electric;

        public ElectricCondition(int electric)
        {
            this.electric = electric;
        }

        public bool Verify(ContainerProcessor container) { return false; }

        public bool Verify(MatterCondition condition, BaseArtifact artifact)
        {
            if (artifact == null) return false;
            if (artifact.FindMatter(condition.chemical, condition.type) == null) return false;

            // 0 only requires that the matter is present, -1 requires negative current, 1 positive
            // current, and any other value any non-zero current.
            if (electric == 0) return true;
            if (electric == -1) return artifact.ElectricCurrent < 0;
            if (electric == 1) return artifact.ElectricCurrent > 0;

            return artifact.ElectricCurrent != 0;
        }
    }

    /// <summary> 振荡条件 </summary>
    internal class ShockCondition : ICondition
    {
        private int shock;

        public ShockCondition(int shock)
        {
            this.shock = shock;
        }

        /// <summary>
        /// == binds tighter than ^, so this passes when IsShock equals (shock == 1): shock 1 needs
        /// shaking, any other value needs none.
        /// </summary>
        public bool Verify(ContainerProcessor container) { if (!(container.Environment.IsShock ^ shock == 1)) return true; return false; }

        public bool Verify(MatterCondition condition, BaseArtifact artifact) { return false; }
    }

    /// <summary> 搅动条件 </summary>
    internal class StirCondition : ICondition
    {
        private int stir;

        public StirCondition(int stir)
        {
            this.stir = stir;
        }

        /// <summary>
        /// Same rule as the shock check, applied to IsStir.
        /// </summary>
        public bool Verify(ContainerProcessor container) { if (!(container.Environment.IsStir ^ stir == 1)) return true; return false; }

        public bool Verify(MatterCondition condition, BaseArtifact artifact) { return false; }
    }
}
