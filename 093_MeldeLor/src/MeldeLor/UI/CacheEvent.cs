using UnityEngine.Events;

namespace MeldeLor.UI
{
    /// <summary>
    /// PlayProgress's call for faster buffering, with the played value the buffered one fell behind.
    /// </summary>
    public class CacheEvent : UnityEvent<float>
    {
    }
}
