/*
 * Field holder for one ion condition: a formula, an exist flag and a concentration array.
 */
namespace RalvoRo.ChemistryEngine.Data
{
    class IonCondition
    {
        public string formula;
        public bool exist;
        public double[] concentration;
    }
}
