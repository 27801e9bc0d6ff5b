/*
 * Holds the anode and cathode artifacts of an electrode setup and its electron transfer amount.
 */
namespace RalvoRo.ChemistryEngine.Data
{
    using RalvoRo.ChemistryEngine.Artifact;

    class ElectrodeData
    {
        public BaseArtifact anodeArt;
        public BaseArtifact cathodeArt;
        public double transElectron;
    }
}
