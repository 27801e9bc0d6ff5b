/*
 * Declares a sequence of camera actions that is itself an ICameraAction, with KillAll and a
 * DoInSert that takes another action.
 */
namespace SRRpgCameraControlLib {
  public interface ISequenceAction : ICameraAction
  {
    void KillAll();
    void DoInSert(ICameraAction cameraAction);
  }
}
