// SRVL.Core.cs imports the namespace SRGaze (the gaze input's own helpers) and uses none of its types; this marks
// the namespace so the import resolves.
namespace SRGaze
{
    internal static class SRGazeNamespace
    {
    }
}
