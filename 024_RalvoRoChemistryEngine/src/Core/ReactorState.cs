/*
 * Reactor lifecycle states; Idle has value 0, so it is the default.
 */
namespace RalvoRo.ChemistryEngine.Core
{
    enum ReactorState
    {
        Idle = 0,
        Running = 1,
        Stopped = 2
    }
}
