/*
 * Plays a queue of actions one after another and empties the queue as it goes. Play fires this
 * action's start callback, marks it active and plays the head. The head's PlayNextAction is wired
 * to PlayNext, which removes the finished action, keeps it as preNode and plays the new head.
 * OnProcess forwards each frame to the current action. Example with A then B: A finishes, and
 * PlayNext starts B in the same call. When B finishes the list is empty, and the next OnProcess
 * fires EndCallBack once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SRRpgCameraControlLib
{
    [Autofac.Register(Singleton = false)]
    public class SequenceCameraAction : CameraActionActionBase, ICameraSequenceActionPerformance
    {


        private List<ICameraAction> m_cameraActions = new List<ICameraAction>();
        public ICameraAction NextAction
        {
            get
            {
                // The getter also stores its result in nextNode.
                nextNode = count > 1 ? m_cameraActions[1] : null;
                return nextNode;
            }
        }
        public ICameraAction CurrentNode
        {
            get
            {
                // The getter also overwrites currentNode. PlayNext depends on this: reading it on
                // an empty list sets currentNode to null, which lets OnProcess fire the end
                // callback.
                currentNode = count > 0 ? m_cameraActions[0] : null;
                return currentNode;
            }
        }
        public int count
        {
            get
            {
                return m_cameraActions.Count;
            }
        }

        private ICameraAction nextNode;
        private ICameraAction currentNode;
        private ICameraAction preNode;

        public override void Play()
        {
            base.Play();
            PlayAction();
        }

        private void PlayAction()
        {
            if (m_cameraActions.Count <= 0)
            {
                return;
            }
            currentNode = m_cameraActions[0];
            // Only actions derived from CameraActionActionBase expose PlayNextAction, so only they
            // move the sequence on when they finish.
            var action = currentNode as CameraActionActionBase;
            if (action != null)
            {
                // Removed before subscribing, so replaying the same action keeps a single PlayNext.
                action.PlayNextAction -= PlayNext;
                action.PlayNextAction += PlayNext;
            }
            currentNode?.Play();
        }

        /// <summary>
        /// Stops only the current action; the sequence's own status is left as it was.
        /// </summary>
        public override void Stop()
        {
            currentNode?.Stop();
        }

        public void ClearAllNode()
        {
            m_cameraActions.Clear();
        }

        public void Add(IActionPerformance cameraAction)
        {
            // A performance that is not an ICameraAction is stored as a null entry.
            m_cameraActions.Add(cameraAction as ICameraAction);
        }

        private void PlayCameraAction(ICameraAction cameaAction)
        {
            if (m_cameraActions.Contains(cameaAction))
            {
                cameaAction.Play();
                currentNode = cameaAction;
            }
        }

        private void ChageSattus()
        {
            foreach (var item in m_cameraActions)
            {
            }
        }

        private void PlayNext(ICameraAction endCareamAction)
        {
            // The finished action is removed by reference, so a queue that has finished is empty
            // and needs new entries before it can play again.
            m_cameraActions.Remove(endCareamAction);
            preNode = endCareamAction;
            if (CurrentNode != null)
            {
                PlayAction();
            }        
        }

        public override void OnProcess()
        {
            if (currentNode != null && EnableProcess())
            {
                // The sequence's update callback fires before the current action's own processing.
                UpdateCallBack?.Invoke();
                currentNode.OnProcess();
            }
            // preNode is cleared so that the end callback fires only once per run.
            if (currentNode == null && preNode != null)
            {
                EndCallBack?.Invoke();
                preNode = null;
            }
        }

        #region Interface implement
        public ICameraSequenceActionPerformance DoInsert(IActionPerformance cameraaction)
        {
            Add(cameraaction);
            return this;
        }

        public ICameraSequenceActionPerformance KillAll()
        {
            ClearAllNode();
            return this;
        }
         
        public Type GetEventComponent()
        {
            return null;
        }
        
        public IActionPerformance OnStartAction(ActionCallBack callBack)
        {
            StartCallBack += callBack;
            return this;
        }
        public IActionPerformance OnUpdateAction(ActionCallBack callBack)
        {
            UpdateCallBack += callBack;
            return this;
        }
        public IActionPerformance OnFinishAction(ActionCallBack callBack)
        {
            EndCallBack += callBack;
            return this;
        }
        #endregion
    }
}
