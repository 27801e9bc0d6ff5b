/*
 * Busy-waits on Environment.TickCount until milliSecond milliseconds have passed, keeping the
 * thread spinning; a zero or negative value returns at once.
 */
using System;

namespace RalvoRo.ChemistryContainer.Helper
{
    public class TimeHelper
    {
        public static void Delay(int milliSecond)
        {
            int startTick = System.Environment.TickCount;
            while (Math.Abs(System.Environment.TickCount - startTick) < milliSecond)
            {

            }
        }
    }
}
