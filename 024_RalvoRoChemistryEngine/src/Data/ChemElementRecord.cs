/*
 * Plain field holder for one chemical element's properties, read through ChemElementData.Record,
 * with no behaviour of its own.
 */
namespace RalvoRo.ChemistryEngine.Data
{
    class ChemElementRecord
    {
        public string formula;
        public string enName;
        public string cnName;
        public double relAtomMass;
        public short atomicNumber;
        public short cycle;
        public short group;
        public short partition;
        public bool isRadioactive;
        public bool isSynthetic;
        public bool isQuoted;
    }
}
