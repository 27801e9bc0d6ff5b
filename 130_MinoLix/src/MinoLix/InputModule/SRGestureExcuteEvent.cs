/*
 * Lists the execution modes an event can use and declares an event contract. The contract holds
 * one of those modes, runs through Excute and carries global and reset flags.
 */
using UnityEngine.EventSystems;

namespace MinoLix.InputModule
{
    public enum ExcuteType
    {
        ExecuteHierarchy,
        ExcuteEvent,

        SRExecuteHierarchy,
        SRExcuteEvent,

        GlobalExcuteEvent,
        CommonExcuteEvent
    }

    public interface ISRGestureExecuteEvent
    {
        ExcuteType excuteType { get; set; }
        void Excute();
        bool IsGlobalEvent { get; set; }
        bool IsNeedResetAcitveType { get; set; }
    }
}
