/*
 * Defines a gesture component with an IsActive flag, an Init call, and a callback run when fingers
 * update.
 */
namespace MinoLix.InputModule
{
    public interface ISRFGComponent
    {
        bool IsActive { get; }
        void Init();
        void OnFingersUpdated();
    }
}
