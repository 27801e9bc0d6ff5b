/*
 * Declares a generic one-argument callback that returns nothing. T is contravariant, so a
 * TweenCallback<object> can be assigned to a TweenCallback<string>.
 */
namespace SRRpgCameraControlLib
{
  public delegate void TweenCallback<in T> (T value);
}
