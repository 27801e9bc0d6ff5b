/*
 * Holds a named progress value, readable by anyone but set only through ActionProgress.
 */
namespace Statistics.Scripts
{
    public class StatisticsNode
    {
        private string _name = string.Empty;

        //양식의 이름
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        private float _progress = 0f;

        //양식의 진행율 [0.0f ~ 1.0f]
        public float Progress
        {
            get { return _progress; }
        }

        /// <summary>
        /// Stores the value as given, without clamping it to the 0 to 1 range.
        /// </summary>
        public void ActionProgress( float progress )
        {
            _progress = progress;
        }
    }
}
