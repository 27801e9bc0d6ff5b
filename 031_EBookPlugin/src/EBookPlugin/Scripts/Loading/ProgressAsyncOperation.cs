/*
 * Describes one tracked loading step. Callers set the done flag and the proportion directly, while
 * GetProgress asks StatisticsMgr on every call, using ProID as the key, which starts empty.
 */
namespace EBookPlugin.Scripts.Loading
{
    public class ProgressAsyncOperation
    {
        private string m_proId = string.Empty;
        public bool _IsDone;

        public float m_proportion = 0;

        public bool IsDone()
        {
            return _IsDone;
        }

        public float GetProgress()
        {
            return Statistics.Scripts.StatisticsMgr.Instance.Analytics(m_proId);
        }

        public float GetProportion()
        {
            return m_proportion;
        }

        public string ProID
        {
            get => m_proId;
            set => m_proId = value;
        }
    }
}
