/*
 * Drag handler for a selection rectangle on a minimap that pans a larger image the opposite way.
 * OnPointerDown records where the rectangle, the image and the pointer start, the pointer in the
 * grandparent's local space. OnDrag turns the pointer delta into a rectangle move, clamps it with
 * PositionLimit so the rectangle stays inside the minimap at the current zoom size, and moves
 * goRectTransform by the negated delta scaled by goToMapRate and size. LimitArea and
 * CenterControll take a new zoom value, pull the rectangle back inside the map and shift the
 * image.
 */
using System;
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;

namespace EBookWindow {
    class GlassAreaSelector : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler {
        public RectTransform goRectTransform;//素材的rectTransform
        private Vector3 goStartPosition;//素材起始位置
        private Vector2 mouseStartPosition;//鼠标起始位置是
        private Vector3 blueStartlPosition;//选框起始位置
        /// <summary>
        /// The selector's own RectTransform; Awake requires this component to sit on the rectangle
        /// itself.
        /// </summary>
        private RectTransform blueRectTransform;
        /// <summary>
        /// Rectangle position at Awake, treated as the minimap centre from which all clamping
        /// distances are measured.
        /// </summary>
        private Vector3 initPosition;
        public float goToMapRate = 5f;//本应该是材质挂载的widht/地图的width,但是因为美术画图的问题，无法进行画图
        /// <summary>
        /// Current zoom factor: below 1 dragging is frozen, at 1 the rectangle cannot move, and
        /// above 1 it may move up to length·(1-1/size)/2 from the centre.
        /// </summary>
        public float size;
        public RawImage minimap;
        private RectTransform parentRectTransform;
        public bool isOnDrag;
        /// <summary>
        /// Static, so one counter is shared by every selector instance.
        /// </summary>
        private static int siblingIndex = 0;
        void Awake() {
            blueRectTransform = transform as RectTransform;//描点物体需要挂载在自身上
            // Pointer positions are measured in the grandparent's space; with no grandparent
            // RectTransform this is null and OnDrag does nothing.
            parentRectTransform = transform.parent.parent as RectTransform;
            initPosition = blueRectTransform.localPosition;
        }
        //鼠标按下时执行
        public void OnPointerDown(PointerEventData data) {
            isOnDrag = true;
            siblingIndex++;
            // Raising the index on each press, and lowering the counter on release, brings the
            // pressed rectangle in front of its siblings.
            blueRectTransform.transform.SetSiblingIndex(siblingIndex);
            blueStartlPosition = blueRectTransform.localPosition;
            if (goRectTransform) {
                goStartPosition = goRectTransform.localPosition;
            }
            RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRectTransform, data.position, data.pressEventCamera, out mouseStartPosition);
        }
        public void OnPointerUp(PointerEventData data) {
            isOnDrag = false;
            siblingIndex--;
        }
        public void OnDrag(PointerEventData data) {
            if (blueRectTransform == null || parentRectTransform == null) {
                return;
            }
            //地图上矩形已更新
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRectTransform, data.position, data.pressEventCamera, out Vector2 localPos)) {
                //判断是否超出概述界限
                Vector3 movePosition = localPos - mouseStartPosition;
                // The clamp applies to the whole delta since the press, measured from the start
                // position, not to the step since the last frame.
                movePosition = PositionLimit(movePosition, blueStartlPosition);
                blueRectTransform.localPosition = blueStartlPosition + movePosition;
                //更新原图位置
                Vector3 goMovePosition = new Vector3(-movePosition.x * goToMapRate * size, -movePosition.y * goToMapRate * size, 0);
                // The image moves opposite to the rectangle: moving the rectangle 10 right with
                // rate 5 and size 2 moves the image 100 left.
                goRectTransform.localPosition = goMovePosition + goStartPosition;
            }
        }
        public Vector3 PositionLimit(Vector3 movePosition, Vector3 panelStartPosition) {
            float width = minimap.rectTransform.rect.width;
            float heigth = minimap.rectTransform.rect.height;
            float moveX = JudgeMovePosition(panelStartPosition.x, movePosition.x, width, initPosition.x);
            float moveY = JudgeMovePosition(panelStartPosition.y, movePosition.y, heigth, initPosition.y);
            return new Vector3(moveX, moveY, movePosition.z);
        }
        /// <summary>
        /// distance is the rectangle's offset from the centre at drag start, and
        /// length·(1-1/size)/2 is the furthest it may sit from the centre. Example: length 200 and
        /// size 2 give a 50-unit limit; starting at +20, an upward move is capped at 30 and a
        /// downward one at 70.
        /// </summary>
        private float JudgeMovePosition(float axis, float moveAxis, float length, float initAxis) {
            float distance = axis - initAxis;
            if (size < 1) {
                return 0;
            }
            //起始位置在坐标系上方
            if (distance >= 0 && size >= 1) {
                //移动方向为上
                if (moveAxis >= 0) {
                    float distanceMoveToEdge = length * (1 - (1 / size)) / 2 - distance;
                    if (moveAxis > distanceMoveToEdge) {
                        moveAxis = distanceMoveToEdge;
                    }
                }
                //移动方向为下移动
                else {
                    float distanceMoveToEdge = System.Math.Abs(distance) + length * (1 - (1 / size)) / 2;
                    if (System.Math.Abs(moveAxis) > distanceMoveToEdge) {
                        moveAxis = -distanceMoveToEdge;
                    }
                }
            }
            //起始位置在坐标系下方
            if (distance < 0 && size >= 1) {
                //移动方向为上
                if (moveAxis >= 0) {
                    float distanceMoveToEdge = (System.Math.Abs(distance)) + length * (1 - (1 / size)) / 2;
                    if (moveAxis > distanceMoveToEdge) {
                        moveAxis = distanceMoveToEdge;
                    }
                }
                //移动方向为下
                else {
                    float distanceMoveToEdge = length * (1 - (1 / size)) / 2 - (System.Math.Abs(distance));
                    if (System.Math.Abs(moveAxis) > distanceMoveToEdge) {
                        moveAxis = -distanceMoveToEdge;
                    }
                }
            }
            return moveAxis;
        }
        /// <summary>
        /// Pushes the rectangle back inside the map on each axis by the shift JudgeAreaSize reports
        /// for the new zoom, and returns the opposite shift for the caller to apply elsewhere.
        /// </summary>
        public Vector3 LimitArea(float value)
        {
            float MapWidth = minimap.rectTransform.rect.width;
            float MapHeigth = minimap.rectTransform.rect.height;
            float width = blueRectTransform.rect.width * blueRectTransform.localScale.x;
            float heigth = blueRectTransform.rect.height * blueRectTransform.localScale.y;
            Vector3 distance = blueRectTransform.localPosition - initPosition;
            float limitX = JudgeAreaSize(distance.x, width, MapWidth, value, size);
            float limitY = JudgeAreaSize(distance.y, heigth, MapHeigth, value, size);
            blueRectTransform.localPosition += new Vector3(limitX, limitY, 0);
            return new Vector3(-limitX, -limitY, 0);
        }

        /// <summary>
        /// distanceUp is the gap between the rectangle's outer edge and the map edge on its side of
        /// the centre; distance is how large that gap must be after zooming from starSize to value.
        /// Example: map 200, area 100 at +30, zoom 2 to 1: distanceUp = 100-30-50 = 20, distance =
        /// (1-0.5)·100 = 50, so the rectangle moves 30 toward the centre (-30).
        /// </summary>
        private float JudgeAreaSize(float distanceAxis, float areaSize, float mapAxis, float value, float starSize)
        {
            //目前描点的长度应该能反映当前比例
            float distanceUp;
            if (distanceAxis >= 0)
            {
                distanceUp = mapAxis / 2 - distanceAxis - areaSize / 2;
            }
            else
            {
                distanceUp = mapAxis / 2 - System.Math.Abs(distanceAxis) - areaSize / 2;
            }
            float size = value;
            // A zero zoom on either side returns no shift before 1/size is taken.
            if (starSize == 0 || size == 0)
            {
                return 0;
            }
            float distance = (1 / size - 1 / starSize) * mapAxis / 2;
            if (distanceUp >= distance)
            {
                return 0;
            }
            else
            {
                float ret = distance - distanceUp;
                if (distanceAxis >= 0)
                {
                    return -ret;
                }
                else
                {
                    return ret;
                }
            }
        }
        /// <summary>
        /// Moves the image by centerChange scaled by the current size and goToMapRate, plus a
        /// per-axis correction from JudgeOffset for the rectangle's offset from the centre.
        /// Example: offset 10, zoom 1 to 2, rate 5 gives a correction of -(1·10·5) = -50. size is
        /// read as the old zoom and is not updated here.
        /// </summary>
        public void CenterControll(float value, Vector3 centerChange)
        {
            float endsize = value;
            float initaxisX = initPosition.x;
            float initaxisY = initPosition.y;
            float Localaxisx = blueRectTransform.localPosition.x;
            float Localaxisy = blueRectTransform.localPosition.y;
            float lengthX = minimap.rectTransform.rect.width / 2;
            float lengthY = minimap.rectTransform.rect.height / 2;
            float x = JudgeOffset(endsize, size, lengthX, Localaxisx, initaxisX);
            float y = JudgeOffset(endsize, size, lengthY, Localaxisy, initaxisY);
            Vector3 ret = centerChange * size * goToMapRate + new Vector3(x, y, 0);
            goRectTransform.localPosition += ret;
        }

        private float JudgeOffset(float endsize, float startsize, float length, float startaixs, float iniaixs)
        {
            float dist = startaixs - iniaixs;
            return -((endsize - startsize) * dist * goToMapRate);
        }
    }
}
