/*
 * Base class for camera actions, driven by a status field. Play fires StartCallBack and sets
 * Start, and Stop sets Stop. A subclass calls FinshAction to set Finish and then Finsh, which
 * fires EndCallBack and hands this action to PlayNextAction so that a sequence can start the next
 * one.
 */
using UnityEngine;

namespace SRRpgCameraControlLib
{
    public abstract class CameraActionActionBase : ICameraAction
    {
        public SeuqcenActionEvent PlayNextAction;
        protected ActionCallBack StartCallBack;
        protected ActionCallBack UpdateCallBack;
        protected ActionCallBack EndCallBack;
        protected MoveStatus m_moveStatus = MoveStatus.Stop;
        public virtual void Play()
        {
            StartCallBack?.Invoke();
            m_moveStatus = MoveStatus.Start;
        }
        public virtual void Stop()
        {
            m_moveStatus = MoveStatus.Stop;
        }

        public virtual void OnProcess()
        {

        }

        protected void FinshAction()
        {
            m_moveStatus = MoveStatus.Finish;
        }

        public void Finsh()
        {
            EndCallBack?.Invoke();

            PlayNext();
        }

        public void PlayNext()
        {
            if (PlayNextAction != null)
            {
                PlayNextAction(this);
            }
        }
        /// <summary>
        /// Only Start and Continue count as active; Stop and Finish both return false.
        /// </summary>
        protected bool EnableProcess()
        {
            return m_moveStatus == MoveStatus.Continue || m_moveStatus == MoveStatus.Start;
        }

    }
}
