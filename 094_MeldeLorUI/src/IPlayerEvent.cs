/*
 * Declares settable event properties through which a player reports file path changes, load
 * success or failure, time, progress, length, play status and seek completion.
 */
namespace MeldeLor.UI
{
    public interface IPlayerEvent
    {
        PlayerFileEvent OnFilePathChanged { get; set; }
        PlayerEvent OnLoadSuccess { get; set; }
        PlayerFileEvent OnLoadFailed { get; set; }
        PlayerChangeEvent OnTimeValueChanged { get; set; }
        PlayerChangeEvent OnProgressValueChanged { get; set; }
        PlayerChangeEvent OnLengthValueChanged { get; set; }
        PlayStausEvent OnPlayStausValueChanged { get; set; }
        PlayerEvent OnSeekCompletedEvent { get; set; }
    }
}
