/*
 * Declares a generic factory that creates a character controller of type T, which must be a class
 * implementing ISRCharacterController.
 */
namespace SRRpgCameraControlLib {
  public interface ISRCharacterControllerFactory  {
    T CreateCharacterController<T>() where T:class, ISRCharacterController;
  }
}
