/*
 * Holds the phenomena for one substance's phase changes: melting, solidifying, vaporising,
 * liquefying, sublimating, desublimating, plus additional ones. Each kind is parsed from its own
 * JSON field of the record. Every getter parses once through ParsePhenExpressions and caches the
 * array, so the GUID ids given at parse time stay the same for the life of this object.
 */
using LitJson;
using System;
using System.Collections.Generic;

namespace RalvoRo.ChemistryEngine.Data
{
    class ChemPhasePhenomenonData
    {
        public ChemPhasePhenomenonData(ChemPhasePhenomenonRecord record)
        {
            Record = record;
        }

        public ChemPhasePhenomenonRecord Record { get; private set; }

        PhasePhenExpression[] meltPhens;
        public PhasePhenExpression[] MeltPhens
        {
            get
            {
                // The cache works for every field because ParsePhenExpressions never returns null,
                // even for empty text.
                if (meltPhens == null)
                {
                    meltPhens = ParsePhenExpressions(Record.meltPhenJson);
                }
                return meltPhens;
            }
        }

        PhasePhenExpression[] concretePhens;
        public PhasePhenExpression[] ConcretePhens
        {
            get
            {
                if (concretePhens == null)
                {
                    concretePhens = ParsePhenExpressions(Record.concretePhenJson);
                }
                return concretePhens;
            }
        }

        PhasePhenExpression[] vaporizePhens;
        public PhasePhenExpression[] VaporizePhens
        {
            get
            {
                if (vaporizePhens == null)
                {
                    vaporizePhens = ParsePhenExpressions(Record.vaporizePhenJson);
                }
                return vaporizePhens;
            }
        }

        PhasePhenExpression[] liquefyPhens;
        public PhasePhenExpression[] LiquefyPhens
        {
            get
            {
                if (liquefyPhens == null)
                {
                    liquefyPhens = ParsePhenExpressions(Record.liquefyPhenJson);
                }
                return liquefyPhens;
            }
        }

        PhasePhenExpression[] sublimatePhens;
        public PhasePhenExpression[] SublimatePhens
        {
            get
            {
                if (sublimatePhens == null)
                {
                    sublimatePhens = ParsePhenExpressions(Record.sublimatePhenJson);
                }
                return sublimatePhens;
            }
        }

        PhasePhenExpression[] desublimatePhens;
        public PhasePhenExpression[] DesublimatePhens
        {
            get
            {
                if (desublimatePhens == null)
                {
                    desublimatePhens = ParsePhenExpressions(Record.desublimatePhenJson);
                }
                return desublimatePhens;
            }
        }

        PhasePhenExpression[] additionalPhenPhens;
        public PhasePhenExpression[] AdditionalPhenPhens
        {
            get
            {
                if (additionalPhenPhens == null)
                {
                    additionalPhenPhens = ParsePhenExpressions(Record.additionalPhenJson);
                }
                return additionalPhenPhens;
            }
        }

        /// <summary>
        /// Null or empty text and a null or zero-length parse all yield an empty array; otherwise
        /// each parsed phenomenon gets a new id before the array is returned.
        /// </summary>
        PhasePhenExpression[] ParsePhenExpressions(string phenJson)
        {
            if (string.IsNullOrEmpty(phenJson))
                return new PhasePhenExpression[0];

            var phens = JsonMapper.ToObject<PhasePhenExpression[]>(phenJson);

            if (phens == null || phens.Length < 1)
            {
                phens = new PhasePhenExpression[0];
            }

            InitialisePhenID(phens);

            return phens;
        }
        
        /// <summary>
        /// Overwrites any id that came from the JSON, so ids are unique per parse rather than per
        /// data row, and a second parse of the same text gives different ids.
        /// </summary>
        void InitialisePhenID(IEnumerable<PhasePhenExpression> phens)
        {
            if (phens == null)
                return;

            foreach (var phen in phens)
            {
                phen.id = Guid.NewGuid().ToString();
            }
        }
    }
}
