using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// Tracks the pointer over its object like a Selectable does and reports each resulting state
    /// (normal, highlighted, pressed, disabled) through OnTranstionStausChanged, so subclasses swap
    /// sprites or colours themselves.
    /// </summary>
    public abstract class UiTranstionBehaviour : UIBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField]
        private bool _interactable = true;

        private bool _isPointerInside;
        private bool _isPointerDown;
        private TranstionStaus _selectionState = TranstionStaus.Normal;

        /// <summary>
        /// Receives every evaluated state.
        /// </summary>
        protected Action<TranstionStaus> OnTranstionStausChanged { get; set; }

        /// <summary>
        /// A Selectable on the same object follows the flag, so a disabled control takes no input.
        /// </summary>
        public bool Interactable
        {
            get { return _interactable; }
            set
            {
                _interactable = value;
                var selectable = GetComponent<Selectable>();
                if (selectable != null)
                {
                    selectable.interactable = value;
                }
            }
        }

        /// <summary>
        /// Works out the pointer state; a null event data, or pointer outside and not pressed,
        /// gives Normal.
        /// </summary>
        protected void UpdateSelectionState(BaseEventData eventData)
        {
            if (eventData == null)
            {
                _isPointerDown = false;
                _isPointerInside = false;
            }
            if (_isPointerDown)
                _selectionState = TranstionStaus.Pressed;
            else if (_isPointerInside)
                _selectionState = TranstionStaus.HightLight;
            else
                _selectionState = TranstionStaus.Normal;
        }

        /// <summary>
        /// Reports the current state; a non-interactable element always reports Disabled.
        /// </summary>
        protected void InternalEvaluateAndTransitionToSelectionState()
        {
            var state = Interactable ? _selectionState : TranstionStaus.Disabled;
            OnTranstionStausChanged?.Invoke(state);
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            _isPointerInside = true;
            UpdateSelectionState(eventData);
            InternalEvaluateAndTransitionToSelectionState();
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            _isPointerInside = false;
            UpdateSelectionState(eventData);
            InternalEvaluateAndTransitionToSelectionState();
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            _isPointerDown = true;
            UpdateSelectionState(eventData);
            InternalEvaluateAndTransitionToSelectionState();
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            _isPointerDown = false;
            UpdateSelectionState(eventData);
            InternalEvaluateAndTransitionToSelectionState();
        }
    }
}
