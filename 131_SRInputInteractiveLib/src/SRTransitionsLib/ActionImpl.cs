/*
 * Frame-driven camera and UI transitions. Each action is configured through its fluent setters,
 * started with Play, and then advanced by repeated OnProcess calls, such as those
 * SRCameraActionPlayerComponent makes from OnUpdate. CameraActionActionBase holds the shared
 * status and the start, update and end callbacks; a completing action calls FinshAction and then
 * Finsh, which runs the end callback and raises PlayNextAction. DefaultTrajectoryAction moves a
 * transform along waypoints with eased timing, and ImageFadeAction ramps an Image's alpha.
 * SequenceCameraAction plays the head of its queue and, on PlayNextAction, removes it so the next
 * entry starts.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using SRInputEventSystemLib;
using UnityEngine.UI;
using Autofac;

namespace SRTransitionsLib
{


    /// <summary>
    /// Status starts as Start, so EnableProcess is true even before Play. Stop and FinshAction turn
    /// processing off until Play sets Start again, and Continue is the only other state that
    /// EnableProcess counts as active.
    /// </summary>
    public abstract class CameraActionActionBase : ICameraAction
    {

        protected MoveStatus m_moveStatus = MoveStatus.Start;

        protected enum MoveStatus
        {
            Start,
            Pause,
            Continue,
            Stop,
            Finish,
        };

        /// <summary>
        /// Raised by PlayNext with the finishing action, and SequenceCameraAction subscribes here
        /// to advance its queue. As a public delegate field it can also be overwritten by plain
        /// assignment.
        /// </summary>
        public SeuqcenActionEvent PlayNextAction;

        protected ActionCallBack StartCallBack;

        protected ActionCallBack UpdateCallBack;

        protected ActionCallBack EndCallBack;

        /// <summary>
        /// The start callback runs before the status is reset, so a Stop called from inside that
        /// callback is overridden and the action still processes.
        /// </summary>
        public virtual void Play()
        {
            if(StartCallBack!=null)
                StartCallBack();

            m_moveStatus = MoveStatus.Start;
        }

        public virtual void Stop()
        {
            m_moveStatus = MoveStatus.Stop;
        }
        public virtual void OnProcess()
        {

        }

       

        /// <summary>
        /// Marks the action finished so that EnableProcess is false on later frames. Callers run
        /// this before Finsh, so the end callback already sees a finished action.
        /// </summary>
        protected void FinshAction()
        {
            m_moveStatus = MoveStatus.Finish;
        }

        // 执行结束的action 会调用Finish方法
        public void Finsh()
        {
            // The end callback runs before the sequence is told to advance, so inside a
            // SequenceCameraAction it fires while this action is still the queue head.
            if (EndCallBack != null)
            {
                EndCallBack();
            }

            PlayNext();
        }

        public void PlayNext()
        {
            if (PlayNextAction != null)
                PlayNextAction(this);
        }


        /**
         * 判断是否可以执行此功能
         **/
        protected bool EnableProcess()
        {
            return (m_moveStatus == MoveStatus.Continue || m_moveStatus == MoveStatus.Start);
        }
    }

    /// <summary>
    /// Adds waypoint state. m_paths is the polyline the target follows, m_duringtime is the run
    /// time in seconds (6 unless SetTarget changes it), and timer is the elapsed time, which
    /// subclasses reset when a run completes.
    /// </summary>
    public class CameraTrajectoryActionBase : CameraActionActionBase
    {
        private bool status;

        protected List<Vector3> m_paths=new List<Vector3>();

        protected Vector3 m_lookatPos = Vector3.zero;

        protected Transform m_target;

        protected float m_duringtime = 6;

        protected float timer = 0;

        protected Ease easeType { get; set; } = Ease.Linear;

        protected ISequenceAction m_sequenceAction;
        protected float m_lenth = 0;
        /// <summary>
        /// Total polyline length, computed on first use and cached in m_lenth. Zero doubles as "not
        /// computed", so SetTarget clears it for a new path, and a path of zero total length is
        /// recomputed on each access.
        /// </summary>
        protected float Lenth
        {
            get
            {
                if (m_lenth == 0)
                {
                    m_lenth = PointManager.GetLength(m_paths);
                }
                return m_lenth;
            }
        }

        public virtual void Init(ISequenceAction sequenceAction)
        {
            m_sequenceAction = sequenceAction;
        }
        

        public override void Stop()
        {
            base.Stop();
        }
        public override void OnProcess()
        {
            base.OnProcess();

        }

        protected void SetTargetPosition(Vector3 pos)
        {
            m_target.transform.position = pos;
        }

        protected void SetTargetLocalPosition(Vector3 pos)
        {
            m_target.transform.localPosition = pos;
        }

        public void SetEaseType(Ease ease)
        {
            easeType = ease;
        }
    }

    [RegisterAttribute(Singleton = false)]
    public class DefaultTrajectoryAction : CameraTrajectoryActionBase, ICameraActionPreformance
    {


       public override void Play()
        {
            base.Play();
            Debug.Log("1  " + Time.realtimeSinceStartup);
        }

        public override void Stop()
        {
            base.Stop();
        }

        public override void Init(ISequenceAction sequenceAction)
        {
            base.Init(sequenceAction);
        }


        /// <summary>
        /// Each active frame adds Time.deltaTime, places the target at the eased point for the
        /// elapsed time, and then runs the update callback. Completion is checked after moving, so
        /// on the frame that passes m_duringtime (for example 6.01 of 6) the target first snaps to
        /// the last waypoint; then timer resets and Finsh is called.
        /// </summary>
        public override void OnProcess()
        {
            base.OnProcess();
            if (EnableProcess())
            {
                timer += Time.deltaTime;
                SetTargetPosition(GetpointAtOne(timer, m_duringtime, easeType));

                if (UpdateCallBack != null)
                    UpdateCallBack();

                if (timer > m_duringtime)
                {
                    timer = 0;
                    FinshAction();
                    Finsh();
                }
            }
        }



        /// <summary>
        /// Maps a fraction of total length to a point by accumulating each segment's share of Lenth
        /// until the fraction falls inside one; the remainder divided by that share is the position
        /// within the segment. For waypoints (0,0,0), (10,0,0), (10,5,0), Lenth is 15. A fraction
        /// of 0.8 passes the first share of 0.667, leaving 0.133 of the second share of 0.333,
        /// which is 0.4 along it: (10,2,0).
        /// </summary>
        private Vector3 GetpointAt(float percent)
        {
            if (percent <= 0)
            {
                return m_paths[0];
            }
            else if (percent >= 1)
            {
                return m_paths[m_paths.Count - 1];

            }


            float currentLen = 0;
            float tempLen = 0;
            Vector3 startPos = Vector3.zero, endPos = Vector3.zero;

            for (int i = 0; i < m_paths.Count - 1; i++)
            {
                tempLen = Vector3.Distance(m_paths[i], m_paths[i + 1]) / Lenth;

                if (percent < tempLen + currentLen)
                {
                    startPos = m_paths[i];
                    endPos = m_paths[i + 1];
                    break;
                }

                currentLen = currentLen + tempLen;
            }

            percent = percent - currentLen;

            return PointManager.GetPoint(startPos, endPos, percent / tempLen);

        }

        /// <summary>
        /// Converts time to distance: Evaluate gives the eased fraction, and times Lenth that is
        /// how far along the path the target should be. Segment lengths are summed until that
        /// distance lies inside one, and retVal is the distance past that segment's start. With the
        /// same waypoints, linear ease and timer 4.8 of 6: 0.8 × 15 = 12, which is beyond the first
        /// segment's 10, so retVal is 2 and the point is (10,2,0). m_paths needs at least one
        /// point, since every exit indexes it.
        /// </summary>
        private Vector3 GetpointAtOne(float timer, float duringtime, Ease ease)
        {
            // A zero or negative duration skips Evaluate, which divides by it, and parks the
            // target at the first waypoint.
            if (duringtime <= 0)
            {
                return m_paths[0];
            }
            else if (timer / duringtime >= 1)
            {
                return m_paths[m_paths.Count - 1];

            }

            float templen = 0;
            Vector3 startPos = Vector3.zero, endPos = Vector3.zero;
            var percent = PointManager.Evaluate(ease, timer, duringtime) * Lenth;

            float retVal = 0f;
            for (int i = 0; i < m_paths.Count - 1; i++)
            {

                float distance = Vector3.Distance(m_paths[i], m_paths[i + 1]);

                templen = templen + distance;

                if (percent < templen)
                {
                    startPos = m_paths[i];
                    endPos = m_paths[i + 1];
                    retVal = percent - (templen - distance);
                    break;
                }
            }

            // If no segment matched, for example because an ease overshoots past the total length,
            // the target is placed at the last waypoint.
            if (percent >= templen)
            {
                return m_paths[m_paths.Count - 1];
            }
            return PointManager.GetCustomPoint(startPos, endPos, retVal);
        }


        /// <summary>
        /// Approximate the length by the distance from a number of points between the two points.
        /// </summary>
        /// <param name="p1">First point.</param>
        /// <param name="p2">Second point.</param>
        /// <param name="resolution">Number of points to evaluate between the two points.</param>
        /// <returns></returns>
        public static float ApproximateLength(Vector3 p1, Vector3 p2, int resolution = 10)
        {
            // Held as a float so that i / dist is a fractional step (0, 0.1, ... 1 for resolution
            // 10). The i = 0 sample equals p1 and adds nothing. Because GetPoint moves along a
            // straight line, the sum matches Vector3.Distance(p1, p2) apart from float rounding. A
            // resolution of 0 divides 0 by 0 and gives NaN.
            float dist = resolution;

            float retLen = 0f;

            Vector3 from = p1;
            for (int i = 0; i <= resolution; ++i)
            {
                Vector3 to = PointManager.GetPoint(p1, p2, i / dist);

                retLen += (to - from).magnitude;
                from = to;
            }

            return retLen;
        }


        public void SetDelay(float delayTime)
        {
        }

        /// <summary>
        /// Stores the caller's list reference itself, so later changes to that list move the path
        /// too. The cached length is cleared for the new path, but timer is kept, so calling this
        /// mid-run continues from the same elapsed time. target must not be null.
        /// </summary>
        public ICameraActionPreformance SetTarget(GameObject target, List<Vector3> paths, float duringtime)
        {
            m_target = target.transform;
            m_paths = paths;
            m_duringtime = duringtime;
            m_lenth = 0;
            return this;
        }

        public ICameraActionPreformance SetEase(Ease easetype)
        {
            SetEaseType(easetype);
            return this;
        }

        public Type GetEventComponent()
        {
            return null;
        }

        /// <summary>
        /// Callbacks are combined with +=, so each registration adds another handler instead of
        /// replacing the earlier one. These methods return this for chaining.
        /// </summary>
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
    }

    /// <summary>
    /// Fades an Image's alpha toward m_endvalue over m_duringtime seconds while keeping its RGB
    /// channels.
    /// </summary>
    [RegisterAttribute(Singleton = false)]
    public class ImageFadeAction : CameraActionActionBase ,ICameraFadeActionPerformance
    {
        Image m_image;

        Material m_material;

        float m_duringtime;

        float m_endvalue;

        float timer=0;

        float m_Delta;

        float m_startValue=0;

        public ICameraAction GetCameraActionInstance()
        {
            return this;
        }

        public Type GetEventComponent()
        {
            return null;
        }

        public ICameraFadeActionPerformance SetFadeTarget(Material material, float duringtime, float endvalue)
        {
            m_material = material;
            m_duringtime = duringtime;
            m_endvalue = endvalue;
            return this;
        }

        public ICameraFadeActionPerformance SetFadeTarget(Image image, float duringtime, float endvalue)
        {
            m_image = image;
            m_duringtime = duringtime;
            m_endvalue = endvalue;
            return this;
        }

        public override void Play()
        {
            base.Play();

            // The fade starts from the image's current alpha at Play time. A material-only target
            // has no image alpha to read here.
            if (m_image != null)
            {
                m_startValue = m_image.color.a;
                // m_Delta holds only the size of the change; ImageProcess chooses the direction
                // each frame by comparing the current alpha with the end value.
                m_Delta = Mathf.Abs(m_endvalue - m_startValue);
            }
        }

        public override void OnProcess()
        {
            if (EnableProcess())
            {
                ImageProcess();
                MaterialProcess();
            }
        }

        private void ImageProcess()
        {
            if (m_image != null)
            {
                // A non-positive duration snaps to the end alpha and finishes on the first
                // processed frame, without advancing timer or running the update callback.
                if (m_duringtime <= 0 )
                {
                    m_image.color = new Color(m_image.color.r, m_image.color.g, m_image.color.b,m_endvalue);
                    FinshAction();
                    Finsh();
                    return;
                }


                // The timer advances before the checks, so the action finishes on the first frame
                // where timer reaches m_duringtime. Even when the alpha already matches the end
                // value within Mathf.Approximately, the full duration is waited out before
                // finishing.
                timer += Time.deltaTime;
                if (Mathf.Approximately(m_image.color.a ,m_endvalue))
                {
                    if (timer >= m_duringtime)
                    {
                        timer = 0;
                        FinshAction();
                        Finsh();
                    }
                  
                    return;

                }
                else if (timer >= m_duringtime)
                {
                    m_image.color = new Color(m_image.color.r, m_image.color.g, m_image.color.b, m_endvalue);
                    timer = 0;
                    FinshAction();
                    Finsh();
                    return;
                }

                if (UpdateCallBack != null)
                    UpdateCallBack();

                // Alpha is recomputed from the start value and the elapsed fraction, not stepped
                // from the last frame. Fading from 1 to 0 over 2 seconds, timer 0.5 gives 1 − 1 ×
                // 0.25 = 0.75.
                if (m_image.color.a < m_endvalue)
                {
                   
                    m_image.color  = new Color(m_image.color.r, m_image.color.g, m_image.color.b, m_startValue + m_Delta * timer / m_duringtime);
                }
                else
                {
                    m_image.color = new Color(m_image.color.r, m_image.color.g, m_image.color.b, m_startValue - m_Delta * timer / m_duringtime);
                }

            }
        }

        private void MaterialProcess()
        {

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
    }



    /// <summary>
    /// action queue play only one at a time
    /// </summary>
    [RegisterAttribute(Singleton = false)]
    public class SequenceCameraAction : CameraActionActionBase, ICameraSequenceActionPerformance
    {
        /// <summary>
        /// Index 0 is the action playing now, and finished actions are removed so the next one
        /// moves to the head. currentNode caches the head, and preNode keeps the last finished
        /// action until OnProcess reports the end.
        /// </summary>
        private List<ICameraAction> m_cameraActions = new List<ICameraAction>();

        private  ICameraAction nextNode;
        private  ICameraAction currentNode;
        private  ICameraAction preNode;

        public ICameraAction NextAction
        {
            get { nextNode = (count > 1) ? m_cameraActions[1] : null;
                return nextNode;
            }
        }

        public ICameraAction CurrentNode
        {
            get
            {
                // Reading CurrentNode also refreshes the currentNode field, which becomes null
                // once the queue empties. PlayNext relies on this so that OnProcess can detect the
                // end of the sequence.
                currentNode = (count > 0) ? m_cameraActions[0] : null;
                return currentNode;
            }
        }

        public int count
        {
            get
            {
                return m_cameraActions.Count ;
            }
        }

        public override void Play()
        {
            base.Play();
            PlayAction();
        }

        void PlayAction()
        {
            if (m_cameraActions.Count <= 0)
            {
                return;
            }

            currentNode = m_cameraActions[0];

            // Only actions derived from CameraActionActionBase carry PlayNextAction and can report
            // completion. Any other ICameraAction is played but never removed from the queue by
            // this class.
            CameraActionActionBase actionBase = currentNode as CameraActionActionBase;

            if (actionBase != null)
            {
                // The handler is added each time the head starts, after removing any earlier copy,
                // so an action played again keeps a single handler.
                actionBase.PlayNextAction -= PlayNext;
                actionBase.PlayNextAction += PlayNext;
            }

            if (currentNode != null)
            {
                currentNode.Play();
            }
        }

        /// <summary>
        /// Stops only the current child while the sequence's own status stays as it was. OnProcess
        /// keeps forwarding to the child, but the child's EnableProcess now returns false.
        /// </summary>
        public override void Stop()
        {
            if (currentNode!=null)
            {
                currentNode.Stop();
            }
        }

        public void ClearAllNode()
        {
            m_cameraActions.Clear();
        }

        /// <summary>
        /// An item that is not an ICameraAction is stored as null, and PlayAction then skips
        /// calling Play when it reaches the head.
        /// </summary>
        public void Add(IActionPerformance cameraAction)
        {
            m_cameraActions.Add(cameraAction as ICameraAction);
        }

        void PlayCameraAction(ICameraAction cameaAction)
        {
            if (m_cameraActions.Contains(cameaAction))
            {
                cameaAction.Play();
                currentNode = cameaAction;
            }
        }

        void ChageSattus()
        {
            foreach (var item in m_cameraActions)
            {

            }
        }

        /// <summary>
        /// Runs through PlayNextAction from inside the finishing child's OnProcess. The next action
        /// therefore starts in the same frame and gets its first OnProcess on the following one.
        /// When the queue is empty, CurrentNode clears currentNode and nothing more is played.
        /// </summary>
        void PlayNext(ICameraAction endCareamAction)
        {
            m_cameraActions.Remove(endCareamAction);
            preNode = endCareamAction;
            if(CurrentNode!=null)
            {
                PlayAction();
            }
        }

        /// <summary>
        /// The update callback runs before the child is advanced. After the last child finishes,
        /// currentNode is null and preNode is set, so the sequence's end callback fires once on the
        /// next call; clearing preNode keeps it from repeating.
        /// </summary>
        public override void OnProcess()
        {
            if (currentNode != null && EnableProcess())
            {
                if (UpdateCallBack != null)
                    UpdateCallBack();
                currentNode.OnProcess();
            }

            if(currentNode==null && preNode!=null)
            {
                if (EndCallBack != null)
                    EndCallBack();
                preNode = null;
            }
        }

        public ICameraSequenceActionPerformance DoInsert(IActionPerformance cameraaction)
        {
            Add(cameraaction);
            return this;
        }

        /// <summary>
        /// Clears the queue but not currentNode, so a child already playing keeps being processed
        /// until it finishes. Its removal then finds nothing, and the end callback follows on the
        /// next OnProcess.
        /// </summary>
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
    }
}
