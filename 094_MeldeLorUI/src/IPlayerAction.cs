/*
 * Declares playback commands: play, pause, seek, progress refresh, stop and clear.
 */
namespace MeldeLor.UI
{
    public interface IPlayerAction
    {
        void Play();
        void Pause();
        void Seek(float progress);
        void UpdateProgress();
        void Stop();
        void Clear();
    }
}
