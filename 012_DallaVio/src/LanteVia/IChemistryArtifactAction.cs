/*
 * Exposes a chemical artifact on top of the base action: its names, type, physical values and
 * flags.
 */
using RalvoRo.ChemistryEngine.Data;
using RalvoRo.ChemistryEngine.Interface;

namespace LanteVia
{
    public interface IChemistryArtifactAction : IBaseChemistryAction
    {
        string CnName { get; }

        string EnName { get; }

        string MatterList { get; }
        ArtifactType ArtType { get; }

        int PhysicalType { get; }
        /// <summary>
        /// ShapeType and IsOnFire are the only settable properties; all the others are read-only.
        /// </summary>
        int ShapeType { get; set; }
        double Density { get; }

        string Color { get; }

        int Alpha { get; }

        double PH { get; }

        double Mass { get; }

        double Volume { get; }

        double Temperature { get; }

        bool IsOnFire { get; set; }

        bool IsColloid { get; }

        bool IsFlammable { get; }

        bool IsBleachability { get; }
    }
}
