/*
 * Adds to the camera action contract a ShowEffect query that returns a bool.
 */
namespace SRRpgCameraControlLib
{
    public interface IFadeAction : ICameraAction
    {
        bool ShowEffect();
    }
}
