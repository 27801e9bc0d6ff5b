/*
 * Component holding the event id that SelectStatistic reads when this object or a descendant is
 * passed in.
 */
using UnityEngine;

namespace PriviZo.Statistic
{
    public class StatisticTag: MonoBehaviour
    {
        private string _eventTag;
        public string EventTag
        {
            get
            {
                return _eventTag;
            }
            set
            {
                _eventTag = value;
            }
        }
    }
}
