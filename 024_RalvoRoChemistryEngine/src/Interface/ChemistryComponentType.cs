/*
 * Component kinds; Unknown is -1, so default 0 matches no member.
 */
namespace RalvoRo.ChemistryEngine.Interface
{
    public enum ChemistryComponentType
    {
        Unknown = -1,
        Container = 1,
        Artifact = 2,
    }
}
