/*
 * Combines weighted sub-tasks into one overall progress fraction passed to a single callback. Each
 * Get call adds its weight to a shared total and returns a reporter for one sub-task. Obtain all
 * reporters before any of them reports, or earlier fractions are computed against a smaller total.
 */
using System;

namespace AnimalEditor.Common
{
    public class ProgressAction
    {
        private float _progressCurrent;
        private float _progressTotal;
        private float _cur;
        private System.Action<float> _pAction;
        private string _name;

        public ProgressAction(System.Action<float> progressAction, string name=null)
        {
            _pAction = progressAction;
            _name = name;
        }

        /// <summary>
        /// The returned reporter takes this sub-task's progress from 0 to 1 and adds only the
        /// change since its last report, times weight. Example: with weights 1 and 3 the total is
        /// 4, so reporting 0.5 on the first gives 0.5 / 4 = 0.125.
        /// </summary>
        public System.Action<float> GetProgressAction(float weight)
        {
            _progressTotal += weight;
            float progress = 0;
            return p =>
            {
                if (p > 1.0f)
                {
                    p = 1.0f;
                }
                var a = p - progress;
                _progressCurrent += a * weight;
                progress = p;
                _cur = _progressCurrent / _progressTotal;
                _pAction?.Invoke(_cur);
            };
        }

        /// <summary>
        /// Credits the whole weight at once when invoked, then runs the continuation; the reported
        /// value is capped at 1 and never drops below an earlier value.
        /// </summary>
        public System.Action<Action> GetProgressAsync(float weight)
        {
            _progressTotal += weight;

            return cb =>
            {
                _progressCurrent += weight;
                _cur = Math.Max(_cur, Math.Min(1.0f, _progressCurrent / _progressTotal));
                _pAction?.Invoke(_cur);
                cb?.Invoke();
            };
        }
        
        /// <summary>
        /// Wraps the one-shot reporter so the queue callback receives AsyncResult.Success after the
        /// weight is credited.
        /// </summary>
        public AsyncQueueCallback GetAsyncQueueCallback(float weight)
        {
            var action = GetProgressAsync(weight);
            return cb =>
            {
                action?.Invoke(() =>
                {
                    cb.Invoke(AsyncResult.Success);
                });
            };
        }
    }
}
