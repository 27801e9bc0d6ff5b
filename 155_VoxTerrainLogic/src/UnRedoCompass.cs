/*
 * Undo command for the compass orientation. It keeps the old and new values and passes one of them
 * to a callback supplied by the caller: the new value on Execute, the old value on UnExecute. If
 * the callback is null, both methods do nothing.
 */
namespace VoxTerrainLogic
{
    public class UnRedoCompass:ICommand
    {
        public delegate void SetCompassByUnRedo(int Orientation);

        public int oldOrientation=0;
        public int newOrientation = 0;

        public SetCompassByUnRedo _SetCompassByUnRedo;

        public UnRedoCompass(int oldValue,int newValue,SetCompassByUnRedo cb)
        {
            _SetCompassByUnRedo = cb;
            oldOrientation      = oldValue;
            newOrientation      = newValue;
        }

        public override void Execute()
        {
            if (_SetCompassByUnRedo != null)
            {
                _SetCompassByUnRedo(newOrientation);
            }
        }

        public override void UnExecute()
        {
            if (_SetCompassByUnRedo != null)
            {
                _SetCompassByUnRedo(oldOrientation);
            }
        }
    }
}
