/*
 * Shifts a selected index after an add or a removal at position value.
 */
using MeldeLor;
using UnityEngine;

namespace MeldeLor.UI
{
    public class SelectedIndexCalculator
    {
        public int GetNewIndexWhenAdd(int value,int currentIndex)
        {
            // For example, add at 1 with index 2 gives 3. Index 0 never moves, even when value is
            // 0.
            return value <= currentIndex && currentIndex != 0   ? currentIndex + 1 : currentIndex;
        }

        public int GetNewIndexWhenSub(int value, int currentIndex)
        {
            // For example, removing at 1 with index 2 gives 1.
            return value <= currentIndex && currentIndex != 0   ? currentIndex - 1 : currentIndex;
        }
    }
}
