/*
 * Holds a float that is wrapped back into a range whenever it is set; Radian uses 0 to 2π so any
 * angle lands within one turn.
 */
namespace pririLor
{
    public abstract class NumberWrapper
    {
        private float _value;
        private float _min;
        private float _max = 10;

        /// <summary>
        /// initailize!
        /// </summary>
        /// <param name="min">lower bound</param>
        /// <param name="max">upper bound</param>
        public NumberWrapper(float min, float max)
        {
            _min = min;
            _max = max;
        }

        #region abstract
        protected float ValueImp
        {
            get { return _value; }
            set
            {
                _value = value;
                // Steps down by _max, not by _max - _min, which agree only when _min is 0: Radian
                // 7 becomes 7 - 6.283 = 0.717, while exactly 2π stays.
                while (_value > _max)
                {
                    float next = _value - _max;
                    // Once _value is too large for subtracting _max to change it, the remainder
                    // finishes in one step.
                    if (next == _value)
                    {
                        _value %= _max;
                        break;
                    }
                    _value = next;
                }
                // Radian -1 becomes 5.283 after one addition of 2π.
                while (_value < _min)
                {
                    float next = _value + _max;
                    if (next == _value)
                    {
                        // The remainder keeps its negative sign, so the loop continues and adds
                        // _max once more.
                        _value %= _max;
                        continue;
                    }
                    _value = next;
                }
            }
        }
        #endregion
    }

    public class Radian : NumberWrapper
    {
        public Radian()
            : base(0, UnityEngine.Mathf.PI * 2)
        { }

        public Radian(float val)
            : base(0, UnityEngine.Mathf.PI * 2)
        {
            Value = val;
        }

        public float Value
        {
            get { return ValueImp; }
            set
            {
                ValueImp = value;
            }
        }
    }
}
