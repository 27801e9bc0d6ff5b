/*
 * Lets the user drag a UI element with the left mouse button: either this object (isDropSelf) or a
 * copy of uiItem created under the canvas at the first drag start. Awake finds or creates the
 * canvas object named MainCanvas. OnPointerDown records the press point in canvas space, and
 * OnBeginDrag can use it with ResetOffset to place the instance. OnDrag moves the instance by the
 * pointer's delta and pushes it back inside the allowed area, and OnEndDrag clears the drag flag
 * and notifies listeners. The instance is kept in uiInstance and reused by later drags, and
 * disabling the component mid-drag ends the drag with the last stored event.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


//拖动按钮到贴图上
namespace PelmeNo.UI.DragItem
{
    public class VL_DragItem : VL_DragBase, IPointerDownHandler,
        IDragHandler, IBeginDragHandler, IEndDragHandler
    {
        
        /// <summary>
        /// When true, SetUIMoveArea replaces moveAreaRect with the canvas rect on every drag step,
        /// so an assigned moveAreaRect only applies when this is false.
        /// </summary>
        public bool isNeedArea = true;
        /// <summary>
        /// Template for the dragged copy. If it is null at drag start, a prefab is loaded from
        /// Resources and instantiated to serve as the template.
        /// </summary>
        public GameObject uiItem = null;
        public bool isDropSelf = false;

        public Vector2 ResetOffset = Vector2.zero;
        public GameObject canvasNode = null;
        public GameObject uiInstance = null;
        public RectTransform moveAreaRect = null;
        public bool isResetPos = false;
        /// <summary>
        /// Brought to the front of its siblings on pointer down, so it draws above them.
        /// </summary>
        public Transform UISetIndexTransform;

        private RectTransform panelRectTransform;
        Vector2 offset = Vector2.zero;
        //创建ui刚开始拖动时的位置 ，目标位置 = pointDown + resetOffset
        Vector2 pointDownPos;
        PointerEventData data;
        public bool isDrag = false;
        /// <summary>
        /// Reused buffer for the four world corners from GetWorldCorners, so computing bounds
        /// allocates no array.
        /// </summary>
        Vector3[] s_Corners = new Vector3[4];    

        void Awake()
        {
            // Falls back to a scene object named MainCanvas, then to a new bare Canvas object, so
            // canvasNode is set after Awake.
            if (canvasNode == null)
            {
                canvasNode = GameObject.Find("MainCanvas");
            }
            if (canvasNode == null)
            {
                canvasNode = new GameObject("MainCanvas");
                canvasNode.AddComponent<Canvas>();
            }
        }

        /// <summary>
        /// Registered callbacks run last in OnEndDrag, after isDrag is cleared and OnPointUp has
        /// fired.
        /// </summary>
        public delegate void OnItemEndDrag(PointerEventData eventData);
        private event OnItemEndDrag endDrag;
        public void AddOnEndDragCallback(OnItemEndDrag callback)
        {
            endDrag += callback;
        }
        public void RemoveOnEndDragCallback(OnItemEndDrag callback)
        {
            endDrag -= callback;
        }

        /// <summary>
        /// Registered callbacks run last in OnBeginDrag, after the instance exists and OnPointDown
        /// has fired.
        /// </summary>
        public delegate void OnItemBeginDrag(PointerEventData eventData);
        private event OnItemBeginDrag beginDrag;
        public void AddOnBeginDragCallback(OnItemBeginDrag callback)
        {
            beginDrag += callback;
        }
        public void RemoveOnBeginDragCallback(OnItemBeginDrag callback)
        {
            beginDrag -= callback;
        }
        public void OnPointerDown(PointerEventData eventData)
        {
            if (UISetIndexTransform != null)
            {
                UISetIndexTransform.SetAsLastSibling();
            }
            // Stored in canvasNode's local space for OnBeginDrag. With isResetPos, a press at
            // (100, 50) and ResetOffset (0, -20) place the instance at anchoredPosition (100, 30).
            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasNode.transform as RectTransform,
            eventData.position, eventData.pressEventCamera, out pointDownPos);
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            // Only the left button starts a drag. Other buttons leave isDrag false and create
            // nothing.
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            isDrag = true;
            Vector2 localPositon;
            // The instance is built only once. Later drags reuse it, so its position carries over
            // unless isResetPos moves it.
            if (uiInstance == null)
            {
                if (isDropSelf == true)
                {
                    uiInstance = this.gameObject;
                }
                else
                {
                    if (uiItem == null)
                    {
                        var uiRes = Resources.Load<GameObject>("Prefabs/EditorUI/TimeLine/Empty");
                        // The loaded prefab is instantiated and kept as uiItem, so that scene
                        // object becomes the template cloned just below.
                        uiItem = GameObject.Instantiate(uiRes);
                    }
                    uiInstance = GameObject.Instantiate(uiItem);                 
                    uiInstance.SetActive(true);
                    uiInstance.transform.SetParent(canvasNode.transform);
                    // The copy takes the template's world position, its local scale and rotation,
                    // and its rendered rect size, so it starts over the original.
                    uiInstance.transform.position = uiItem.transform.position;
                    uiInstance.transform.localScale = uiItem.transform.localScale;
                    uiInstance.transform.localRotation = uiItem.transform.localRotation;
                    uiInstance.GetComponent<RectTransform>().sizeDelta = uiItem.GetComponent<RectTransform>().rect.size;
                    // Every child Image stops catching raycasts, so pointer events pass through
                    // the dragged copy to objects beneath it.
                    var imgs = uiInstance.GetComponentsInChildren<Image>();
                    foreach (var p in imgs)
                    {
                        p.raycastTarget = false;
                    }                   
                }
            }
            // Fires after uiInstance exists, so listeners can reach it through GetUIInstance.
            if (OnPointDown != null)
            {
                OnPointDown(new DragItemData(this, eventData));
            }
            
            //如果已经创建了uiInstance 则不需要创建了
            panelRectTransform = uiInstance.GetComponent<RectTransform>();
            bool isSuccess = RectTransformUtility.ScreenPointToLocalPointInRectangle(
                    panelRectTransform, Input.mousePosition, eventData.pressEventCamera, out localPositon);

            if (isResetPos == true)
            {
                panelRectTransform.anchoredPosition = pointDownPos + ResetOffset;
            }

            if (isSuccess == true)
            {
                offset = panelRectTransform.anchoredPosition - localPositon;
            }

            // Kept so OnDisable can end an interrupted drag with the last event.
            data = eventData;
            if (beginDrag != null)
            {
                beginDrag(eventData);
            }
        }

        public override void OnDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            // If the left mouse button is already up, the drag is ended here. When an instance
            // exists, the move below still runs for this event.
            if (!Input.GetMouseButton(0))
            {
                if (uiInstance != null)
                {
                    this.OnEndDrag(eventData);
                }
                else
                {
                    return;
                }
            }

            // If OnBeginDrag has not run on this object yet, it runs now so an instance exists to
            // move.
            if (panelRectTransform == null)
            {
                OnBeginDrag(eventData);
            }

            // The current and previous pointer positions are both mapped into the instance's local
            // space, and their difference moves it. For example, local x of 40 now and 25 one
            // event earlier shifts localPosition.x by 15, while z is kept.
            Vector2 selfLocalPosition;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(
                    panelRectTransform, eventData.position, eventData.pressEventCamera, out selfLocalPosition);

            Vector2 preLocalPosition;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(
                    panelRectTransform, eventData.position - eventData.delta, eventData.pressEventCamera, out preLocalPosition);

            if (panelRectTransform != null)
            {
                var dx = panelRectTransform.localPosition.x + (selfLocalPosition.x - preLocalPosition.x);
                var dy = panelRectTransform.localPosition.y + (selfLocalPosition.y - preLocalPosition.y);
                var dz = panelRectTransform.localPosition.z;

                panelRectTransform.localPosition = new Vector3(dx, dy, dz);
            }

            // After every move the instance is pushed back toward the area rect.
            SetUIMoveArea();

            if (OnDragItem != null)
            {
                OnDragItem(new DragItemData(this, eventData));
            }
            data = eventData;
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            // Only the flag and the notifications change. uiInstance stays where it was dropped
            // and is not destroyed.
            isDrag = false;
            if (OnPointUp != null)
            {
                OnPointUp(new DragItemData(this, eventData));
            } 
            data = eventData;
            if (endDrag != null)
            {
                endDrag(eventData);
            }
        }

        private void SetUIMoveArea()
        {
            if( isNeedArea == true )
            {
                moveAreaRect = canvasNode.GetComponent<RectTransform>();
            }
            

            if (moveAreaRect != null)
            {
                // The bounds are the instance's corners expressed in the area's local space.
                Bounds relativeWorldBounds = CalculateRelativeRectTransformBounds(moveAreaRect, panelRectTransform);
                Rect areaRecForApply = moveAreaRect.rect;

                Vector2 pivotCorrection;
                pivotCorrection = new Vector2();
                // Left and bottom edges are compared with rect.x and rect.y (the rect's minimum),
                // right and top with half the width and height, and only one side per axis is
                // corrected. For example, an area 800 wide with a centred pivot has x from -400 to
                // 400, so an item spanning 350 to 450 gets -50 on x.
                if (relativeWorldBounds.center.x - relativeWorldBounds.extents.x < areaRecForApply.x)
                {
                    pivotCorrection.x += Mathf.Abs(relativeWorldBounds.center.x - relativeWorldBounds.extents.x - areaRecForApply.x);
                }
                else if (relativeWorldBounds.center.x + relativeWorldBounds.extents.x > areaRecForApply.width / 2)
                {
                    pivotCorrection.x -= (relativeWorldBounds.center.x + relativeWorldBounds.extents.x - areaRecForApply.width / 2);
                }

                if (relativeWorldBounds.center.y - relativeWorldBounds.extents.y < areaRecForApply.y)
                {
                    pivotCorrection.y += Mathf.Abs(relativeWorldBounds.center.y - relativeWorldBounds.extents.y - areaRecForApply.y);
                }
                else if (relativeWorldBounds.center.y + relativeWorldBounds.extents.y > areaRecForApply.height / 2)
                {
                    pivotCorrection.y -= Mathf.Abs(relativeWorldBounds.center.y + relativeWorldBounds.extents.y - areaRecForApply.height / 2);
                }

                // The correction, in the area's local units, is added to anchoredPosition
                // unchanged.
                panelRectTransform.anchoredPosition = panelRectTransform.anchoredPosition + pivotCorrection;

            }
        }

        private Bounds CalculateRelativeRectTransformBounds(Transform root, Transform child)
        {
            // GetComponentsInChildren lists the child itself first when it has a RectTransform.
            // Only components[0]'s corners are used, not its descendants'.
            RectTransform[] components = child.GetComponentsInChildren<RectTransform>(false);
            // With no active RectTransform found, zero-size bounds at the origin are returned.
            if (components.Length == 0)
                return new Bounds(Vector3.zero, Vector3.zero);

            // Starts from float max and min so the first corner replaces both.
            Vector3 vector = new Vector3(3.40282347E+38f, 3.40282347E+38f, 3.40282347E+38f);
            Vector3 vector2 = new Vector3(-3.40282347E+38f, -3.40282347E+38f, -3.40282347E+38f);
            Matrix4x4 worldToLocalMatrix = root.worldToLocalMatrix;
            components[0].GetWorldCorners(s_Corners);
            for (int j = 0; j < 4; ++j)
            {
                Vector3 lhs = worldToLocalMatrix.MultiplyPoint3x4(s_Corners[j]);
                vector = Vector3.Min(lhs, vector);
                vector2 = Vector3.Max(lhs, vector2);
            }
            // Built from the min corner and grown to the max corner, giving the axis-aligned box
            // around the four transformed corners.
            Bounds result = new Bounds(vector, Vector3.zero);
            result.Encapsulate(vector2);
            return result;
        }

        /// <summary>
        /// Null before the first drag unless uiInstance was assigned, or isDropSelf set it to this
        /// object.
        /// </summary>
        public GameObject GetUIInstance()
        {
            return uiInstance;
        }

        /// <summary>
        /// A drag cut short by deactivation is still ended with the last stored event, so listeners
        /// get OnPointUp and the end callbacks.
        /// </summary>
        public void OnDisable()
        {
            if (isDrag)
            {
                this.OnEndDrag(data);
            }
        }
    }
}
