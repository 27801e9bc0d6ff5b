/*
 * Flat data for one adsorb rule; the three Json fields carry raw JSON text that ChemAdsorbRuleData
 * parses on demand.
 */
namespace RalvoRo.ChemistryEngine.Data
{
    class ChemAdsorbRuleRecord
    {
        public short ruleId;
        public string ruleDesc;
        public string adsorbMatterJson;
        public double coefficient;
        public string adsorbedMatterJson;
        public string phenomenonsJson;
        public double speed;
    }
}
