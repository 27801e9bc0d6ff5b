/*
 * Contract for recognising a media path and naming it for display.
 */
namespace VideoPlayer3D
{
    public interface ISupportFormat
    {
        bool IsMatch(string path);
        string GetFileName(string path);
    }
}
