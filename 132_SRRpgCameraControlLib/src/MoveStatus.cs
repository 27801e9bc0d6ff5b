/*
 * Lists the movement states Start, Pause, Continue, Stop and Finish, numbered 0 to 4 in
 * declaration order.
 */
namespace SRRpgCameraControlLib
{
  public enum MoveStatus {
    Start,
    Pause,
    Continue,
    Stop,
    Finish
  }
}
