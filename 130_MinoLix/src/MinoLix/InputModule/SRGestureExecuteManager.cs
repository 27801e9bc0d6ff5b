/*
 * Holds a static queue of gesture events plus the active-type flag that SRGestureEventDataManager
 * sets and reads each frame. Events added to GestureToExecuteEvents are held until ExecuteEvents
 * runs them.
 */
using System.Collections.Generic;
using Autofac;

namespace MinoLix.InputModule
{
    public static class SRGestureExecuteManager
    {
        public static SRGestureAcitveType ActiveType{ get; set;}=
            SRGestureAcitveType.None;
        public static  List<ISRGestureExecuteEvent> GestureToExecuteEvents=
            new List<ISRGestureExecuteEvent>();
        public static void ExecuteEvents()
        {
            // With Target only the targeted events run, with Common only the global ones, and with
            // None every queued event runs once.
            foreach (var item in GestureToExecuteEvents)
            {
                if (ActiveType == SRGestureAcitveType.Target&&!item.IsGlobalEvent)
                {
                    item.Excute();
                    continue;
                }
                if (ActiveType == SRGestureAcitveType.Common&&item.IsGlobalEvent)
                {
                    item.Excute();
                    continue;
                }

                if (ActiveType == SRGestureAcitveType.None)
                    item.Excute();

            }
            // The queue is emptied even of events the active type filtered out, so those are
            // dropped rather than kept for a later frame.
            GestureToExecuteEvents.Clear ();
        }
    }
}
