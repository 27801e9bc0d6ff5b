/*
 * Static helpers that merge matter lists, find artifacts by matter, ion, electric state or guid,
 * and build or restore artifacts through ArtifactFactory. Lookups scan in list order and either
 * return the first hit or collect all hits into a new list, so earlier artifacts win when several
 * match. Drug creation reads drug data from the shared ChemDataInstance singleton before handing
 * off to the factory. Recovery turns any thrown exception into a logged error and a null result.
 */
using System;
using System.Collections.Generic;
using LitJson;
using RalvoRo.ChemistryEngine.Artifact;
using RalvoRo.ChemistryEngine.Data;
using RalvoRo.ChemistryEngine.Interface;

namespace RalvoRo.ChemistryEngine.Common {
    /// <summary>
    ///   <para>interal use</para>
    /// </summary>
    internal static class Utils {
        /// <summary>
        /// Merges srcMatters into dstMatters, keyed on inchi plus phyType. A match gets the source
        /// mol added; otherwise a pooled object copied from the source is appended, so source
        /// objects themselves are not added. Example: dst holds matter A liquid 1 mol, src holds A
        /// liquid 0.5 and A gas 0.2; dst ends with A liquid 1.5 and a new A gas 0.2. Because dst is
        /// searched on every pass, two src entries with the same key merge into one dst entry.
        /// </summary>
        internal static void MixMatters(ObjectPool<ChemicalMatter> pool, List<ChemicalMatter> dstMatters, List<ChemicalMatter> srcMatters) {
            for (var i = 0; i < srcMatters.Count; ++i) {
                var srcMatter = srcMatters[i];
                var foundMatter = FindMatter(dstMatters, srcMatter.inchi, srcMatter.phyType);
                if (foundMatter == null) {
                    foundMatter = pool.GetObject();
                    foundMatter.Copy(srcMatter);
                    dstMatters.Add(foundMatter);
                }else {
                    foundMatter.mol += srcMatter.mol;
                }
            }
        }

        /// <summary>
        /// Returns a new list, empty when nothing matches, of each artifact whose FindIons gives a
        /// non-null result.
        /// </summary>
        internal static List<BaseArtifact> FindArtifactByIons(IEnumerable<BaseArtifact> artifacts, string ionFormula) {
            var list = new List<BaseArtifact>();
            foreach (var baseArtifact in artifacts) {
                if (baseArtifact.FindIons(ionFormula) != null) {
                    list.Add(baseArtifact);
                }
            }
            return list;
        }

        /// <summary>
        /// Returns the first artifact in order that holds the matter. ShapeType.None turns the
        /// shape filter off. Returns null when nothing passes.
        /// </summary>
        internal static BaseArtifact FindArtifactByMatter(List<BaseArtifact> artifacts, string inchi, PhysicalType phyType, ShapeType shape = ShapeType.None) {
            foreach (var baseArtifact in artifacts) {
                if (baseArtifact.FindMatter(inchi, phyType) == null) continue;
                if (shape != ShapeType.None && baseArtifact.ShType != shape) continue;
                return baseArtifact;
            }
            return null;
        }

        /// <summary>
        /// Uses the same filters as FindArtifactByMatter but collects every match into a new list.
        /// </summary>
        internal static List<BaseArtifact> FindArtifactsByMatter(List<BaseArtifact> artifacts, string inchi, PhysicalType phyType, ShapeType shape = ShapeType.None) {
            var list = new List<BaseArtifact>();
            foreach (var baseArtifact in artifacts) {
                if (baseArtifact.FindMatter(inchi, phyType) == null) continue;
                if (shape != ShapeType.None && baseArtifact.ShType != shape) continue;
                list.Add(baseArtifact);
            }
            return list;
        }

        /// <summary>
        /// An artifact must pass the matter, shape and electric tests to be returned; one that
        /// fails the electric test is skipped and the scan goes on.
        /// </summary>
        internal static BaseArtifact FindElecArtifactByMatter(List<BaseArtifact> artifacts, ElectrifyDemand electrify, string inchi, PhysicalType phyType, ShapeType shape = ShapeType.None) {
            foreach (var baseArtifact in artifacts) {
                if (baseArtifact.FindMatter(inchi, phyType) == null) continue;
                if (shape != ShapeType.None && baseArtifact.ShType != shape) continue;
                // Electrify matches any nonzero current or potential. Positive needs either
                // value above zero. Every other demand value is treated as negative. A zero
                // current with a potential of 2 still counts as positive.
                if (electrify == ElectrifyDemand.Electrify) {
                    if (baseArtifact.ElectricCurrent != 0 || baseArtifact.ElectricPotential != 0) {
                        return baseArtifact;
                    }
                }else if (electrify == ElectrifyDemand.PositiveElectricity) {
                    if (baseArtifact.ElectricCurrent > 0 || baseArtifact.ElectricPotential > 0) {
                        return baseArtifact;
                    }
                }else {
                    if (baseArtifact.ElectricCurrent < 0 || baseArtifact.ElectricPotential < 0) {
                        return baseArtifact;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Both inchi and phyType must match, with ordinal string equality; the first match wins
        /// and null means none.
        /// </summary>
        internal static ChemicalMatter FindMatter(List<ChemicalMatter> matters, string inchi, PhysicalType phyType) {
            foreach (var matter in matters) {
                if (matter.inchi == inchi && matter.phyType == phyType) {
                    return matter;
                }
            }

            return null;
        }

        internal static BaseArtifact FindArtifactById(IEnumerable<BaseArtifact> artifacts, string id) {
            foreach (var artifact in artifacts) {
                // String == compares by value, so a null id matches only an artifact whose Guid is
                // null.
                if (artifact.Guid == id) {
                    return artifact;
                }
            }

            return null;
        }

        internal static BaseArtifact CreateArtifactFromDrug(int drugId, double amount, ArtifactUnitType unit = ArtifactUnitType.g) {
            // Passes an empty guid through to the full overload.
            return CreateArtifactFromDrug(string.Empty, drugId, amount, unit);
        }

        internal static BaseArtifact CreateArtifactFromDrug(string guid, int drugId, double amount, ArtifactUnitType unit = ArtifactUnitType.g) {
            // Zero or negative amounts return null before any drug data is read.
            if (amount <= 0) {
                return null;
            }

            var drugData = ChemDataInstance.Instance.DrugInstance.Get(drugId);
            // An unknown drugId gives null rather than an exception.
            if (drugData == null) {
                return null;
            }

            return ArtifactFactory.CreateArtifactFromDrug(guid, drugData, amount, unit);
        }

        internal static BaseArtifact RecoverArtifact(ChemArtifactRecord artifactRecord) {
            // Any exception from the factory is caught and the record is serialized with LitJson
            // into the log, so callers must check for null.
            try {
                return ArtifactFactory.RecoverArtifact(artifactRecord);
            }catch (Exception e) {
                Logger.LogError("recover artifact exception: {0}, record: {1}", e.Message, JsonMapper.ToJson(artifactRecord));
                return null;
            }
        }
    }
}
