namespace RichText.UnityExtends
{
    /// <summary>
    /// A component that can be switched on and off, as a Unity Behaviour is.
    /// </summary>
    public interface IBehaviour
    {
        bool enabled { get; set; }
    }
}
