/*
 * Wraps a ChemAdsorbRuleRecord and turns its JSON text fields into objects on first read, caching
 * them in private fields. AdsorbMatter and AdsorbedMatter stay null while their JSON text is empty
 * or null, and are checked again on each read.
 */
using LitJson;

namespace RalvoRo.ChemistryEngine.Data
{
    class ChemAdsorbRuleData
    {
        public ChemAdsorbRuleRecord Record { get; private set; }

        RelativeMatter adsorbMatter;
        RelativeMatter adsorbedMatter;
        PhenomenonExpression[] phenomenons;

        public ChemAdsorbRuleData(ChemAdsorbRuleRecord record)
        {
            Record = record;
        }

        public RelativeMatter AdsorbMatter
        {
            get
            {
                if (adsorbMatter == null
                    && !string.IsNullOrEmpty(Record.adsorbMatterJson))
                {
                    adsorbMatter = JsonMapper.ToObject<RelativeMatter>(Record.adsorbMatterJson);
                }

                return adsorbMatter;
            }
        }
        public RelativeMatter AdsorbedMatter
        {
            get
            {
                if (adsorbedMatter == null
                    && !string.IsNullOrEmpty(Record.adsorbedMatterJson))
                {
                    adsorbedMatter = JsonMapper.ToObject<RelativeMatter>(Record.adsorbedMatterJson);
                }

                return adsorbedMatter;
            }
        }
        public PhenomenonExpression[] Phenomenons
        {
            get
            {
                // ParsePhenomenonExpressions never returns null, so this branch runs once. That
                // matters because every parse stamps new GUID ids, and a second parse would change
                // the ids that earlier callers saw.
                if (phenomenons == null)
                {
                    phenomenons = ChemDataHelper.ParsePhenomenonExpressions(Record.phenomenonsJson);
                }

                return phenomenons;
            }
        }
    }
}
