/*
 * Declares a character-controller variant that adds a LayerMask setting to the base contract.
 */
using UnityEngine;

namespace SRRpgCameraControlLib {
  public interface ISRTransformCharacterController : ISRCharacterController {
    LayerMask layerMask { get;set;}
  }
}
