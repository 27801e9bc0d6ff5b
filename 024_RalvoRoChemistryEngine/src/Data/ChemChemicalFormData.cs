/*
 * Wraps a ChemChemicalFormRecord and exposes its stored integer phyType as a PhysicalType by
 * direct cast.
 */
using LitJson;

namespace RalvoRo.ChemistryEngine.Data
{
    class ChemChemicalFormData
    {
        public ChemChemicalFormRecord Record { get; private set; }

        public ChemChemicalFormData(ChemChemicalFormRecord record)
        {
            Record = record;
        }

        public PhysicalType PhyType { get { return (PhysicalType)Record.phyType; } }
    }
}
