/*
 * Check contract: verify against a container processor, or a matter condition against an artifact.
 */
using RalvoRo.ChemistryEngine.Artifact;
using RalvoRo.ChemistryEngine.Data;

namespace RalvoRo.ChemistryEngine.Core
{
    interface ICondition
    {
        bool Verify(ContainerProcessor re);
        bool Verify(MatterCondition ce, BaseArtifact ca);
    }
}
