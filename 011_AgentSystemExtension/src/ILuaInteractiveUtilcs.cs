/*
 * Declares the two mouse world-position lookups that CInteractiveUtil implements.
 */
using SRInputInteractiveLib;
using UnityEngine;


public interface ILuaInteractiveUtilcs
{
    bool GetMousePointWorldPosition(Vector3 point1, Vector3 point2, Vector3 point3, out Vector3 WorldPosition);
    bool GetMousePointWorldPosition(out Vector3 WorldPosition);
}
