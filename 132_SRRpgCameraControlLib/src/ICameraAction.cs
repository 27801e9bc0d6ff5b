/*
 * Minimal play, stop and per-step processing contract for a camera action.
 */
namespace SRRpgCameraControlLib
{
    public interface ICameraAction
    {
        void Play();
        void Stop();
        void OnProcess();
    }
}
