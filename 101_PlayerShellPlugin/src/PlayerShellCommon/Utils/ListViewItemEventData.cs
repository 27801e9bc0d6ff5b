/*
 * Serializable UnityEvent subclasses give concrete types for pointer, resize, selection and
 * keyboard-move events, so they can appear in the Inspector. ListViewItemEventData extends
 * BaseEventData with the object selected next.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace PlayerShellCommon.Utils
{
    [Serializable]
    public class PointerUnityEvent : UnityEvent<PointerEventData>
    {
    }

    [Serializable]
    public class ListViewItemResize : UnityEvent<int, Vector2>
    { }

    //点或键盘选中后
    [Serializable]
    public class ListViewItemSelect1 : UnityEvent<UIListener>
    { }

    //键盘移动选中
    [Serializable]
    public class ListViewItemMove1 : UnityEvent<AxisEventData, UIListener>
    { }


    public class ListViewItemEventData: BaseEventData
    {
        public GameObject NewSelectedObject = null;
        public ListViewItemEventData(EventSystem eventSystem) : base(eventSystem) { }
    }
}
