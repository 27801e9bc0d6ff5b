/*
 * How ArtifactFactory reads percents: as mass shares, or as concentration per litre.
 */
namespace RalvoRo.ChemistryEngine.Data
{
    enum SubstancesType
    {
        MassFraction = 0,
        VolumeMolarity = 1
    }
}
