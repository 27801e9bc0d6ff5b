/*
 * Contract for something moved by a distance along a chosen axis; pulley groups also use the line
 * count.
 */
using UnityEngine;

namespace RalvoRo.ForceEngine
{
    public interface IMove
    {
        Transform MoveTransform { get; set; }
        MoveOrRotateAxis MoveAxis { get; set; }
        void Move(float distanceDelta, int effectiveLineNumber); //是滑轮组里的方法所以要 effectiveLineNumber
    }
}
