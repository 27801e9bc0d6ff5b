namespace CustomTypeInterface
{
    /// <summary>
    /// A type the scene player (074's ScenePlayer) drives when the loaded scenes play: every concrete
    /// IPlayable in the loaded assemblies is played, stopped, paused and resumed with them.
    /// </summary>
    public interface IPlayable
    {
        void Play();
        void Stop();
        void Pause();
        void Resume();
    }
}
