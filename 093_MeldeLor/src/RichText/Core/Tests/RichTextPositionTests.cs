/*
 * On click, converts the pointer into RichText's local space, logs whether it hits text and which
 * caret position it maps to, and for a valid caret moves Target to that character's lower-left
 * corner.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace RichText.Core.Tests
{
    [RequireComponent(typeof(RichText))]
    public class RichTextPositionTests:MonoBehaviour,IPointerDownHandler,IPointerClickHandler
	{
	    public RectTransform Target;
	    private RichText _richText;

        private void Awake()
        {
            _richText=GetComponent<RichText>();
        }


        public void OnPointerDown(PointerEventData eventData)
        {
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            Vector2 local;
            // pressEventCamera makes the conversion match the camera that saw the press; it is
            // null for overlay canvases.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(_richText.rectTransform, eventData.position, eventData.pressEventCamera, out local);

            var overlayText = _richText.CachedTextPopulator.IsOverlayText(local);
            Debug.Log("IsOverlay:"+overlayText);

            var caretPos=_richText.CachedTextPopulator.GetCaretPosition(local);
            Debug.Log("caretPos:"+caretPos);
            if (caretPos!=-1)//有效点击
            {
                var charac = _richText.CachedTextPopulator.GetCharacter(caretPos);
                var pos=new Vector2(charac.RectExtents.xMin,charac.RectExtents.yMin);

                // The extents are scaled by PixelsPerUnit, so they are divided before use as an
                // anchored position.
                pos.x /=_richText.PixelsPerUnit;
                pos.y /=_richText.PixelsPerUnit;
                if(Target!=null)
                    Target.anchoredPosition = pos;
            }

        }
	}
}
