using RalvoRo.ChemistryEngine.Artifact;
using System;

/// <summary>
/// It's used for transmitting the information of chemical substance.
/// </summary>
namespace RalvoRo.ChemistryEngine.Interface
{
    [Serializable]
    public class ChemMatterInfo
    {
        /// <summary>
        /// material name
        /// </summary>
        public string matName;
        /// <summary>
        /// reference inChi which is the unique identifier of the matter.
        /// </summary>
        public string inChi;
        /// <summary>
        /// color for visual. The form is #RRGGBB.
        /// </summary>
        public string color;
        /// <summary>
        /// reference layer in physical layer
        /// </summary>
        public int layer;

        /// <summary>
        /// this matter quality / total quality at current moment
        /// </summary>
        public double massPercent;

        /// <summary>
        /// this matter volume / total volume at current moment
        /// </summary>
        public double volumePercent;

        /// <summary>
        /// This constructor does not set inChi, so it remains null.
        /// </summary>
        public ChemMatterInfo(string matName, string color, double massPercent, double volumePercent, int layer)
        {
            this.matName = matName;
            this.color = color;
            this.layer = layer;
            this.massPercent = massPercent;
            this.volumePercent = volumePercent;
        }

        /// <summary>
        /// Leaves inChi null, while the text fields start as empty strings.
        /// </summary>
        public ChemMatterInfo()
        {
            this.matName = string.Empty;
            this.color = string.Empty;
            this.layer = 0;
            this.massPercent = 0;
            this.volumePercent = 0;
        }

        /// <summary>
        /// Fills this record from an engine matter, given the total mass and total volume of the
        /// whole container.
        /// </summary>
        internal void SetInfo(ChemicalMatter chemMatter, double tMass, double tVolume)
        {
            // A null matter leaves every field as it was.
            if (chemMatter == null)
            {
                return;
            }
            this.matName = chemMatter.formula;
            this.inChi = chemMatter.inchi;
            this.color = chemMatter.color;
            this.layer = chemMatter.layer;
            // The percentages are fractions, not values out of 100. For example, a mass of 2 with
            // tMass 8 gives 0.25. A zero total gives NaN or infinity without throwing.
            this.massPercent = chemMatter.GetMass() / tMass;
            this.volumePercent = chemMatter.GetVolume() / tVolume;
        }
    }
}
