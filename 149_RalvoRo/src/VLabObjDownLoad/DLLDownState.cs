/*
 * Lists none, the default value, then SeverDown and Compress.
 */
namespace VLabObjDownLoad
{
    public enum DLLDownState
    {
        none,
        SeverDown,
        Compress
    }
}
