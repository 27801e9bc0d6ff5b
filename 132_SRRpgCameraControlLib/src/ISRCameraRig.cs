/*
 * Declares the contract for a camera rig whose root, slider and rotater parts each expose world
 * and local position and rotation values, along with scale, a theory position, a center object and
 * a camera type. Callers orient the rig with LookAt, Rotate and Tranlate and read its forward,
 * right and up directions. They can also pair it with an ISRCharacterController through
 * SetCharacterController, alongside Move and Destroy.
 */
using UnityEngine;
using System;

namespace SRRpgCameraControlLib {
  /// <summary>
  /// DEFAULT sits at -1, apart from the seven axis choices numbered 0 to 6, which run from the
  /// single axes X, Y and Z through the pairs to XYZ.
  /// </summary>
  public enum SRFreezePosOffset {
    DEFAULT = -1,
    X = 0,
    Y = 1,
    Z = 2,
    XY = 3,
    XZ = 4,
    YZ = 5,
    XYZ = 6
  }

  public interface ISRCameraRig {
    SRFreezePosOffset freezePosOffset { get;set;}
    bool enable { get;set;}
    bool restricted { get;set;}
    GameObject gameObject { get;}
    Transform transform { get;}
    Camera camera { get;}

    //用于ob和外部获取的数据
    Vector3 rootPosition { get;set;}
    Vector3 sliderPostion { get;set;}
    Vector3 rotaterEulerAngles { get;set;}
    Quaternion rotaterRotation { get;set;}

    Vector3 rootLocalPosition { get;set;}
    Vector3 sliderLocalPostion { get;set;}
    Vector3 rotaterLocalEulerAngles { get;set;}
    Quaternion rotaterLocalRotation { get;set;}

    Vector3 localScale { get;set;}
    Vector3 theoryPosition { get;set;}
    GameObject centerGameObject { get;set;}

    SRECameraType cameraType { get;set;}

    void SetCamera(GameObject camera);

    Vector3 GetForwardDir();
    Vector3 GetRightDir();
    Vector3 GetUpDir();

    void LookAt(Vector3 position);
    void LookAt(Transform target);
    /// <summary>
    /// forwardAxisValue defaults to 0.0f, so a two-argument call passes no turn about the forward
    /// axis.
    /// </summary>
    void Rotate(float rightAxisValue, float upAxisValue, float forwardAxisValue = 0.0f);
    void Tranlate(Vector3 direct, float zoomValue);

    bool enableCharacterController { get;set;}
    ISRCharacterController characterController { get;}
    void SetCharacterController(ISRCharacterController ctrl);
    void Move(Vector3 motion);
    void Destroy();

    void Process();

#region Old interface
    /// <summary>
    /// Each old member below is marked Obsolete with error set to false, so using it still compiles
    /// but gives a warning that names its replacement.
    /// </summary>
    [Obsolete("use ISRCameraRig.rootPosition instead.", false)]
    Vector3 position {get;set;}
    [Obsolete("use ISRCameraRig.sliderPostion attributes.", false)]
    Vector3 cameraPosition { get;set;}
    [Obsolete("use ISRCameraRig.rotaterEulerAngles instead.", false)]
    Vector3 eulerAngles { get;set;}
    [Obsolete("use ISRCameraRig.rotaterRotation instead.", false)]
    Quaternion rotation { get;set;}

    [Obsolete("use ISRCameraRig.rootLocalPosition instead.", false)]
    Vector3 localPosition { get;set;}
    [Obsolete("use ISRCameraRig.sliderLocalPostion attributes.", false)]
    Vector3 cameraLocalPosition { get;set; }
    [Obsolete("use ISRCameraRig.rotaterLocalEulerAngles instead.", false)]
    Vector3 localEulerAngles { get;set;}
    [Obsolete("use ISRCameraRig.rotaterLocalRotation instead.", false)]
    Quaternion localRotation { get;set;}
#endregion
  }
}
