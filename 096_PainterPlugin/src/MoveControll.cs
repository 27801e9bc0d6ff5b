/*
 * Lets a UI panel be dragged with the pointer. On press the panel moves to sibling index 0, and
 * both its local position and the pointer position are recorded, the pointer converted into its
 * grandparent's rectangle space. Each drag sets the position to the start position plus the
 * pointer's movement. For example, a press at (100,50) on a panel at (0,0) followed by a drag to
 * (130,40) puts the panel at (30,-10). Awake requires the object to have a grandparent
 * RectTransform.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace PainterPlugin {
	class MoveControll : MonoBehaviour, IDragHandler, IEventSystemHandler, IPointerDownHandler, IPointerUpHandler
	{
		private Vector2 mouseStartPosition;                 //鼠标起始位置
		private Vector3 panelStartlPosition;                 //UI起始位置

		private RectTransform panelRectTransform;
		private RectTransform parentRectTransform;
		public bool isOnDrag = false;

		/// <summary>
		/// Static and always 0, so a press moves this panel to the first sibling slot, under its
		/// siblings.
		/// </summary>
		private static int siblingIndex = 0;

		private void Awake() 
		{
			panelRectTransform = transform as RectTransform;
			// The grandparent, not the parent, is the space in which pointer positions are
			// measured; it is null if that object has no RectTransform.
			parentRectTransform = transform.parent.parent as RectTransform;

		}

		//按下
		public void OnPointerDown(PointerEventData data)
		{
			panelRectTransform.transform.SetSiblingIndex(siblingIndex);
			panelStartlPosition = panelRectTransform.localPosition;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRectTransform,data.position ,data.pressEventCamera, out mouseStartPosition);
		}

		//抬起
		public void OnPointerUp(PointerEventData data)
		{
			isOnDrag = false;
		}

		//拖动
		public void OnDrag(PointerEventData data)
		{
			// Set on the first drag event and cleared in OnPointerUp, so it is true only during a
			// drag.
			if(!isOnDrag) 
			{
				isOnDrag = true;
			}

			if (panelRectTransform == null || parentRectTransform == null)
			{
				return;
			}
			Vector2 localPositon;

			//获取当前鼠标位置(UI上的鼠标位置)
			bool can = RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRectTransform, data.position,data.pressEventCamera, out localPositon);
			// When the pointer cannot be mapped into the rectangle, the panel stays where it was
			// for that event.
			if (can)
			{
				//通过位置差来算偏移量
				Vector3 offset = localPositon - mouseStartPosition;
				//偏移量加原始位置
				panelRectTransform.localPosition = panelStartlPosition+offset;
			}
		}
	}
}
