/*
 * Specialises the base chemistry component for artifacts. InitAction resolves
 * IChemistryArtifactAction from the Autofac container and stores it in the shared baseAction
 * field, and each replicated property reads its value through ArtifactAction. Only ShapeType and
 * IsOnFire can be set here; the other properties are read-only views of the wrapped action.
 */
using LanteVia;
using RalvoRo.ChemistryEngine.Data;
using AgentAttributeInCSharp;
using AgentSystem;
using AgentSystemExtension;
using Autofac;
using NLua;
using UnityEngine;

namespace AgentSystemExtension
{
    public class AgentComponent_ChemistryArtifactAction : AgentComponent_BaseChemistryAction, IChemistryArtifactAction
    {
        /// <summary>
        /// Follows the same lazy path as the base BaseAction but casts with as, so it returns null
        /// when baseAction holds an object that does not implement IChemistryArtifactAction, and
        /// the property access then throws NullReferenceException.
        /// </summary>
        private IChemistryArtifactAction ArtifactAction
        {
            get
            {
                if (baseAction == null)
                {
                    InitAction();
                }
                return baseAction as IChemistryArtifactAction;
            }
        }

        [AgentAttriInProperty(isreplicate = true)]
        public string CnName { get => ArtifactAction.CnName; }

        [AgentAttriInProperty(isreplicate = true)]
        public string EnName { get => ArtifactAction.EnName; }

        /// <summary>
        /// Returned as one string; its layout is decided by the wrapped action.
        /// </summary>
        [AgentAttriInProperty(isreplicate = true)]
        public string MatterList { get => ArtifactAction.MatterList; }

        [AgentAttriInProperty(isreplicate = true)]
        public ArtifactType ArtType { get => ArtifactAction.ArtType; }

        [AgentAttriInProperty(isreplicate = true)]
        public int PhysicalType { get => ArtifactAction.PhysicalType; }

        /// <summary>
        /// Settable: the value is written straight through to the wrapped action.
        /// </summary>
        [AgentAttriInProperty(isreplicate = true)]
        public int ShapeType { get => ArtifactAction.ShapeType; set => ArtifactAction.ShapeType = value; }

        [AgentAttriInProperty(isreplicate = true)]
        public double Density { get => ArtifactAction.Density; }
        [AgentAttriInProperty(isreplicate = true)]
        public string Color { get => ArtifactAction.Color; }

        [AgentAttriInProperty(isreplicate = true)]
        public int Alpha { get => ArtifactAction.Alpha; }

        [AgentAttriInProperty(isreplicate = true)]
        public double PH { get => ArtifactAction.PH; }

        [AgentAttriInProperty(isreplicate = true)]
        public double Mass { get => ArtifactAction.Mass; }

        [AgentAttriInProperty(isreplicate = true)]
        public double Volume { get => ArtifactAction.Volume; }

        [AgentAttriInProperty(isreplicate = true)]
        public double Temperature { get => ArtifactAction.Temperature; }

        /// <summary>
        /// Writable in the same way as ShapeType.
        /// </summary>
        [AgentAttriInProperty(isreplicate = true)]
        public bool IsOnFire { get => ArtifactAction.IsOnFire; set => ArtifactAction.IsOnFire = value; }

        [AgentAttriInProperty(isreplicate = true)]
        public bool IsColloid { get => ArtifactAction.IsColloid; }

        [AgentAttriInProperty(isreplicate = true)]
        public bool IsFlammable { get => ArtifactAction.IsFlammable; }
        [AgentAttriInProperty(isreplicate = true)]
        public bool IsBleachability { get => ArtifactAction.IsBleachability; }

        /// <summary>
        /// Replaces the empty base hook. BaseAction and ArtifactAction both call InitAction when
        /// baseAction is null, so whichever one is read first resolves the instance and the other
        /// reuses it.
        /// </summary>
        protected override void InitAction()
        {
            baseAction = DependencyInjection.Container.Resolve<IChemistryArtifactAction>();
        }

    }
}
