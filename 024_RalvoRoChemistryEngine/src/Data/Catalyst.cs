/*
 * Plain field holder for one catalyst; leastAmount starts at 0 unless assigned.
 */
namespace RalvoRo.ChemistryEngine.Data
{
    class Catalyst
    {
        public string inChi;
        public PhysicalType phType;
        public double leastAmount = 0;
        public double speed;
    }
}
