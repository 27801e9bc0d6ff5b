/*
 * Holds the settings for one canvas a raycaster may hit: the canvas, an on/off flag, whether
 * back-facing graphics are skipped, and which blockers and layers can hide it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace SRInputDeviceLib
{
    [Autofac.Register(typeof(ISRCanvasRaycastTarget), "Default")]
    public class SRCanvasRaycastTarget : ISRCanvasRaycastTarget
    {
        private bool m_enabled = true;
        private bool m_IgnoreReversedGraphics = true;


        private Canvas m_canvas;
        public Canvas canvas { get { return m_canvas; } set { m_canvas = value; } }
        public bool ignoreReversedGraphics { get { return m_IgnoreReversedGraphics; } set { m_IgnoreReversedGraphics = value; } }
        public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
        /// <summary>
        /// Needs both a canvas and the enabled flag; the manager's Process checks only enabled.
        /// </summary>
        public bool isVaild
        {
            get
            {
                return m_canvas != null
                    && m_enabled;//如果这个对象没激活，就不加了。

            }
        }

        public BlockingObjects blockingObjects { get; set; }
        /// <summary>
        /// -1 sets every bit, so by default all layers can block.
        /// </summary>
        public LayerMask blockingMask { get; set; } = -1;


    }
}
