using System;
using RalvoRo.ChemistryEngine.Data;

namespace RalvoRo.ChemistryEngine.Interface
{
    /// <summary>
    /// It's used for transmitting the information of chemical substance.
    /// </summary>
    [Serializable]
    public class ChemArtifactInfo
    {
        /// <summary>
        /// The parameterless constructor leaves Density alone, so it keeps its default of 0.
        /// </summary>
        public string ComponentId { get; internal set; }
        /// <summary>
        /// The Chinese name of this artifact.
        /// </summary>
        public string CnName { get; internal set; }

        /// <summary>
        /// Physical form of an artifact at the current temperature.
        /// </summary>
        public PhysicalType PhyType { get; internal set; }
        /// <summary>
        /// Density of artifact
        /// </summary>
        public double Density { get; internal set; }

        /// <summary>
        /// Mass of artifact
        /// </summary>
        public double Mass { get; internal set; }

        /// <summary>
        /// Moles of artifact
        /// </summary>
        public double Mole { get; internal set; }

        /// <summary>
        /// Volume of artifact
        /// </summary>
        public double Volume { get; internal set; }

        /// <summary>
        /// Starts as an empty record: empty strings rather than null, PhysicalType.Invalid, and
        /// zero amounts.
        /// </summary>
        public ChemArtifactInfo()
        {
            this.ComponentId = string.Empty;
            this.CnName = string.Empty;
            this.PhyType = PhysicalType.Invalid;
            this.Mass = 0;
            this.Mole = 0;
            this.Volume = 0;
        }

        /// <summary>
        /// Copies field by field into this instance. A null argument throws NullReferenceException.
        /// </summary>
        public void Copy(ChemArtifactInfo copy)
        {
            this.ComponentId = copy.ComponentId;
            this.CnName = copy.CnName;
            this.PhyType = copy.PhyType;
            this.Density = copy.Density;
            this.Mass = copy.Mass;
            this.Mole = copy.Mole;
            this.Volume = copy.Volume;
        }

    }
}
