/*
 * Registers this object's canvas with SRRaycastFacade as a pointer raycast target and holds
 * per-canvas raycast settings: reversed-graphic culling, blocking objects and blocking mask. If a
 * Unity GraphicRaycaster sits on the same object, Awake copies its settings and the canvas enabled
 * state.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace SRInputDeviceLib
{
	public class SRPointer3DGraphicRaycaster : MonoBehaviour, ISRCanvasRaycastTarget
	{
		private Canvas m_canvas;

		[FormerlySerializedAs("blockingObjects")]
		[SerializeField]
		private BlockingObjects m_BlockingObjects;

		private bool m_enabled = true;

		[SerializeField]
		private bool m_IgnoreReversedGraphics = true;

		[SerializeField]
		protected LayerMask m_BlockingMask = -1;

		public Canvas canvas
		{
			get
			{
				// A Canvas on the same object always wins, and the setter only takes effect when
				// there is none.
				Canvas component = GetComponent<Canvas>();
				if (component != null)
				{
					return component;
				}
				return m_canvas;
			}
			set
			{
				if (GetComponent<Canvas>() == null)
				{
					m_canvas = value;
				}
			}
		}

		public bool ignoreReversedGraphics
		{
			get
			{
				return m_IgnoreReversedGraphics;
			}
			set
			{
				m_IgnoreReversedGraphics = value;
			}
		}

		public bool enabled
		{
			get
			{
				return m_enabled;
			}
			set
			{
				m_enabled = value;
			}
		}

		/// <summary>
		/// This enabled property hides the MonoBehaviour's own enabled state and is tracked
		/// separately from it.
		/// </summary>
		public bool isVaild => canvas != null && m_enabled;

		public BlockingObjects blockingObjects
		{
			get
			{
				return m_BlockingObjects;
			}
			set
			{
				m_BlockingObjects = value;
			}
		}

		public LayerMask blockingMask
		{
			get
			{
				return m_BlockingMask;
			}
			set
			{
				m_BlockingMask = value;
			}
		}

		private void Awake()
		{
			SRRaycastFacade.AddTargetCom(canvas);
			GraphicRaycaster component = GetComponent<GraphicRaycaster>();
			if (component != null)
			{
				enabled = canvas.enabled;
				m_IgnoreReversedGraphics = component.ignoreReversedGraphics;
				blockingObjects = (BlockingObjects)component.blockingObjects;
			}
		}
	}
}
