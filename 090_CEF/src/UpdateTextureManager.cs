/*
 * Lazily created singleton that chooses the yield instruction a texture update coroutine waits on.
 * Two instructions are built once and reused, and UpdateRate picks between them.
 */
using UnityEngine;

namespace CEF
{
    /// <summary>
    /// ipad端，FixedUpdate的方法会收到很多次最大的渲染限制，暂时不明原因,两个类型的选择
    /// </summary>
    public class UpdateTextureManager : IUpdateTextureManager
    {
        private static UpdateTextureManager _instance;
        private UpdateTextureRate _mode;
        /// <summary>
        /// Built once and reused, so a wait does not allocate a new instruction each time. 0.01
        /// seconds is a 10 ms pause.
        /// </summary>
        private YieldInstruction _waitforMillisecond = new WaitForSeconds(0.01f);
        private YieldInstruction _waitforFixedUpdate = new WaitForFixedUpdate();

        public static UpdateTextureManager Instance
        {
            get
            {
                if (null == _instance)
                    _instance = new UpdateTextureManager();
                return _instance;
            }
        }

        public UpdateTextureRate UpdateRate
        {
            get { return _mode; }
            set { _mode = value; }
        }

        public YieldInstruction WaitforMillSecondInstruction
        {
            get
            {
                return _waitforMillisecond;
            }
        }

        public YieldInstruction WaitforFixedUpdateInstruction
        {
            get
            {
                return _waitforFixedUpdate;
            }
        }

        public YieldInstruction CurrentUpdateInstruction
        {
            get
            {
                // Any mode other than WaitForFixedUpdate gets the 10 ms wait.
                if (_mode == UpdateTextureRate.WaitForFixedUpdate)
                    return WaitforFixedUpdateInstruction;
                return WaitforMillSecondInstruction;
            }
        }
    }
}
