/*
 * Lets one pointer drag two rectangles, ImgRect and BookRect, together. A press records each
 * rectangle's offset from the pointer in the root canvas's local space. Each drag step then places
 * both rectangles at the pointer plus that offset, so they keep their relative layout. Input with
 * two or more touches is ignored. The start of a pinch zoom, reported by MultiTouchParse, clears
 * the drag flag until the next press.
 */
using NDPluginsKit.UISystem;
using UnityEngine;
using UnityEngine.EventSystems;
using basecode;

namespace EBookPlugin.Scripts.EBookUI
{
    [UIResourceAttribute("EBook/Home/HomePrefabs", "DlgFullScreenImg")]
    public class DlgMoveMode : FrameworkBaseDlg, IPointerDownHandler,IDragHandler,IPointerUpHandler,IEndDragHandler
    {
        private Vector2 _imgOffset = Vector3.zero;
        private Vector2 _bookOffset = Vector3.zero;
        private RectTransform _mainCanvas;
        private RectTransform _imgRect;
        private RectTransform _bookRect;
        public RectTransform ImgRect
        {
            get
            {
                return _imgRect;
            }
            set
            {
                _imgRect = value;
            }
        }

        public RectTransform BookRect
        {
            get
            {
                return _bookRect;
            }
            set
            {
                _bookRect = value;
            }
        }
        private bool m_bStartDrag = false;

        public override void OnEnter()
        {
            base.OnEnter();
            _mainCanvas = transform.root.GetComponent<RectTransform>();
            // Paired with the unsubscribe in OnExit so the singleton stops calling into this
            // dialog once it exits.
            MonoSingleton<MultiTouchParse>.Instance.cbBeginZoom += this.OnBeginZoom;
        }

        public override void OnExit()
        {
            base.OnExit();
            MonoSingleton<MultiTouchParse>.Instance.cbBeginZoom -= this.OnBeginZoom;
        }
        public void OnPointerDown(PointerEventData eventData)
        {
            if (ImgRect == null || _mainCanvas == null)
            {
                return;
            }
            if(IsMultiTouch()){
              return;
            }
            m_bStartDrag = true;
            Vector2 screenPos = eventData.position;
            var position = default(Vector2);
            // Offsets are in canvas space, e.g. ImgRect at (100,50) pressed at local point (40,10)
            // stores an offset of (60,40).
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(_mainCanvas, screenPos, eventData.enterEventCamera, out position))
            {
                _imgOffset = ImgRect.anchoredPosition - position;
                _bookOffset = BookRect.anchoredPosition - position;
            }
        }
        public void OnDrag(PointerEventData eventData)
        {
            if (ImgRect == null ||BookRect == null || _mainCanvas == null)
            {
                return;
            }
            if(IsMultiTouch()){
              return;
            }
            if (!m_bStartDrag)
              return;
            // Drag steps are skipped while the mouse lies outside the screen, leaving both
            // rectangles where they were last placed.
            if (Input.mousePosition.x < 0 || Input.mousePosition.x > Screen.width)
            {
                return;
            }
            if (Input.mousePosition.y < 0 || Input.mousePosition.y > Screen.height)
            {
                return;
            }
            Vector2 screenPos = eventData.position;
            var position = default(Vector2);
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(_mainCanvas, screenPos, eventData.enterEventCamera, out position))
            {
                // Continuing the example, moving the pointer to (70,30) puts ImgRect at (130,70).
                ImgRect.anchoredPosition = _imgOffset + position;
                BookRect.anchoredPosition = _bookOffset + position;
            }
        }
        
        public void OnPointerUp(PointerEventData eventData)
        {
          // Release clears only the offsets; m_bStartDrag is cleared by OnBeginZoom alone.
          _imgOffset = Vector2.zero;
          _bookOffset = Vector2.zero;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            _imgOffset = Vector2.zero;
            _bookOffset = Vector2.zero;
        }

        private void OnBeginZoom(){
          m_bStartDrag = false;
        }

        protected bool IsMultiTouch(){
          return Input.touchCount >= 2;
        }
    }
}
