/*
 * Defines the parameterless event used for toolbar clicks and the pointer handler that raises it;
 * ToolbarControl.OnAwake subscribes to this handler's OnClick, so each left click reaches
 * ActionClick and OnClick.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace ToolbarControl
{
    [Serializable]
    public class ToolbarControlClickedEvent : UnityEvent { }

    /// <summary>
    /// Button ClickEvent
    /// </summary>
    internal class ToolbarControlClickHandler : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {


        public ToolbarControlClickedEvent OnClick
        {
            get { return _onClick; }
            set { _onClick = value; }
        }

        /// <summary>
        /// FormerlySerializedAs lets data saved under the field name onClick load into _onClick.
        /// </summary>
        [SerializeField]
        [FormerlySerializedAs("onClick")]
        private ToolbarControlClickedEvent _onClick = new ToolbarControlClickedEvent();



        public void OnPointerDown(PointerEventData eventData)
        {
        }
        public void OnPointerUp(PointerEventData eventData)
        {

        }
        
        public void OnPointerClick(PointerEventData eventData)
        {
            // Right and middle clicks are ignored.
            if (eventData.button != PointerEventData.InputButton.Left) return;

            Press();
        }

        private void Press()
        {
            OnClick.Invoke();
        }
    }
}
