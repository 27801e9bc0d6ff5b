/*
 * Lists the two camera types, with FirstPerson as value 0 and therefore the enum's default.
 */
namespace SRRpgCameraControlLib
{
  public enum SRECameraType {
    FirstPerson,
    ThirdPerson
  }
}
