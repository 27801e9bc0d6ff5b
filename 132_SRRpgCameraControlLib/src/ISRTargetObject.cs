/*
 * Declares the view of a target object set through SetTarget. It exposes the target's position and
 * rotation in world and local space, its local scale, and its forward, right and up directions.
 */
using UnityEngine;

namespace SRRpgCameraControlLib {
  public interface ISRTargetObject {
    Transform transform { get;}
    GameObject gameObject { get;}
    Vector3 position { get;set;}
    Vector3 eulerAngles { get;set;}
    Quaternion rotation { get;set;}

    Vector3 localEulerAngles { get;set;}
    Vector3 localPosition { get;set;}
    Quaternion localRotation { get;set;}
    Vector3 localScale { get; set; }

    void SetTarget(GameObject target);

    Vector3 GetForwardDir();
    Vector3 GetRightDir();
    Vector3 GetUpDir();
  }
}
