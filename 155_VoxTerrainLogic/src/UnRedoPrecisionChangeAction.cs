/*
 * Undoes and redoes a terrain precision change by broadcasting the stored value through
 * NotifyCenter: the new precision on Execute and the old one on UnExecute.
 */
namespace VoxTerrainLogic
{
    class UnRedoPrecisionChangeAction : ICommand
    {
        private int prePrecision;
        private int curPrecison;
        public UnRedoPrecisionChangeAction(int pre, int cur)
        {
            prePrecision = pre;
            curPrecison = cur;
        }
        public override void Execute()
        {
            NotifyCenter.Instance().Notify(EM_NotifyMessage.eNM_TerrainPrecisonChange, curPrecison);
        }

        public override void UnExecute()
        {
            NotifyCenter.Instance().Notify(EM_NotifyMessage.eNM_TerrainPrecisonChange, prePrecision);
        }
    }
}
