/*
 * Holds the three move-phase name strings, and AreaInfo, a rectangle whose world corners
 * RefreshLimitArea derives from its local ones.
 */
using UnityEngine;

namespace SRInputInteractiveLib
{
    public class MoveType
    {
        public static readonly string BeginMove = "BeginMove";
        public static readonly string Moving = "Moving";
        public static readonly string EndMove = "EndMove";
    }

    public class AreaInfo
    {
        public Vector2 localMin;
        public Vector2 localMax;
        public Vector2 min;
        public Vector2 max;
    }
}
