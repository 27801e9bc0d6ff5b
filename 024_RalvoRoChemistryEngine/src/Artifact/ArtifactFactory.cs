/*
 * Builds artifacts, each holding a list of chemical matters, either from a drug definition and a
 * requested amount or from a saved artifact record. Both paths copy the names and shape. For a
 * Solution they pick as solvent the last listed substance found in the solvent table. They then
 * create solvent or solute matters for solutions and plain matters otherwise, and pass the list to
 * InitMatters. Chemical and form data come from the shared ChemDataInstance tables, so those
 * tables must be loaded before either method runs.
 */
using System.Collections.Generic;
using RalvoRo.ChemistryEngine.Data;
using RalvoRo.ChemistryEngine.Interface;

namespace RalvoRo.ChemistryEngine.Artifact
{
    static class ArtifactFactory
    {
        /// <summary>
        /// Returns null in four cases: the drug is not in mass-fraction mode and is not a Solution
        /// measured in ml; more than one substance has percent 0; no substance has percent 0 in
        /// that mode; or the solutes alone reach the requested volume.
        /// </summary>
        public static BaseArtifact CreateArtifactFromDrug(
            string guid,
            ChemDrugData drug,
            double amount,
            ArtifactUnitType unit
        )
        {

            var artifact = new BaseArtifact(guid, drug.ArtType);
            artifact.CnName = drug.Record.cnName;
            artifact.EnName = drug.Record.enName;
            artifact.ShType = drug.ArtShape;
            string solventInChi = string.Empty;
            // When several substances are solvents the last one found wins; if none is,
            // solventInChi stays empty and solutes are tagged with that empty value.
            if (drug.ArtType == ArtifactType.Solution)
            {
                foreach (var sub in drug.Substances.substances)
                {
                    var solvent = ChemDataInstance.Instance.SolventInstane.Get(sub.chemical.Record.inChi);
                    if (solvent != null) solventInChi = sub.chemical.Record.inChi;
                }
            }

            var matters = new List<ChemicalMatter>();
            if (drug.Substances.subsType == SubstancesType.MassFraction)
            {
                double sumPercents = 0;
                double volume = 0;
                double mass = 0;
                foreach (var sub in drug.Substances.substances)
                {
                    var form = sub.chemicalForm;
                    // The factor 100 is in both sums and cancels, so Density is the mass-weighted
                    // harmonic mean of the form densities. For example, 50% at density 1 and 50%
                    // at density 2 give 10000 / 7500 ≈ 1.33.
                    volume += 100 * sub.percent / form.Record.density;
                    mass += 100 * sub.percent;
                    sumPercents += sub.percent;
                }
                artifact.Density = mass / volume;
                foreach (var sub in drug.Substances.substances)
                {
                    var chem = sub.chemical;
                    var form = sub.chemicalForm;
                    var mole = 0.0;
                    // Percents are divided by their sum, so they need not add up to 100. For 10 g
                    // with a share of 36.5 out of 100 and relMass 36.5, mole = 10 × 36.5 / 100 /
                    // 36.5 = 0.1. For ml the amount is first turned into grams with the mixture
                    // density; any other unit leaves mole at 0.
                    if (unit == ArtifactUnitType.g)
                        mole = amount * sub.percent / sumPercents / chem.Record.relMass;
                    else if (unit == ArtifactUnitType.ml)
                        mole = (amount * artifact.Density * sub.percent / sumPercents) / chem.Record.relMass;
                    ChemicalMatter matter = null;
                    if (drug.ArtType == ArtifactType.Solution)
                    { // 生成溶液中的物质
                        matter = ChemicalMatter.CreateSolutionMatter(solventInChi, chem, form, mole);
                        matters.Add(matter);
                    }
                    else
                    {
                        matter = ChemicalMatter.Create(chem, form, mole, sub.layer, sub.cover);
                        matters.Add(matter);
                    }
                    // Reassigned because CreateSolutionMatter, and Create for a solvent chemical,
                    // build the matter without layer and cover. sub.chemical and sub.chemicalForm
                    // must be non-null, since the created matter is dereferenced here.
                    matter.layer = sub.layer;
                    matter.cover = sub.cover;
                }
            }
            else
            {
                // In this mode each substance's percent is read as a concentration per litre of
                // the final volume, and the substance with percent 0 fills whatever volume
                // remains.
                if (drug.ArtType != ArtifactType.Solution || unit != ArtifactUnitType.ml)
                    return null;
                DrugSubstance waterSub = null;
                double volume = 0;
                foreach (var sub in drug.Substances.substances)
                {
                    var chem = sub.chemical;
                    var form = sub.chemicalForm;
                    // A percent of 0 marks the filler substance; a second such substance makes the
                    // drug invalid.
                    if (sub.percent == 0)
                    {
                        if (waterSub != null)
                            return null;
                        waterSub = sub;
                        continue;
                    }
                    // soluMass is a mole count and is passed below as mol: amount in ml / 1000
                    // gives litres, times the concentration. For 100 ml at 1 that is 0.1 mol,
                    // which at relMass 58.5 and density 2.16 adds about 2.71 ml to volume.
                    var soluMass = amount / 1000 * sub.percent;
                    volume += soluMass * chem.Record.relMass / form.Record.density;
                    // The solutes must leave room for the filler, so reaching the requested volume
                    // aborts with null.
                    if (volume >= amount)
                        return null;
                    
                    if (drug.ArtType == ArtifactType.Solution)
                        matters.Add(ChemicalMatter.CreateSolutionMatter(solventInChi, chem, form, soluMass));
                    else
                        matters.Add(ChemicalMatter.Create(chem, form, soluMass, sub.layer, sub.cover));
                }
                if (waterSub != null)
                {
                    var chem = waterSub.chemical;
                    var form = waterSub.chemicalForm;
                    // The filler takes the remaining volume at its own density. Continuing the
                    // example, 100 − 2.71 = 97.29 ml at density 1 is 97.29 g, about 5.4 mol at
                    // relMass 18. Density is not set on this path.
                    double mass = form.Record.density * (amount - volume);
                    // Create is used rather than CreateSolutionMatter, so the filler becomes a
                    // SolventMatter only if it is in the solvent table.
                    ChemicalMatter matter = ChemicalMatter.Create(chem, form, mass / chem.Record.relMass, waterSub.layer, waterSub.cover);
                    matters.Add(matter);
                }
                else
                {
                    return null;
                }
            }
            artifact.InitMatters(matters);
            return artifact;
        }

