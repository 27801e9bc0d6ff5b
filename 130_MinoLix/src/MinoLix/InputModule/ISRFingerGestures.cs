/*
 * Exposes a gesture register manager, a read-only finger list, and Start and Update entry points.
 */
namespace MinoLix.InputModule
{
    public interface ISRFingerGestures
    {
        ISRGesturesRegisterManager GesturesRegisterMgr { get; set; }
        ISRFingerList Touches { get;  }
        void Start();
        void Update();
    }

}
