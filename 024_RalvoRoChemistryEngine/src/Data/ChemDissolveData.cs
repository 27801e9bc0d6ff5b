/*
 * Holds one chemical's dissolving data. That covers per-solvent solubility curves and dissolve
 * speeds, per-solvent dissolve-heat curves, and phenomena for dissolving and for precipitating.
 * Each JSON text field of the ChemDissolveRecord is parsed by the first call that needs it and
 * then cached, and every lookup is keyed by solvent InChI. A solvent without an entry yields 0
 * from the numeric getters and null from the phenomenon getters.
 */
using System;
using LitJson;
using System.Collections.Generic;
using RalvoRo.ChemistryEngine.Common;

namespace RalvoRo.ChemistryEngine.Data
{
    class ChemDissolveData
    {
        public ChemDissolveRecord Record { get; private set; }

        /// <summary>
        /// Both dictionaries stay null until their Parse...IfNeed method runs. After that they are
        /// non-null, even when the JSON text was empty.
        /// </summary>
        Dictionary<string, SolubilityDesc> SolubilityDict;
        Dictionary<string, DissolveHeatDesc> dissolveHeadDict;

        DissolvePhenExpression[] dissovePhens = null;
        DissolvePhenExpression[] precipitinePhens = null;

        public ChemDissolveData(ChemDissolveRecord record)
        {
            Record = record;
        }

        /// <summary>
        /// Returns the matching solvent's solubility curve value at the given temperature, or 0
        /// when that solvent has no entry.
        /// </summary>
        public double GetSolubility(string solventInChI, double temperature)
        {
            ParseSolubilityIfNeed(Record.solubilityJson);

            if (SolubilityDict.ContainsKey(solventInChI))
            {
                return SolubilityDict[solventInChI].solubilityCurve.GetValueAt(temperature);
            }

            return 0;
        }

        /// <summary>
        /// Speed is a single number per solvent, not a curve, so temperature plays no part here.
        /// </summary>
        public double GetDissolveSpeed(string solventInChI)
        {
            ParseSolubilityIfNeed(Record.solubilityJson);

            if (SolubilityDict.ContainsKey(solventInChI))
            {
                return SolubilityDict[solventInChI].speed;
            }

            return 0;
        }

        public double GetDissolveHeat(string solventInChI, double temperature)
        {
            ParseDissolveHeatIfNeed(Record.dissolveHeatJson);

            if (dissolveHeadDict.Count == 0)
            {
                return 0;
            }

            if (dissolveHeadDict.ContainsKey(solventInChI)) {
                return dissolveHeadDict[solventInChI].heatFitCurve.GetValueAt(temperature);
            }

            return 0;
        }

        /// <summary>
        /// Returns the first dissolve phenomenon in JSON order whose solventInChI matches; a later
        /// entry for the same solvent is never reached.
        /// </summary>
        public DissolvePhenExpression GetDissolvePhen(string solventInChI)
        {
            foreach (var phen in DissovePhens)
            {
                if (phen.solventInChI == solventInChI)
                {
                    return phen;
                }
            }

            return null;
        }

        public DissolvePhenExpression GetPrecipitinePhen(string solventInChI)
        {
            foreach (var phen in PrecipitinePhens)
            {
                if (phen.solventInChI == solventInChI)
                {
                    return phen;
                }
            }

            return null;
        }

        /// <summary>
        /// The dictionary is created before the empty check, so later calls return early instead of
        /// reparsing. An empty or null JSON text leaves it empty, which makes GetSolubility and
        /// GetDissolveSpeed return 0.
        /// </summary>
        void ParseSolubilityIfNeed(string solubilityJson)
        {
            if (SolubilityDict != null)
            {
                return;
            }
            SolubilityDict = new Dictionary<string, SolubilityDesc>();

            if (string.IsNullOrEmpty(solubilityJson))
            {
                return;
            }

			SolubilityJson temp = new SolubilityJson();
			SolubilityJson[] solubiltyArr = JsonMapper.ToObject<SolubilityJson[]>(solubilityJson);

            for (int i = 0; i < solubiltyArr.Length; i++)
            {
                // Each entry's solvent is resolved through the solvent table, and the dictionary
                // key comes from that table's record rather than from the JSON text. Keys must be
                // unique, since Dictionary.Add throws on a repeated key.
                var solvent = ChemDataInstance.Instance.SolventInstane.Get(solubiltyArr[i].solventInChI);
                SolubilityDesc desc = new SolubilityDesc(solubiltyArr[i].solventInChI, solubiltyArr[i].speed, solubiltyArr[i].svalue);

                SolubilityDict.Add(solvent.Record.inChI, desc);
            }
        }

