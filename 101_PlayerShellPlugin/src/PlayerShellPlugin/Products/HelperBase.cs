/*
 * Abstract base whose only member, OnQuit, each concrete subclass must implement.
 */
namespace PlayerShellPlugin.Products
{
    public abstract class HelperBase
    {
        public abstract void OnQuit();
    }
}
