/*
 * On a click, converts the screen point into the local space of the role's parent RectTransform
 * and sends it to Role.MoveTo.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace SmashPlayer.Src.Demo.Role
{
    public class MouseEvent : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        public Role role;
        public void OnPointerClick(PointerEventData eventData)
        {
            Vector2 retPos = Vector2.zero;
            var rt = role.transform.parent.GetComponent<RectTransform>();
            // A null camera is what Unity expects for a screen-space overlay canvas; if the point
            // cannot be mapped, the role does not move.
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, eventData.position, null, out retPos))
            {
                role.MoveTo(retPos);
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {

        }

        public void OnPointerUp(PointerEventData eventData)
        {
        }


    }
}