        /// <summary>
        /// Rebuilds an artifact from a record of the fields ChemicalMatter.GetRecord saves,
        /// returning null only for a null record. Every matter's InChI and physical type must
        /// resolve in the chemical and form tables, because both lookups are dereferenced.
        /// </summary>
        public static BaseArtifact RecoverArtifact(ChemArtifactRecord artifactRecord)
        {
            if (artifactRecord == null)
                return null;
            var artifact = new BaseArtifact(artifactRecord.guid, artifactRecord.artType);
            artifact.CnName = artifactRecord.cnName;
            artifact.EnName = artifactRecord.enName;
            artifact.ShType = artifactRecord.shType;
            double volume = 0;
            double mass = 0;
            foreach (var rec in artifactRecord.matters)
            {
                var chem = ChemDataInstance.Instance.ChemicalInstance.Get(rec.inChi);
                var form = ChemDataInstance.Instance.ChemicalFormInstance.Get(rec.inChi, rec.phyType);
                // Each matter contributes mass = mole × relMass and volume = mass / density; e.g.
                // 0.1 mol at relMass 58.5 is 5.85 g and, at density 2.16, about 2.71 ml.
                var subMass = rec.mole * chem.Record.relMass;
                volume += subMass / form.Record.density;
                mass += subMass;
            }
            artifact.Density = mass / volume;
            string solventInChi = string.Empty;
            if (artifactRecord.artType == ArtifactType.Solution)
            {
                foreach (var rec in artifactRecord.matters)
                {
                    var solvent = ChemDataInstance.Instance.SolventInstane.Get(rec.inChi);
                    if (solvent != null) solventInChi = rec.inChi;
                }
            }

            var matters = new List<ChemicalMatter>();
            foreach (var rec in artifactRecord.matters)
            {
                var chem = ChemDataInstance.Instance.ChemicalInstance.Get(rec.inChi);
                var form = ChemDataInstance.Instance.ChemicalFormInstance.Get(rec.inChi, rec.phyType);
                ChemicalMatter matter = null;
                if (artifactRecord.artType == ArtifactType.Solution)
                { // 生成溶液中的物质
                    matter = ChemicalMatter.CreateSolutionMatter(solventInChi, chem, form, rec.mole);
                    matters.Add(matter);
                }
                else
                {
                    matter = ChemicalMatter.Create(chem, form, rec.mole, rec.layer, rec.cover);
                    matters.Add(matter);
                }
                // Reassigned because solution and solvent matters are built without layer and
                // cover.
                matter.layer = rec.layer;
                matter.cover = rec.cover;
            }
            artifact.InitMatters(matters);
            // The totals summed from the record are assigned after InitMatters, as the last step
            // before returning.
            artifact.Mass = mass;
            artifact.Volume = volume;
            return artifact;
        }
    }
}
