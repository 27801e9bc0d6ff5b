/*
 * Wraps an engine-side chemical artifact in a component that the rest of the program reads and
 * modifies. The artifact is attached by one of the OnCreate or OnRecover paths, which build or
 * rebuild it and then run the base OnCreate with the component ID. OnRemove destroys it and drops
 * it. Read properties forward to the artifact and fall back to fixed defaults when none is
 * attached. Writable properties do not touch the artifact directly; they hand a closure to
 * RegisterAffair, which routes it through the owning container when one is found.
 * GetArtifactRecord produces the snapshot that RecoverEngineArtifact later turns back into an
 * artifact.
 */
using System;
using System.Collections.Generic;
using RalvoRo.ChemistryEngine.Common;
using RalvoRo.ChemistryEngine.Container;
using RalvoRo.ChemistryEngine.Data;

namespace RalvoRo.ChemistryEngine.Interface
{
    /// <summary>
    /// 化学物品组件
    /// </summary>
    public class ArtifactComponent : ChemistryComponentBase
    {
        private const double MAX_AMOUNT = 1000;

        /// <summary>
        /// Backing artifact. It is null before creation, after a failed create or recover, and
        /// after OnRemove. Creation, recovery, removal, the record snapshot and the matter queries
        /// use this field directly, while the public getters and setters go through EngineArtifact.
        /// </summary>
        private RalvoRo.ChemistryEngine.Artifact.BaseArtifact engineArtifact;

        /// <summary>
        /// Virtual, so a subclass can supply a different artifact to the getters and setters.
        /// Overriding it does not change what the methods that use the field directly see.
        /// </summary>
        internal virtual RalvoRo.ChemistryEngine.Artifact.BaseArtifact EngineArtifact
        {
            get
            {
                return engineArtifact;
            }
        }

        /// <summary>
        /// 所属容器的GUID
        /// </summary>
        public string ContainerID { get; internal set; }

        #region ChemistryComponentBase
        /// <summary>
        /// 获取化学组件类型
        /// </summary>
        public override ChemistryComponentType ComponentType
        {
            get
            {
                return ChemistryComponentType.Artifact;
            }
        }
        #endregion ChemistryComponentBase

        #region Artifact

