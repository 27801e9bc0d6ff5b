/*
 * Global event kinds. scroll, with value 0, is the sole member, so it is also the default value of
 * this enum.
 */
namespace MinoLix.VLEventSystems
{
    public enum GlobalEventType
    {
        scroll = 0
    }
}
