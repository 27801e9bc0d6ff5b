/*
 * Keeps its own list of progress nodes and reports their average progress, scaled by a settable
 * factor. StoreData fills the list and count first; Analytics then reads each stored node's
 * current Progress, so later changes to those nodes show up.
 */
using System.Collections.Generic;
using System.Linq;

namespace Statistics.Scripts
{
    public class StatisticsContainer
    {
        private float _percent = 1f;

        //양식의 퍼센테이지[0.0f ~ 1.0f]
        public float Percent
        {
            set { _percent = value; }
        }

        //양식 이름과 진행을 가짐
        private List<StatisticsNode> _statisticsInfos = new List<StatisticsNode>();

        private int _maxCount = 0;

        //기존의 양식 리스트 정보 저장
        public void StoreData( List<StatisticsNode> statisticsInfos )
        {
            if ( statisticsInfos == null || statisticsInfos.Count == 0 )
                return;

            // Used as the divisor in Analytics; null or empty input returns earlier, keeping the
            // previous list and count.
            _maxCount = statisticsInfos.Count;

            _statisticsInfos = new List<StatisticsNode>();
            foreach ( var info in statisticsInfos )
                _statisticsInfos.Add( info );
        }

        //구성한 양식 리턴
        public List<StatisticsNode> Get()
        {
            return _statisticsInfos.ToList();
        }

        //전체 진행
        public float Analytics()
        {
            //양식이 없다면 0% 리턴
            if ( _statisticsInfos == null ||
                 _statisticsInfos.Count == 0 )
                return 0f;

            float progress = 0f;

            for ( int i = 0; i < _statisticsInfos.Count; i++ )
            {
                var info = _statisticsInfos[ i ];
                progress += info.Progress;
            }

            //양식전체 갯수로 측정후 퍼센트 정보 반환
            progress = progress / _maxCount * _percent;

            return progress;
        }
    }
}
