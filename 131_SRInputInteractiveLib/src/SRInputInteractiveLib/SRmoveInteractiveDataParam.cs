using UnityEngine;
using SRInputEventSystemLib;

namespace SRInputInteractiveLib
{
    public class SRmoveInteractiveDataParam : SRInteractiveDataParam
    {
        /// <summary>
        /// limitArea 或者是移动的物体进入了限制区域
        /// </summary>
        public bool isEnterPrison = false;

        /// <summary>
        /// 鼠标或者触点是否进入到限制区域
        /// </summary>
        public bool isMouseEnterPrison = false;

        /// <summary>
        /// fleeDir direction isn't zero represent is fleeing, remote move.
        /// </summary>
        public int fleeDir = 0;

        /// <summary>
        /// fleeDir is left as is, so a flee stays set through Clear.
        /// </summary>
        public override void Clear()
        {
            isEnterPrison = false;
            isMouseEnterPrison = false;
        }
    }
}
