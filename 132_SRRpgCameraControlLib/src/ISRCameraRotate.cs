/*
 * Declares a rotation action that extends ISRCameraAction with a speed for each of the right, up
 * and forward axes, an angle range set by elevation then depression, a limiteView switch, and axis
 * names given as params strings. OnRotateValueChange takes a Vector3.
 */
using System;
using UnityEngine;

namespace SRRpgCameraControlLib {
  public interface ISRCameraRotate : ISRCameraAction {
    Action<Vector3> OnRotateValueChange { get;set;}
    float rightAxisSpeed { get;set;}
    float upAxisSpeed { get;set;}
    float forwardAxisSpeed { get;set;}

    bool limiteView {get;set;}

    void SetAngleRange(float elevation, float depression);
    void SetRightAxisName(params string[] axisNames);
    void SetUpAxisName(params string[] axisNames);
    void SetForwardAxis(params string[] axisNames);
  }
}
