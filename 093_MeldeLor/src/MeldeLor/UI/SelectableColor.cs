/*
 * Tracks the state of the Selectable on the same object from pointer events and per-frame polling,
 * and raises OnSelectableColorChanged with the ColorBlock colour for that state. An event fires
 * only when the state changes or when the block changes the colour of the current state.
 * Subclasses subscribe and decide where the colour goes.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// Picks a colour from its ColorBlock for the state of the Selectable on the same object and
    /// raises OnSelectableColorChanged whenever the state, or the colour of the current state,
    /// changes. Subclasses decide what the colour is applied to.
    /// </summary>
    [DisallowMultipleComponent]
    public class SelectableColor : UIBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField]
        private ColorBlock _colorBlock = new ColorBlock();

        /// <summary>
        /// Listeners get the colour together with the state it belongs to.
        /// </summary>
        private readonly ColorChangeEvent _onSelectableColorChanged = new ColorChangeEvent();
        private Selectable _selectable;
        private bool _isPointerInside;
        private bool _isPointerDown;
        /// <summary>
        /// The last state raised; because it starts at Normal, enabling in the Normal state raises
        /// nothing until something changes.
        /// </summary>
        private TranstionStaus _staus = TranstionStaus.Normal;

        public ColorChangeEvent OnSelectableColorChanged
        {
            get { return _onSelectableColorChanged; }
        }

        /// <summary>
        /// Replacing the block re-applies the colour of the current state.
        /// </summary>
        public ColorBlock ColorBlock
        {
            get { return _colorBlock; }
            set
            {
                // Detaching from the old block keeps its later edits from raising here.
                if (_colorBlock != null) _colorBlock.OnColorChangeEvent.RemoveListener(OnBlockColorChanged);
                // A null value becomes a fresh block, so _colorBlock is not null after a set.
                _colorBlock = value ?? new ColorBlock();
                _colorBlock.OnColorChangeEvent.AddListener(OnBlockColorChanged);
                Raise();
            }
        }

        protected override void Awake()
        {
            base.Awake();
            _selectable = GetComponent<Selectable>();
            _colorBlock.OnColorChangeEvent.AddListener(OnBlockColorChanged);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Clearing both pointer flags makes the state rebuild from interactability alone, so a
            // press or hover from before enabling is not kept.
            _isPointerDown = _isPointerInside = false;
            Evaluate();
        }

        private void Update()
        {
            // Interactable can be switched from code at any time, so it is polled.
            Evaluate();
        }

        public void OnPointerEnter(PointerEventData eventData) { _isPointerInside = true; Evaluate(); }
        public void OnPointerExit(PointerEventData eventData) { _isPointerInside = false; Evaluate(); }
        public void OnPointerDown(PointerEventData eventData) { _isPointerDown = true; Evaluate(); }
        public void OnPointerUp(PointerEventData eventData) { _isPointerDown = false; Evaluate(); }

        /// <summary>
        /// Priority is Disabled, then Pressed, then HightLight, then Normal; for example, a pressed
        /// button made non-interactable resolves to Disabled.
        /// </summary>
        private void Evaluate()
        {
            TranstionStaus staus;
            if (_selectable != null && !_selectable.IsInteractable()) staus = TranstionStaus.Disabled;
            else if (_isPointerDown) staus = TranstionStaus.Pressed;
            else if (_isPointerInside) staus = TranstionStaus.HightLight;
            else staus = TranstionStaus.Normal;
            // Returning on an unchanged state keeps the per-frame Update call from raising every
            // frame.
            if (staus == _staus) return;
            _staus = staus;
            Raise();
        }

        private void OnBlockColorChanged(Color color, TranstionStaus staus)
        {
            // Only a change to the current state's colour matters; Raise re-reads the colour from
            // the block, not from the argument.
            if (staus == _staus) Raise();
        }

        private void Raise()
        {
            Color color;
            switch (_staus)
            {
                case TranstionStaus.HightLight: color = _colorBlock.HightLightColor; break;
                case TranstionStaus.Pressed: color = _colorBlock.PressColor; break;
                case TranstionStaus.Disabled: color = _colorBlock.DisableColor; break;
                // Normal, and any other value, falls back to NormalColor.
                default: color = _colorBlock.NormalColor; break;
            }
            _onSelectableColorChanged.Invoke(color, _staus);
        }
    }
}
