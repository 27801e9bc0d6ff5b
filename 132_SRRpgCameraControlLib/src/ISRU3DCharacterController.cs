/*
 * Declares a character-controller variant that adds slope limit, center, height, minimum move
 * distance, skin width and step offset settings.
 */
using UnityEngine;

namespace SRRpgCameraControlLib {
  public interface ISRU3DCharacterController : ISRCharacterController {
    float slopeLimit { get;set;}
    Vector3 center {get;set;}
    float height { get;set;}
    float minMoveDistance { get;set;}
    float skinWidth { get;set;}
    float stepOffset { get;set;}
  }
}
