/*
 * Thin wrapper holding one ChemVersionRecord, which ChemVersionInstance lists and searches.
 */
namespace RalvoRo.ChemistryEngine.Data
{
    class ChemVersionData
    {
        public ChemVersionRecord Record { get; private set; }

        public ChemVersionData(ChemVersionRecord record)
        {
            Record = record;
        }
    }
}
