/*
 * Thin wrapper holding one ChemIonRecord; ChemDataHelper.CalcValencyLCM reads its valency through
 * Record.
 */
namespace RalvoRo.ChemistryEngine.Data
{
    class ChemIonData
    {
        public ChemIonRecord Record { get; private set; }

        public ChemIonData(ChemIonRecord record)
        {
            Record = record;
        }
    }
}
