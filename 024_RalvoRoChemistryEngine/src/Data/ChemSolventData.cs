/*
 * Wraps a solvent record unchanged and exposes it read-only through Record.
 */
namespace RalvoRo.ChemistryEngine.Data
{
    class ChemSolventData
    {
        public ChemSolventData(ChemSolventRecord record)
        {
            Record = record;
        }

        public ChemSolventRecord Record { get; private set; }
    }
}
