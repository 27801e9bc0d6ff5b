/*
 * Demo character whose states each own one SmashVideoPlayer and one GameObject, matched by index.
 * Entering a state rewinds and plays its clip and shows its object; leaving a state rewinds,
 * pauses and hides them. A click moves the role in a straight line to the target and then returns
 * it to Idle. Attack and skill buttons switch state, and the end callbacks return to Idle. players
 * and targets need at least four entries, in enum order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SmashPlayer.Src.Demo.Role
{
    public class Role : MonoBehaviour
    {
        /// <summary>
        /// Idle through Skill map to 0 through 3 and index players and targets; None means no state
        /// yet and has no entry.
        /// </summary>
        enum State
        {
            None = -1,
            Idle,
            Move,
            Attack,
            Skill,

            Count,
        }
        State state
        {
            get
            {
                return m_State;
            }
            set
            {
                // Assigning the current state again does nothing, so a second Attack click does
                // not restart the clip.
                if (m_State == value)
                    return;

                if (m_State != State.None)
                {
                    int stateIndex = (int)m_State;
                    var p = players[stateIndex];
                    var t = targets[stateIndex];
                    p.Seek(0);
                    p.Pause();
                    t.SetActive(false);
                }

                m_State = value;
                {
                    int stateIndex = (int)m_State;
                    var p = players[stateIndex];
                    var t = targets[stateIndex];
                    p.Seek(0);
                    p.Play();
                    t.SetActive(true);
                }
            }
        }
        State m_State = State.None;

        public List<SmashVideoPlayer> players;
        public List<GameObject> targets;
        public Button btnAttack;
        public Button btnSkill;

        public float moveSpeed = 80.0f;
        Vector3 moveTo = Vector3.zero;
        Vector3 moveDir = Vector3.zero;

        RectTransform cachedTransform;
        void Start()
        {
            state = State.Idle;

            cachedTransform = GetComponent<RectTransform>();
            moveTo = cachedTransform.transform.localPosition;

            btnAttack.onClick.AddListener(OnBtnAttack);
            btnSkill.onClick.AddListener(OnBtnSkill);
        }
        void OnBtnAttack()
        {
            state = State.Attack;
        }
        void OnBtnSkill()
        {
            state = State.Skill;
        }

        public void MoveTo(Vector3 dst)
        {
            // Faces the target by setting x scale to 1 when the target is at or to the right of
            // the current x, and to -1 otherwise.
            cachedTransform.localScale = new Vector3(cachedTransform.localPosition.x <= dst.x ? 1 : -1, 1, 1);
            moveTo = dst;
            // A target equal to the current position gives a zero direction; because the scale is
            // then 1, the Update check snaps at once.
            moveDir = (moveTo - cachedTransform.localPosition).normalized;
            state = State.Move;
        }
        void Update()
        {
            if (state == State.Move)
            {
                cachedTransform.localPosition = cachedTransform.localPosition + Time.deltaTime * moveSpeed * moveDir;
                // Arrival is tested on x only, using the facing set in MoveTo; when facing right
                // toward x=100, the first frame at or past 100 snaps to the target and goes Idle.
                if ((cachedTransform.localScale.x > 0 && moveTo.x <= cachedTransform.localPosition.x) ||
                    (cachedTransform.localScale.x < 0 && moveTo.x >= cachedTransform.localPosition.x))
                {
                    cachedTransform.localPosition = moveTo;
                    state = State.Idle;
                }
            }
        }

        public void OnIdleInit()
        {
            players[(int)State.Idle].Play();
        }
        public void OnAttackEnd()
        {
            state = State.Idle;
        }
        public void OnSkillEnd()
        {
            state = State.Idle;
        }
    }
}
