/*
 * Kinds of change to an artifact that can be notified; None is the default.
 */
using RalvoRo.ChemistryEngine.Interface;

namespace RalvoRo.ChemistryEngine.Events
{
    public enum ArtifactNotifyType
    {
        None,
        Add,
        New,
        TransIn,
        TransOut,
        TakeOut,
        TakeAway,
        Mix,
        Mixed,
        React,
        Delete,
        FilterOut,
        Filterred
    }
}
