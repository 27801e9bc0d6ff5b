/*
 * Thin wrapper that holds one ChemElementRecord and exposes it through a read-only Record
 * property.
 */
using LitJson;

namespace RalvoRo.ChemistryEngine.Data
{
    class ChemElementData
    {
        public ChemElementRecord Record { get; private set; }

        public ChemElementData(ChemElementRecord record)
        {
            Record = record;
        }
    }
}
