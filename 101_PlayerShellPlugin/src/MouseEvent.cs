/*
 * Turns Unity pointer enter and exit events on this UI object into UnityEvents that other code or
 * the Inspector can subscribe to.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class MouseEvent : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public UnityEvent onPointerEnter = new UnityEvent();
    public UnityEvent onPointerExit = new UnityEvent();

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Both events are created when the fields are initialized, so these checks only matter if
        // a field is later set to null.
        if (onPointerEnter != null)
        {
            onPointerEnter.Invoke();
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (onPointerExit != null)
        {
            onPointerExit.Invoke();
        }
    }
}
