namespace Common._3dpControl
{
    /// <summary>
    /// A container control: the type 137's layout helpers cast the control made under the key "Container" to.
    /// </summary>
    public class Container : Control
    {
    }
}
