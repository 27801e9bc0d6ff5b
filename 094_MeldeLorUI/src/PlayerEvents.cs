using UnityEngine.Events;

namespace MeldeLor.UI
{
    /// <summary>
    /// A player notification without a value, e.g. load success or seek completed.
    /// </summary>
    public class PlayerEvent : UnityEvent
    {
    }

    /// <summary>
    /// A player value change: progress (0..1), time or length.
    /// </summary>
    public class PlayerChangeEvent : UnityEvent<float>
    {
    }

    /// <summary>
    /// A player file notification: the path or name taken, or a load error's message.
    /// </summary>
    public class PlayerFileEvent : UnityEvent<string>
    {
    }

    /// <summary>
    /// A change of the player's status.
    /// </summary>
    public class PlayStausEvent : UnityEvent<PlayStaus>
    {
    }
}
