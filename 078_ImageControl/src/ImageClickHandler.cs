/*
 * Raises a serializable, parameterless UnityEvent when the UI element it sits on is clicked with
 * the left pointer button. The pointer-down and pointer-up callbacks do nothing, so only a
 * completed left click reaches the event.
 */
using System;
using UnityEngine.Serialization;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace ImageControl
{
    [Serializable]
    public class ImageClickedEvent : UnityEvent
    {
    }

    public class ImageClickHandler : UnityEngine.EventSystems.UIBehaviour, IPointerDownHandler, IEventSystemHandler, IPointerUpHandler, IPointerClickHandler
    {

        /// <summary>
        /// The attribute lets listeners saved under the old field name onClick still load into this
        /// field.
        /// </summary>
        [FormerlySerializedAs("onClick")]
        [UnityEngine.SerializeField]
        private ImageClickedEvent _onClick = new ImageClickedEvent();

        /// <summary>
        ///   <para>UnityEvent that is triggered when the image is clicked with the left pointer button.</para>
        /// </summary>
        public ImageClickedEvent OnClick { get { return _onClick; } set { _onClick = value; } }
        
        public void OnPointerDown(PointerEventData eventData)
        {
           
        }
        
        public void OnPointerUp(PointerEventData eventData)
        {
         
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Right and middle clicks stop here.
            if (eventData.button != PointerEventData.InputButton.Left)
                return;

            Press();
        }


        private void Press()
        {
            OnClick.Invoke();
        }
    }

}
