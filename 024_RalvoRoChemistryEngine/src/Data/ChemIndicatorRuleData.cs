/*
 * Wraps one indicator rule record and parses its phenomenon JSON into IndicatorPhenExpression
 * objects on first read, then caches the array for every later read.
 */
using System;
using LitJson;

namespace RalvoRo.ChemistryEngine.Data
{
    class ChemIndicatorRuleData
    {
        public ChemIndicatorRuleData(ChemIndicatorRuleRecord record)
        {
            Record = record;
        }

        public ChemIndicatorRuleRecord Record { get; private set; }

        IndicatorPhenExpression[] phenomenons;
        public IndicatorPhenExpression[] Phenomenons
        {
            get
            {
                // Empty text or an empty parse caches an empty array. A real parse gives each
                // phenomenon a fresh GUID only once, because the array is cached, so the ids stay
                // the same across later reads.
                if (phenomenons == null)
                {
                    if (string.IsNullOrEmpty(Record.phenomenonJson))
                    {
                        phenomenons = new IndicatorPhenExpression[0];
                        return phenomenons;
                    }
                    var iPhens = JsonMapper.ToObject<IndicatorPhenExpression[]>(Record.phenomenonJson);
                    if (iPhens == null || iPhens.Length < 1)
                    {
                        phenomenons = new IndicatorPhenExpression[0];
                        return phenomenons;
                    }
                    phenomenons = iPhens;

                    foreach (var phen in iPhens)
                    {
                        phen.id = Guid.NewGuid().ToString();
                    }
                }
                return phenomenons;
            }
        }
    }
}
