/*
 * Holds the shared state for actions that move a target along a point path: the path list, the
 * duration, the ease, the target transform and a lazily computed total length. SetTargetPosition
 * moves the target in one of two ways, chosen by the character controller of the active camera
 * rig: through a Unity CharacterController, or by writing the position directly.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SRRpgCameraControlLib
{
    public class CameraTrajectoryActionBase : CameraActionActionBase
    {
        protected List<Vector3> m_paths = new List<Vector3>();
        protected Vector3 m_lookatPos;
        protected Transform m_target;
        protected float m_duringtime = 6;
        protected float timer;
        protected Ease easeType { get; set; } = Ease.Linear;
        protected ISequenceAction m_sequenceAction;
        protected float m_lenth;
        /// <summary>
        /// A cached value of 0 means not yet computed, so any code that replaces m_paths must reset
        /// m_lenth to 0. A path whose real length is 0 is measured again on every read.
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
        private bool status;

        public virtual void Init(ISequenceAction sequenceAction)
        {
            this.m_sequenceAction = sequenceAction;
        }


        public override void Stop()
        {
            base.Stop();
        }

        public override void OnProcess()
        {
            base.OnProcess();
        }

        /// <summary>
        /// Does nothing when there is no target.
        /// </summary>
        protected void SetTargetPosition(Vector3 pos)
        {
            if (m_target == null) return;

            var cc = SRCameraModuleFacade.cameraControlManager.curCameraControl?.cameraRig?.characterController;
            
            // When the active camera control's rig uses this character-controller type, the target
            // is moved through a Unity CharacterController so collisions apply; otherwise (also
            // with no camera control active) the position is set directly.
            if(cc != null && cc.type == typeof(ISRU3DCharacterController))
            {
                Vector3 deltaPos = pos - m_target.transform.position;
                CharacterController ccd = m_target.gameObject.GetComponent<CharacterController>();
                if (ccd == null)
                {
                    // The component is added on first use and reused by later calls on the same
                    // target.
                    ccd = m_target.gameObject.AddComponent<CharacterController>();
                }
                var u3Dcharacter = cc as ISRU3DCharacterController;
                if (u3Dcharacter == null)
                {
                    ccd.radius = 0;
                }else
                {
                    ccd.radius = u3Dcharacter.radius;
                }
                // Move applies only the offset from the current position, so collisions can leave
                // the target short of pos.
                ccd.Move(deltaPos);
            }else
            {
                m_target.transform.position = pos;
            }
        }

        /// <summary>
        /// Writes the position relative to the target's parent, with no null check, so m_target
        /// must already be set.
        /// </summary>
        protected void SetTargetLocalPosition(Vector3 pos)
        {
            m_target.transform.localPosition = pos;
        }

        public void SetEaseType(Ease ease)
        {
            this.easeType = ease;
        }
    }
}