        /// <summary>
        /// 物品中文名称
        /// </summary>
        public string CnName
        {
            // Each getter checks for a missing artifact and returns a neutral default instead of
            // throwing: empty names, Undefined, Invalid or None types, zero amounts, and a PH of
            // 7.
            get
            {
                if (EngineArtifact != null)
                {
                    return EngineArtifact.CnName;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// 物品英文名称
        /// </summary>
        public string EnName
        {
            get
            {
                if (EngineArtifact != null)
                {
                    return EngineArtifact.EnName;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// 物品的组分
        /// </summary>
        public List<ChemMatterInfo> MatterInfos
        {
            get
            {
                if (EngineArtifact != null)
                {
                    // Returns the result of ObjectCopier.Clone on the artifact's list rather than
                    // the list itself, unlike the internal Matters property, which hands out the
                    // artifact's own list.
                    return ObjectCopier.Clone(EngineArtifact.MatterInfos);
                }
                return new List<ChemMatterInfo>();
            }
        }

        /// <summary>
        /// 物品的类型
        /// </summary>
        public ArtifactType ArtType
        {
            get
            {
                if (EngineArtifact != null)
                {
                    return EngineArtifact.ArtType;
                }
                return ArtifactType.Undefined;
            }
        }

        /// <summary>
        /// 物品的具体类型
        /// </summary>
        public PhysicalType PhyType
        {
            get
            {
                if (EngineArtifact != null)
                {
                    return EngineArtifact.PhyType;
                }
                return PhysicalType.Invalid;
            }
        }

        /// <summary>
        /// 物品的形状
        /// </summary>
        public ShapeType ShType
        {
            get
            {
                if (EngineArtifact != null)
                {
                    return EngineArtifact.ShType;
                }
                return ShapeType.None;
            }
            set
            {
                // The artifact is read into a local before the closure is built, so a deferred
                // affair acts on the artifact attached at the time of the set, even if OnRemove
                // later clears the field. With no artifact the assignment is dropped without
                // notice.
                var artifact = EngineArtifact;
                if (artifact != null)
                {
                    RegisterAffair(() => artifact.ShType = value);
                }
            }
        }

        /// <summary>
        /// 物品的密度，单位g/m^3
        /// </summary>
        public double Density
        {
            get
            {
                if (EngineArtifact != null)
                {
                    return EngineArtifact.Density;
                }
                return 0;
            }
        }

        /// <summary>
        /// 物品的颜色（16进制RGB，eg：B71F1F】
        /// </summary>
        public string Color
        {
            get
            {
                // Fixed value; it does not consult the engine artifact.
                return string.Empty;
            }
        }

        /// <summary>
        /// 物品的透明度（0～255）
        /// </summary>
        public int Alpha
        {
            get
            {
                // Always 255, the top of the documented 0 to 255 range, independent of the
                // artifact.
                return 255;
            }
        }

        /// <summary>
        /// 物品的酸碱度
        /// </summary>
        public double PH
        {
            get
            {
                if (EngineArtifact != null)
                {
                    return EngineArtifact.PH;
                }
                return 7;
            }
        }

        /// <summary>
        /// 物品的电导率
        /// </summary>
        public double Conductivity
        {
            get
            {
                if (EngineArtifact != null)
                {
                    return EngineArtifact.Conductivity;
                }
                return 0;
            }
        }

        /// <summary>
        /// 物品的质量
        /// </summary>
        public double Mass
        {
            get
            {
                if (EngineArtifact != null)
                {
                    return EngineArtifact.Mass;
                }
                return 0;
            }
        }

        /// <summary>
        /// 物品的物质的量
        /// </summary>
        public double Mole
        {
            get
            {
                if (EngineArtifact != null)
                {
                    return EngineArtifact.Mole;
                }
                return 0.0;
            }
        }

        /// <summary>
        /// 物品的体积
        /// </summary>
        public double Volume
        {
            get
            {
                if (EngineArtifact != null)
                {
                    return EngineArtifact.Volume;
                }
                return 0;
            }
        }

        /// <summary>
        /// 物品的温度
        /// </summary>
        public double Temperature
        {
            get
            {
                if (EngineArtifact != null)
                {
                    return EngineArtifact.Temperature;
                }
                return 0;
            }
        }

        /// <summary>
        /// 物品是否在燃烧
        /// </summary>
        public bool IsOnFire
        {
            get
            {
                // False when no artifact is attached, because the && stops before the artifact is
                // read.
                return EngineArtifact != null && EngineArtifact.IsOnFire;
            }
            set
            {
                var artifact = EngineArtifact;
                if (artifact != null)
                {
                    // Whether the new value is applied at once or later depends on RegisterAffair
                    // and, through it, on the container.
                    RegisterAffair(() => artifact.IsOnFire = value);
                }
            }
        }

        /// <summary>
        /// 物品是否是胶体
        /// </summary>
        public bool IsColloid
        {
            get
            {
                return EngineArtifact != null && EngineArtifact.IsColloid;
            }
        }

        /// <summary>
        /// 物品是否可燃
        /// </summary>
        public bool IsFlammable
        {
            get
            {
                return EngineArtifact != null && EngineArtifact.IsFlammable;
            }
        }

        /// <summary>
        /// 物品是否可漂白
        /// </summary>
        public bool IsBleachability
        {
            get
            {
                return EngineArtifact != null && EngineArtifact.IsBleachability;
            }
        }

        /// <summary>
        /// 物品是否接触空气反应
        /// </summary>
        public bool IsContactGas
        {
            get
            {
                return EngineArtifact != null && EngineArtifact.IsContactGas;
            }
            set
            {
                var artifact = EngineArtifact;
                if (artifact != null)
                {
                    RegisterAffair(() => artifact.IsContactGas = value);
                }
            }
        }

        /// <summary>
        /// 物品是否接触液体反应
        /// </summary>
        public bool IsContactLiquid
        {
            get
            {
                return EngineArtifact != null && EngineArtifact.IsContactLiquid;
            }
            set
            {
                var artifact = EngineArtifact;
                if (artifact != null)
                {
                    RegisterAffair(() => artifact.IsContactLiquid = value);
                }
            }
        }

        /// <summary>
        /// 物品的电流
        /// </summary>
        public double ElectricCurrent
        {
            get
            {
                if (EngineArtifact != null)
                {
                    return EngineArtifact.ElectricCurrent;
                }
                return 0;
            }
            set
            {
                var artifact = EngineArtifact;
                if (artifact != null)
                {
                    RegisterAffair(() => artifact.ElectricCurrent = value);
                }
            }
        }

        /// <summary>
        /// 物品的电势
        /// </summary>
        public double ElectricPotential
        {
            get
            {
                if (EngineArtifact != null)
                {
                    return EngineArtifact.ElectricPotential;
                }
                return 0;
            }
        }

        /// <summary>
        /// Builds the artifact from a drug ID and an amount in the given unit, replacing any
        /// current artifact with the result. Returns true only when a non-null artifact came back.
        /// </summary>
        internal bool CreateEngineArtifact(string componentId, int drugId, double amount, ArtifactUnitType unitType)
        {
            engineArtifact = Utils.CreateArtifactFromDrug(componentId, drugId, amount, unitType);
            if (engineArtifact != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rebuilds the artifact from a saved record, the inverse of GetArtifactRecord, and reports
        /// success the same way as CreateEngineArtifact.
        /// </summary>
        internal bool RecoverEngineArtifact(ChemArtifactRecord artifactRecord)
        {
            engineArtifact = Utils.RecoverArtifact(artifactRecord);
            if (engineArtifact != null)
            {
                return true;
            }
            return false;
        }

        internal void OnCreate(string componentId, int drugId, double amount, ArtifactUnitType unitType)
        {
            // The boolean result is not checked, so the base OnCreate runs with the component ID
            // even when no artifact was built; the component then serves the default values.
            CreateEngineArtifact(componentId, drugId, amount, unitType);
            OnCreate(componentId);
        }

        internal void OnRecover(ChemArtifactRecord artifactRecord)
        {
            RecoverEngineArtifact(artifactRecord);
            // The component ID comes from the record's guid, so a recovered component keeps the ID
            // it had when GetArtifactRecord saved it.
            OnCreate(artifactRecord.guid);
        }

        /// <summary>
        /// Attaches an artifact built elsewhere; the engine manager's internal
        /// CreateArtifactComponent uses this path when it needs a component for an existing engine
        /// artifact.
        /// </summary>
        internal void OnCreate(string componentId, RalvoRo.ChemistryEngine.Artifact.BaseArtifact engineArtifact)
        {
            this.engineArtifact = engineArtifact;
            OnCreate(componentId);
        }

        internal override void OnRemove()
        {
            // The base teardown runs first, then the artifact's OnDestroy. The field is cleared
            // last, so later reads fall back to defaults and later setters do nothing.
            base.OnRemove();
            if (engineArtifact != null)
            {
                engineArtifact.OnDestroy();
            }
            engineArtifact = null;
        }

        /// <summary>
        /// Runs the affair straight away on the calling thread when the component has no container
        /// ID, or when the ID does not resolve to a ContainerComponent, and returns true in both
        /// cases. Otherwise the container decides and its result is returned. A null affair is
        /// rejected with false.
        /// </summary>
        internal override bool RegisterAffair(Action affair)
        {
            if (affair == null)
            {
                return false;
            }
            if (string.IsNullOrEmpty(ContainerID))
            {
                affair();
                return true;
            }
            // The lookup goes through the engine singleton, so the container must still be
            // registered there. Once a container has been destroyed, its artifacts' affairs run
            // immediately instead.
            ContainerComponent containerComponent = ChemistryEngineMgr.Instance.GetComponentById(ContainerID) as ContainerComponent;
            if (containerComponent == null)
            {
                affair();
                return true;
            }
            return containerComponent.RegisterAffair(affair);
        }

        /// <summary>
        /// Snapshots the artifact for saving. Returns null when there is no artifact or it holds no
        /// matters. For an artifact with two matters, the record gets a two-element matters array
        /// filled in list order, each entry coming from that matter's GetRecord.
        /// </summary>
        internal ChemArtifactRecord GetArtifactRecord()
        {
            if (engineArtifact == null)
            {
                return null;
            }
            if (engineArtifact.Matters == null || engineArtifact.Matters.Count < 1)
            {
                return null;
            }
            var artifactRecord = new ChemArtifactRecord
            {
                guid = ComponentID,
                cnName = CnName,
                enName = EnName,
                artType = ArtType,
                shType = ShType,
                matters = new ChemArtifactRecord.ChemMatterRecord[engineArtifact.Matters.Count],
            };
            for (int j = 0; j < engineArtifact.Matters.Count; j++)
            {
                artifactRecord.matters[j] = engineArtifact.Matters[j].GetRecord();
            }
            return artifactRecord;
        }

        /// <summary>
        /// Returns 0 for a null or empty formula or a missing artifact; otherwise returns the
        /// artifact's own mole count for that formula.
        /// </summary>
        internal double GetMatterMole(string formula)
        {
            if (string.IsNullOrEmpty(formula))
            {
                return 0;
            }
            if (engineArtifact == null)
            {
                return 0;
            }
            return engineArtifact.GetMatterMole(formula);
        }

        /// <summary>
        /// Looks a matter up by InChI and physical type; returns null when no artifact is attached.
        /// </summary>
        internal RalvoRo.ChemistryEngine.Artifact.ChemicalMatter GetMatter(string inchi, PhysicalType phType)
        {
            if (engineArtifact != null)
            {
                return engineArtifact.FindMatter(inchi, phType);
            }
            return null;
        }

        /// <summary>
        /// Counts the artifact's Matters list; returns 0 without an artifact.
        /// </summary>
        internal int MatterCount
        {
            get
            {
                if (EngineArtifact != null)
                {
                    return EngineArtifact.Matters.Count;
                }
                return 0;
            }
        }

        /// <summary>
        /// Hands out the artifact's live list, so changes made by the caller affect the artifact.
        /// Returns null, not an empty list, when no artifact is attached.
        /// </summary>
        internal List<RalvoRo.ChemistryEngine.Artifact.ChemicalMatter> Matters
        {
            get
            {
                if (EngineArtifact != null)
                {
                    return EngineArtifact.Matters;
                }
                return null;
            }
        }

        internal int SolventCount
        {
            get
            {
                if (EngineArtifact != null)
                {
                    return EngineArtifact.SolventCount;
                }
                return 0;
            }
        }

        /// <summary>
        /// Solute count for the solvent given by InChI, or 0 without an artifact; GetSoluteMole
        /// below follows the same fallback with 0 moles.
        /// </summary>
        internal int GetSoluteCount(string solventInchi)
        {
            if (EngineArtifact != null)
            {
                return EngineArtifact.GetSoluteCount(solventInchi);
            }
            return 0;
        }

        internal double GetSoluteMole(string solventInchi, string soluteInchi)
        {
            if (EngineArtifact != null)
            {
                return EngineArtifact.GetSoluteMole(solventInchi, soluteInchi);
            }
            return 0;
        }

        /// <summary>
        /// Removes the given moles of one matter, identified by InChI and physical type, directly
        /// on the artifact without going through RegisterAffair. Does nothing without an artifact.
        /// </summary>
        internal void DecreaseMatter(string inChi, PhysicalType phyType, double mole)
        {
            if (EngineArtifact != null)
            {
                EngineArtifact.DecreaseMatter(inChi, phyType, mole);
            }
        }
        #endregion Artifact
    }
}
