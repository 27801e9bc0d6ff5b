/*
 * Lists two camera behaviour states, IDLE and ANIMATIONPLAYING, with IDLE as the default zero
 * value.
 */
namespace SRRpgCameraControlLib
{
  public enum SRCameraBehaviourState
  {
    IDLE,
    ANIMATIONPLAYING
  }
}
