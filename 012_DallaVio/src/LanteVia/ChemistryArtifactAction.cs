/*
 * Exposes the properties of one engine ArtifactComponent as KVC-readable values: names, matter
 * list, physical and shape types, density, colour, pH, mass, volume, temperature, and fire and
 * material flags. BindComponent looks the component up in ChemistryEngineMgr, keeps it both as the
 * typed artifact and as the base engineComp, and hooks the base class's change forwarding.
 * UnbindComponent undoes that. While unbound, every getter returns a default (empty string, 0,
 * false or default ArtifactType) and the two setters do nothing.
 */
using ASETool;
using Autofac;
using RalvoRo.ChemistryEngine.Data;
using RalvoRo.ChemistryEngine.Interface;

namespace LanteVia
{
    [Register(Singleton = false)]
    internal class ChemistryArtifactAction : BaseChemistryAction, IChemistryArtifactAction, IBaseChemistryAction
    {
        /// <summary>
        /// This is always set and cleared together with engineComp, so the two references point at
        /// the same component or are both null.
        /// </summary>
        private ArtifactComponent artifactComponent = null;

        [KVC("CnName")]
        public string CnName
        {
            get
            {
                if (artifactComponent != null)
                {
                    return artifactComponent.CnName;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        [KVC("EnName")]
        public string EnName
        {
            get
            {
                if (artifactComponent != null)
                    return artifactComponent.EnName;
                else
                    return string.Empty;
            }
        }

        [KVC("MatterList")]
        public string MatterList
        {
            get
            {
                if (artifactComponent != null && artifactComponent.MatterInfos != null)
                {
                    // The matter info is serialised to JSON text on each read, so callers get a
                    // new string every time. Unbound or null matter info gives an empty string
                    // rather than "null" or "[]".
                    return LitJson.JsonMapper.ToJson(artifactComponent.MatterInfos);
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        [KVC("ArtType")]
        public ArtifactType ArtType
        {
            get
            {
                if (artifactComponent != null)
                {

                    return artifactComponent.ArtType;
                }
                else
                {
                    // default(ArtifactType) is the enum's value 0, which may also be a real type,
                    // so an unbound reading cannot always be told apart from a bound one.
                    return default(ArtifactType);
                }
            }
        }

        [KVC("PhysicalType")]
        public int PhysicalType
        {
            get
            {
                // The enum is cast to int for KVC callers, and the unbound 0 looks the same as a
                // component whose type casts to 0.
                if (artifactComponent != null)
                    return (int)artifactComponent.PhyType;
                else
                    return 0;
            }
        }

        [KVC("ShapeType")]
        public int ShapeType
        {
            get
            {
                if (artifactComponent != null)
                    return (int)artifactComponent.ShType;
                else
                    return 0;
            }
            set
            {
                // Any int is accepted and cast to ShapeType without a range check, so values
                // outside the enum's members are stored as they are.
                if (artifactComponent != null)
                    artifactComponent.ShType = (ShapeType)value;
            }
        }

        [KVC("Density")]
        public double Density
        {
            get
            {
                if (artifactComponent != null)
                    return artifactComponent.Density;
                else
                    return 0;
            }
        }

        [KVC("Color")]
        public string Color
        {
            get
            {
                if (artifactComponent != null)
                    return artifactComponent.Color;
                else
                    return string.Empty;
            }
        }

        [KVC("Alpha")]
        public int Alpha
        {
            get
            {
                if (artifactComponent != null)
                    return artifactComponent.Alpha;
                else
                    return 0;
            }
        }

        [KVC("PH")]
        public double PH
        {
            get
            {
                if (artifactComponent != null)
                    return artifactComponent.PH;
                else
                    return 0;
            }
        }

        [KVC("Mass")]
        public double Mass
        {
            get
            {
                if (artifactComponent != null)
                    return artifactComponent.Mass;
                else
                    return 0;
            }
        }

        [KVC("Volume")]
        public double Volume
        {
            get
            {
                if (artifactComponent != null)
                    return artifactComponent.Volume;
                else
                    return 0;
            }
        }

        [KVC("Temperature")]
        public double Temperature
        {
            get
            {
                if (artifactComponent != null)
                    return artifactComponent.Temperature;
                else
                    return 0;
            }
        }

        [KVC("IsOnFire")]
        public bool IsOnFire
        {
            get
            {
                if (artifactComponent != null)
                    return artifactComponent.IsOnFire;
                else
                    return false;
            }
            set
            {
                if (artifactComponent != null)
                    artifactComponent.IsOnFire = value;
            }
        }

        [KVC("IsColloid")]
        public bool IsColloid
        {
            get
            {
                if (artifactComponent != null)
                    return artifactComponent.IsColloid;
                else
                    return false;
            }
        }

        [KVC("IsFlammable")]
        public bool IsFlammable
        {
            get
            {
                if (artifactComponent != null)
                    return artifactComponent.IsFlammable;
                else
                    return false;
            }
        }

        [KVC("IsBleachability")]
        public bool IsBleachability
        {
            get
            {
                if (artifactComponent != null)
                    return artifactComponent.IsBleachability;
                else
                    return false;
            }
        }

        public override void UnbindComponent()
        {
            if (artifactComponent == null && engineComp == null)
            {
                return;
            }

            // The engine handler must be detached before engineComp is cleared, because
            // UnbindValueChangedEvent does nothing once engineComp is null.
            UnbindValueChangedEvent();
            artifactComponent = null;
            engineComp = null;
        }

        public override bool BindComponent(string componentId)
        {
            if (string.IsNullOrEmpty(componentId))
            {
                return false;
            }

            // The method returns false, leaving any current binding as it was, when the ID is
            // empty, unknown to the engine, or names a component that is not an ArtifactComponent.
            ChemistryComponentBase engine = ChemistryEngineMgr.Instance.GetComponentById(componentId);
            if (engine == null)
            {
                return false;
            }

            ArtifactComponent newComponent = engine as ArtifactComponent;
            if (newComponent == null)
            {
                return false;
            }

            // Success does not detach the handler from a previously bound component;
            // UnbindComponent does that.
            engineComp = newComponent;
            artifactComponent = newComponent;
            BindValueChangedEvent();
            return true;
        }

        /// <summary>
        /// Because this class lists IBaseChemistryAction again, these explicit members replace the
        /// base class's ones for calls made through the interface. Both forward to the inherited
        /// KVC Get and Set.
        /// </summary>
        object IBaseChemistryAction.Get(string attrName)
        {
            return base.Get(attrName);
        }

        void IBaseChemistryAction.Set(string attrName, object attrValue)
        {
            base.Set(attrName, attrValue);
        }
    }
}
