/*
 * Lets the user drag the zoomed page and mirrors the drag on a minimap frame. On pointer down it
 * records the page, frame and pointer start positions in the parent's local space. Each drag sets
 * the page to its start plus the pointer offset and moves the frame the opposite way, scaled down
 * by goToMapRate and the zoom size and clamped to stay inside the minimap. size is set from
 * outside; below 1 the frame never moves.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EBookPlugin.Scripts.ReadingGlass
{
    internal class GoMoveControll : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
    {
        public RectTransform blueAreaRect;
        private Vector3 blueAreaStartPos;
        public float goToMapRate = 5f;
        private Vector2 mouseStartPosition;
        private Vector3 goStartlPos;
        private RectTransform goRect;
        public Vector3 initPosition;
        public float size;
        public RawImage minimap;        //缩略图
        private RectTransform parentRectTransform;
        public bool isOnDrag;
        private static int siblingIndex;  // 上下位置

        private void Awake()
        {
            goRect = base.transform as RectTransform;
            // The parent's parent is used as the drag space; if it is missing, OnPointerDown falls
            // back to the direct parent.
            parentRectTransform = (this.transform.parent.parent as RectTransform);
        }

        public void OnPointerDown(PointerEventData data)
        {
            isOnDrag = true;
            this.goStartlPos = this.goRect.localPosition;

            if (blueAreaRect)
            {
                this.blueAreaStartPos = blueAreaRect.localPosition;
            }

            if (parentRectTransform==null)
            {
	            parentRectTransform = (this.goRect.transform.parent as RectTransform);
            }
            // Every later drag offset is measured from this point, so each new press restarts the
            // drag from the current positions.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(this.parentRectTransform, data.position, data.pressEventCamera, out this.mouseStartPosition);
        }

        public void OnPointerUp(PointerEventData data)
        {
            isOnDrag = false;
        }

        public void OnDrag(PointerEventData data)
        {
            if (goRect == null || parentRectTransform == null)
            {
                return;
            }

            Vector2 localPosition;
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(this.parentRectTransform, data.position, data.pressEventCamera, out localPosition))
            {
                Vector3 movePosition = localPosition - this.mouseStartPosition;
                goRect.localPosition = this.goStartlPos + movePosition;

                if (size >= 1)
                {
                    // Example: dragging 100 units right with goToMapRate 5 and size 2 moves the
                    // frame 10 units left.
                    Vector3 myMovePosition = new Vector3(-movePosition.x / goToMapRate / size, -movePosition.y / goToMapRate / size, 0);
                    // The clamp works on the offset from the frame's start rather than on an
                    // absolute position, which is why the start position is passed along.
                    Vector3 newMovePosition = PositionLimit(minimap, myMovePosition, blueAreaStartPos);

                    if (blueAreaRect)
                    {
                        blueAreaRect.localPosition = blueAreaStartPos + newMovePosition;
                    }
                }
            }
        }

        // 范围限制
        public Vector3 PositionLimit(RawImage minimap, Vector3 movePosition, Vector3 panelStartPosition)
        {
            if (minimap)
            {
                float x = minimap.rectTransform.rect.width;                 //显示区域宽
                float y = minimap.rectTransform.rect.height;                //显示区域高

                // Each axis is clamped on its own, using the minimap's width for x and its height
                // for y.
                float newMovePositionX = JudgeMovePosition(panelStartPosition.x, movePosition.x, x, initPosition.x);
                float newMovePositionY = JudgeMovePosition(panelStartPosition.y, movePosition.y, y, initPosition.y);

                return new Vector3(newMovePositionX, newMovePositionY, movePosition.z);
            }

            return Vector3.zero;

        }

        private float JudgeMovePosition(float axis, float moveAxis, float length, float initAxis)
        {
            float maxMove;
            // exp is how far the frame already sits from initPosition when the drag starts; the
            // allowed travel on either side of initPosition is length*(1-1/size)/2, half of length
            // minus length/size.
            float exp = axis - initAxis;  //拖动量的修正

            if (size < 1) //禁止拖拽
            {
                return 0;
            }

            if (exp >= 0 && size >= 1) //拖动>=0为正向拖动
            {
                if (moveAxis >= 0)
                {
                    // Example: minimap width 200 and size 2 give a half-travel of 50; with exp 20
                    // a positive move is capped at 30 and a negative one at 70, keeping the frame
                    // between initPosition-50 and initPosition+50.
                    maxMove = length * (1 - 1 / size) / 2 - exp;
                    if (moveAxis > maxMove)
                    {
                        moveAxis = maxMove;
                    }
                }
                else  //反向拖动
                {
                    maxMove = Mathf.Abs(exp) + length * (1 - 1 / size) / 2;
                    if (Mathf.Abs(moveAxis) > maxMove)
                    {
                        moveAxis = -maxMove;
                    }
                }
            }

            if (exp < 0 && size > 1) //拖动<0为负向拖动
            {
                if (moveAxis >= 0)
                {
                    maxMove = Mathf.Abs(exp) + length * (1 - 1 / size) / 2;
                    if (moveAxis > maxMove)
                    {
                        moveAxis = maxMove;
                    }
                }
                else  //反向拖动
                {
                    maxMove = length * (1 - 1 / size) / 2 - Mathf.Abs(exp);
                    if (Mathf.Abs(moveAxis) > maxMove)
                    {
                        moveAxis = -maxMove;
                    }
                }
            }

            return moveAxis;


        }
    }
}
