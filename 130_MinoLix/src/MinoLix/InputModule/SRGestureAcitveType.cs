/*
 * Three activation states. None is 0, so it is the value any unset field of this type holds.
 */
namespace MinoLix.InputModule
{
    public enum SRGestureAcitveType
    {
        None,
        Common,
        Target
    }
}
