/*
 * Phase of a reaction; None, with value 0, is the default.
 */
using RalvoRo.ChemistryEngine.Data;
using RalvoRo.ChemistryEngine.Artifact;
using RalvoRo.ChemistryEngine.Interface;

namespace RalvoRo.ChemistryEngine.Events
{
    public enum ReactionState
    {
        None = 0,
        Start = 1,
        End = 2
    }
}
