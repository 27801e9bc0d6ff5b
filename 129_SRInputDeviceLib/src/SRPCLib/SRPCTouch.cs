/*
 * Turns the engine's touch list into SRTouch objects kept per finger id, so one object follows a
 * finger across frames. Each Update converts every current touch, feeds it the mapped phase and
 * position, and calls PostUpdate. Fingers missing this frame are sent Ended at their last
 * position. The touches array is rebuilt each frame and holds only the current fingers.
 */
using System.Collections.Generic;
using Autofac;
using SRInputDeviceLib;
using UnityEngine;

namespace SRPCLib
{
    /// <summary>
    /// The touch part of the desktop and every device that lists "IMinoLixTouch": the engine's touches, one SRTouch a
    /// finger id, refreshed by Update once a frame (press and release events follow in PostUpdate).
    /// </summary>
    [Register(typeof(IMinoLixTouch), null)]
    public class SRPCTouch : IMinoLixTouch, IMinoLixPart
    {
        private readonly Dictionary<int, SRTouch> m_fingers = new Dictionary<int, SRTouch>();
        /// <summary>
        /// Empty until the first Update, so touchCount starts at 0.
        /// </summary>
        private SRTouch[] m_touches = new SRTouch[0];

        public bool touchSupported { get { return Input.touchSupported; } }

        public SRTouch[] touches { get { return m_touches; } }

        public int touchCount { get { return m_touches.Length; } }

        public bool multiTouchEnabled
        {
            get { return Input.multiTouchEnabled; }
            set { Input.multiTouchEnabled = value; }
        }

        /// <summary>
        /// index must be below touchCount; anything else throws IndexOutOfRangeException.
        /// </summary>
        public SRTouch GetTouch(int index)
        {
            return m_touches[index];
        }

        public void Update()
        {
            var current = new List<SRTouch>();
            var seen = new HashSet<int>();
            foreach (Touch touch in Input.touches)
            {
                SRTouch finger;
                // Entries are never removed, so an id seen once keeps its object and gets the same
                // one back when it returns.
                if (!m_fingers.TryGetValue(touch.fingerId, out finger))
                    m_fingers[touch.fingerId] = finger = new SRTouch();
                touch.Touch2SRTouch(finger);
                finger.Update(Phase(touch.phase), touch.position);
                finger.PostUpdate();
                current.Add(finger);
                seen.Add(touch.fingerId);
            }
            // Because no entry is removed, a lifted finger is sent Ended again on every later
            // frame until its id reappears.
            foreach (var pair in m_fingers)
            {
                if (seen.Contains(pair.Key))
                    continue;
                pair.Value.Update(FingerPhase.Ended, pair.Value.position);
                pair.Value.PostUpdate();
            }
            m_touches = current.ToArray();
        }

        /// <summary>
        /// Canceled and any unlisted phase become Cancelled.
        /// </summary>
        private static FingerPhase Phase(TouchPhase phase)
        {
            switch (phase)
            {
                case TouchPhase.Began: return FingerPhase.Began;
                case TouchPhase.Moved: return FingerPhase.Moved;
                case TouchPhase.Stationary: return FingerPhase.Stationary;
                case TouchPhase.Ended: return FingerPhase.Ended;
                default: return FingerPhase.Cancelled;
            }
        }
    }
}