        void ParseDissolveHeatIfNeed(string dissolveHeatJson)
        {
            if (dissolveHeadDict != null)
            {
                return;
            }
            dissolveHeadDict = new Dictionary<string, DissolveHeatDesc>();

            if (string.IsNullOrEmpty(dissolveHeatJson))
            {
                return;
            }

            DissolveHeatJson temp = new DissolveHeatJson();
            DissolveHeatJson[] dissolveHeatArr = JsonMapper.ToObject<DissolveHeatJson[]>(dissolveHeatJson);

            for (int i = 0; i < dissolveHeatArr.Length; i++)
            {
                DissolveHeatDesc desc = new DissolveHeatDesc(dissolveHeatArr[i].solventInChI, dissolveHeatArr[i].heatquantity);
                // Unlike the solubility table, this one is keyed by the InChI string exactly as
                // written in the JSON, with no solvent-table lookup.
                dissolveHeadDict.Add(desc.solventInChI, desc);
            }
        }

        DissolvePhenExpression[] DissovePhens
        {
            get
            {
                if (dissovePhens == null)
                {
                    dissovePhens = ParseDissolvePhen(Record.dissolvePhenJson);
                }

                return dissovePhens;
            }
        }

        DissolvePhenExpression[] PrecipitinePhens
        {
            get
            {
                if (precipitinePhens == null)
                {
                    precipitinePhens = ParseDissolvePhen(Record.precipitinePhenJson);
                }

                return precipitinePhens;
            }
        }
        /// <summary>
        /// Returns an empty array for empty text or a null parse, so GetDissolvePhen and
        /// GetPrecipitinePhen can loop without null checks.
        /// </summary>
        DissolvePhenExpression[] ParseDissolvePhen(string phenJson)
        {
            if (string.IsNullOrEmpty(phenJson))
            {
                return new DissolvePhenExpression[0];
            }

            DissolvePhenExpression[] phenomenons = JsonMapper.ToObject<DissolvePhenExpression[]>(phenJson);
            if (phenomenons == null)
            {
                phenomenons = new DissolvePhenExpression[0];
            }

            // Initialise phenomenon ids
            InitialisePhenID(phenomenons);

            return phenomenons;
        }

        /// <summary>
        /// Ids go on the expressions nested in each entry's exprssions array, not on the entry
        /// itself; entries whose array is null are skipped.
        /// </summary>
        void InitialisePhenID(IEnumerable<DissolvePhenExpression> phens)
        {
            if (phens == null)
            {
                return;
            }

            foreach (var phen in phens)
            {
                if (phen.exprssions != null)
                {
                    foreach (var exp in phen.exprssions)
                    {
                        exp.id = Guid.NewGuid().ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Pairs a solvent's dissolve speed with a FitCurve built from its solubility key frames.
        /// </summary>
        class SolubilityDesc
        {
            public string solventInChI;
            public double speed;
            public FitCurve solubilityCurve;

            public SolubilityDesc(string solventInChI, double speed, DDKeyFrame[] frames)
            {
                this.solventInChI = solventInChI;
                this.speed = speed;
                this.solubilityCurve = new FitCurve(frames);
            }
        }
        class DissolveHeatDesc
        {
            public string solventInChI;
            public FitCurve heatFitCurve;

            public DissolveHeatDesc(string solventInChI, DDKeyFrame[] frames)
            {
                this.solventInChI = solventInChI;
                this.heatFitCurve = new FitCurve(frames);
            }
        }
    }

    /// <summary>
    /// JSON shapes read by LitJson; svalue and heatquantity hold the key frames from which the
    /// solubility and heat curves are built.
    /// </summary>
    class SolubilityJson
    {
        public string solventInChI;
        public double speed;
        public DDKeyFrame[] svalue;
    }

    class DissolveHeatJson
    {
        public string solventInChI;
        public DDKeyFrame[] heatquantity;
    }
}
