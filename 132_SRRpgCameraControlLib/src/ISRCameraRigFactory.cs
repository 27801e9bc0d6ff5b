/*
 * Declares a factory that returns an ISRCameraRig for a given rig name string.
 */
namespace SRRpgCameraControlLib {
  public interface ISRCameraRigFactory {
    ISRCameraRig Create(string cameraRigName);
  }
}
