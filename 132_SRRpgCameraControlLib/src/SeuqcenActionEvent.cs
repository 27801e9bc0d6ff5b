/*
 * Declares a callback signature that receives a single ICameraAction, endCareamAction, and returns
 * nothing.
 */
namespace SRRpgCameraControlLib
{
  public delegate void SeuqcenActionEvent (ICameraAction endCareamAction);
}
