/*
 * Moves a scene object by pointer or touch drag, or lets it follow the pointer after a click,
 * across a bounded rectangle in the XZ plane, optionally snapping to grid cells and resting on
 * terrain. SetDragInfo fixes the bounds, the object footprint and the cell size. Pointer-down
 * handlers record the camera, terrain contact and grab offsets; begin-drag handlers set
 * m_BeginDrag and raise DragStart; and each drag or follow update goes through Move. Move turns a
 * screen point into a plane point, replaces it with a terrain hit when sticking applies, then
 * clamps or snaps it, assigns the transform and raises DragMove. A separate combined-touch path
 * moves the object along world y by swipe delta and keeps it above the terrain. The raycast hit,
 * the plane point and m_BeginDrag are shared across these calls, so the down handler is expected
 * to run before the drag ones.
 */
using Autofac;
using UnityEngine;
using SRInputDeviceLib;
using SRInputDeviceLib.SRVLInputEventData;
using SRInputEventSystemLib;
using UnityEngine.EventSystems;
using MinoLix.VLEventSystems;

namespace SRInputInteractiveLib
{
    /// <summary>
    /// 拖拽移动交互组件
    /// </summary>
    [RegisterAttribute(typeof(ISRDragGridMoveComponent), "Mouse")]
    class SRDragGridMoveComponent : SRInteractiveComponent, ISRDragGridMoveComponent
    {        
        #region DragRegion    
        /// <summary>
        /// Lower and upper corners of the allowed area in plane coordinates (x and z for XZ); Move
        /// keeps the object's footprint between them.
        /// </summary>
        Vector2 m_v2MinPoint;
        Vector2 m_v2MaxPoint;
        /// <summary>
        /// Object footprint in plane coordinates; in grid mode SetDragInfo rounds it up to whole
        /// cells.
        /// </summary>
        Vector2 m_v2OjbSize;
        //网格移动属性
        Vector2 m_GridSize;
        /// <summary>
        /// Number of whole cells that fit across the area on each axis, set only in grid mode.
        /// </summary>
        int GridNumX;
        int GridNumY;
        /// <summary>
        /// DragMove lets the drag handlers move the object; any other type routes movement through
        /// click-toggled following instead.
        /// </summary>
        DragMoveType m_nMoveType =  DragMoveType.DragMove;
        bool m_bGridDrag =false;
        public bool BeginDrag
        {
            get
            {
                return m_BeginDrag;
            }
            set
            {
                m_BeginDrag = value;
            }
        }
        bool m_BeginDrag = false;
        /// <summary>
        /// True while the object follows the pointer on every update instead of being dragged; it
        /// also makes Move ignore the grab offset.
        /// </summary>
        bool m_bSelectMove = false;
        public event OnStateChanged StateChanged;
        /// <summary>
        /// Fixed to XZ; every branch on plane type in this class compares against this field.
        /// </summary>
        private readonly PlaneType planeType = PlaneType.PLANEXZ;
        /// <summary>
        /// Whether a terrain hit may decide the object's position; DetectStickOfHeight refreshes it
        /// before each move.
        /// </summary>
        bool m_bStickPlane = true;
        /// <summary>
        /// xz平面 设置中心点 和包围盒大小
        /// </summary>
        /// <param name="center"></param>
        /// <param name="size"></param>
        /// <param name="GridDrag"></param>
        public void SetDragInfo(Vector2 center,Vector2 size,Vector2 objectsize,bool GridDrag=false,Vector2 PlaneGridSize = new Vector2())
        {
            // In free mode the bounds come straight from center and size, e.g. center (0,0) and
            // size (10,7) give min (-5,-3.5) and max (5,3.5).
            m_v2MinPoint = center - size / 2;
            m_v2MaxPoint = center + size / 2;
            m_v2OjbSize = objectsize;
            m_bGridDrag = GridDrag;
            if (GridDrag) {
                m_bGridDrag = GridDrag;
                if (PlaneGridSize.x >= 0) {
                    // Truncates to whole cells: size 10 by 7 with cell (2,2) gives 5 and 3 cells.
                    GridNumX = (int)(size.x / PlaneGridSize.x);
                }
                if(PlaneGridSize.y >= 0) {
                    GridNumY = (int)(size.y / PlaneGridSize.y);
                }

                // The bounds shrink to the whole cells around the same center; with the numbers
                // above, offsize is (10,6), min is (-5,-3) and max is (5,3).
                Vector2 offsize = new Vector2(GridNumX * PlaneGridSize.x, GridNumY * PlaneGridSize.y);
                m_v2MinPoint = center - offsize / 2;
                m_v2MaxPoint = center + offsize / 2;
                m_GridSize = PlaneGridSize;
                // An object smaller than a cell still occupies one cell.
                if (m_v2OjbSize.x < PlaneGridSize.x) {
                    m_v2OjbSize.x = PlaneGridSize.x;
                }
                if (m_v2OjbSize.y < PlaneGridSize.y) {
                    m_v2OjbSize.y = PlaneGridSize.y;
                }

                // Rounds a partial cell up: width 3 with cell 2 leaves remainder 1, so tx =
                // (int)(1.5 + 1) = 2 and the width becomes 4; a width already equal to whole cells
                // is left as is.
                if( m_v2OjbSize.x % PlaneGridSize.x >0) {
                    int tx = (int)(m_v2OjbSize.x / PlaneGridSize.x + 1);
                    m_v2OjbSize.x = tx * PlaneGridSize.x;
                }
                if (m_v2OjbSize.y % PlaneGridSize.y > 0) {
                    int ty = (int)(m_v2OjbSize.y / PlaneGridSize.y + 1);
                    m_v2OjbSize.y = ty * PlaneGridSize.y;
                }
            }
        }

        /// <summary>
        /// 设置触屏上下滑动 物体 开关。默认开启触屏上下滑动移动物体的方式。
        /// </summary>
        /// <param name="enabled"></param>
        public void SetTouchCombineMoveEnabled(bool enabled) {
            m_combineMoveEnabled = enabled;
        }

        /// <summary>
        /// 设置拖动类型 如果是点击物体跟随鼠标移动 那么调用设置方法之后鼠标摄像机跟随一定要关闭，不然会同时控制相机和物体
        /// </summary>
        /// <param name="type"></param>
        public void SetDragMoveType(DragMoveType type)
        {
            m_nMoveType = type;
        }

        /// <summary>
        /// 开始物体跟随移动
        /// </summary>
        public void BeginFollowMove()
        {
            m_bSelectMove = true;
            StartUpdate(-1);
            // The projection plane passes through the object's current position, so the first
            // follow step keeps its height.
            _SelfPlanePoint = gameobject.transform.position;
            // Switching to ClickMove stops the drag handlers from acting while following runs.
            m_nMoveType = DragMoveType.ClickMove;
        }
        public void OnUpdate()
        {
            if (m_bSelectMove)
            {
                // While following, this reads the pointer position from the input manager rather
                // than from an event.
                Move(SRVLInputManager.ScreenPointPosition.Value);
            }
        }
        /// <summary>
        /// 结束物体跟随移动
        /// </summary>
        public void EndFollowMove()
        {
            m_bSelectMove = false;
            StopUpdate();
        }

        public SRDragGridMoveComponent()
        {
            IgnoreGlobalEvent = true;
        }

        /// <summary>
        /// Second switch alongside the base EnableCtrl; when false, the pointer, touch and click
        /// handlers return early, while the combined-swipe handlers do not check it.
        /// </summary>
        public bool EnableEventCtrl { get; set; } = true;

        public void OnBeginDrag(SRVLCustomEventData eventData)
        {
            // Only the button named mastercontrol0 starts a drag, and only in DragMove mode; any
            // other case clears m_BeginDrag so that later drag events are ignored.
            if (eventData == null || eventData.customButton != "mastercontrol0" || m_nMoveType != DragMoveType.DragMove)
            {
                m_BeginDrag = false;
                return;
            }
            if (!EnableCtrl || !EnableEventCtrl || IObject == null || _dicInteractiveInfo.Count <= 0)
            {
                m_BeginDrag = false;
                return;
            }
            // A press on an ignored object returns without starting the drag or raising DragStart.
            if (GetIgnoreObjectCount() != 0)
            {
                if (GetIgnoreObject(eventData.pointerCurrentRaycast.gameObject))
                {
                    return;
                }
            }
            // OnDragMoveHandler and OnDragEndHandler act only after this flag is set.
            m_BeginDrag = true;
            OnDragBeginRaise(eventData);
        }

        /// <summary>
        /// The press does the setup Move needs (camera, terrain contact, grab offsets); the
        /// begin-drag call then arms the drag.
        /// </summary>
        public void OnPointerDown(SRVLCustomEventData eventData)
        {
            OnDragBeginHandler(eventData);
        }

        public void OnDrag(SRVLCustomEventData eventData)
        {
            OnDragMoveHandler(eventData);
        }

        public void OnEndDrag(SRVLCustomEventData eventData)
        {
            OnDragEndHandler(eventData);
        }

        public void OnPointerClick(SRVLCustomEventData eventData)
        {
            // Clicks toggle following only outside DragMove mode, so in DragMove mode a click
            // never starts following.
            if (!EnableEventCtrl || eventData.customButton != "mastercontrol0" || m_nMoveType == DragMoveType.DragMove)
            {
                return;
            }
            if (m_bSelectMove)
            {
                m_bSelectMove = false;
                StopUpdate();
            }
            else
            {
                m_bSelectMove = true;
                StartUpdate(-1);
            }
        }

        public void OnTouchDown(SRVLCustomEventData eventData)
        {
            OnDragBeginHandler(eventData);
        }

        /// <summary>
        /// Touch counterpart of OnBeginDrag, with the same checks and the same effect on
        /// m_BeginDrag.
        /// </summary>
        public void OnTouchBeginDrag(SRVLCustomEventData eventData)
        {
            if (eventData == null || eventData.customButton != "mastercontrol0" || m_nMoveType != DragMoveType.DragMove)
            {
                m_BeginDrag = false;
                return;
            }
            if (!EnableCtrl || !EnableEventCtrl || IObject == null || _dicInteractiveInfo.Count <= 0)
            {
                m_BeginDrag = false;
                return;
            }
            if (GetIgnoreObjectCount() != 0)
            {
                if (GetIgnoreObject(eventData.pointerCurrentRaycast.gameObject))
                {
                    return;
                }
            }
            m_BeginDrag = true;
            OnDragBeginRaise(eventData);
        }

        public void OnTouchDrag(SRVLCustomEventData pointerEventData)
        {
            OnDragMoveHandler(pointerEventData);
        }

        public void OnTouchEndDrag(SRVLCustomEventData pointerEventData)
        {
            OnDragEndHandler(pointerEventData);
        }

        /// <summary>
        /// The combined handlers run only while SetTouchCombineMoveEnabled has left them on, which
        /// is the default.
        /// </summary>
        public void OnCombineDragBegin(SRVLCustomEventData pointerEventData)
        {
            if (m_combineMoveEnabled)
            {
                OnVerticalBeginHandler(pointerEventData);
            }
        }

        public void OnCombineDragMove(SRVLCustomEventData pointerEventData)
        {
            if (m_combineMoveEnabled)
            {
                OnVerticalMoveHandler(pointerEventData);
            }
        }

        public void OnCombineDragEnd(SRVLCustomEventData pointerEventData)
        {
            if (m_combineMoveEnabled)
            {
                OnVerticalEndHandler(pointerEventData);
            }
        }

        private void OnDragBeginHandler(SRVLCustomEventData eventData)
        {
            if (eventData == null || eventData.customButton != "mastercontrol0" || m_nMoveType != DragMoveType.DragMove)
            {
                m_BeginDrag = false;
                return;
            }
            if (!EnableCtrl || !EnableEventCtrl || IObject == null || _dicInteractiveInfo.Count <= 0)
            {
                m_BeginDrag = false;
                return;
            }
            if (GetIgnoreObjectCount() != 0)
            {
                if (GetIgnoreObject(eventData.pointerCurrentRaycast.gameObject))
                {
                    return;
                }
            }
            // The camera is fetched lazily from the input manager and reused afterwards.
            if (m_mainCamera == null)
            {
                m_mainCamera = SRVLInputManager.deviceMainInput.CameraComponent;
            }
            // Decides m_bStickPlane from the object's current distance to terrain before any move.
            DetectStickOfHeight();
            if (IsKeepOriginalOffset)
            {
                // With the offset kept, the drag plane passes through the grabbed surface point
                // rather than the pivot. For example, grabbing 0.5 above the pivot gives a plane
                // offset of (0,0.5,0), which Move subtracts so the pivot does not jump to the
                // cursor.
                _SelfPlanePoint = eventData.pointerCurrentRaycast.worldPosition;
                _SelfPlaneOffset = eventData.pointerCurrentRaycast.worldPosition - gameobject.transform.position;
                // Screen-space distance between the press and the object's pivot on screen; Move
                // subtracts it before casting the terrain ray.
                OriginalScreenOffset = eventData.position - (Vector2)m_mainCamera.WorldToScreenPoint(gameobject.transform.position);
            }
        }

        /// <summary>
        /// 拖拽移动处理
        /// </summary>
        /// <param name="eventData"></param>
        private void OnDragMoveHandler(SRVLCustomEventData eventData)
        {
            // Move runs only between a successful begin-drag and its end, and only in DragMove
            // mode.
            if (!EnableEventCtrl || m_nMoveType != DragMoveType.DragMove || !m_BeginDrag)
            {
                return;
            }

            Move(eventData.position, eventData.customButton);
        }

        /// <summary>
        /// 拖拽结束处理
        /// </summary>
        /// <param name="eventData"></param>
        private void OnDragEndHandler(SRVLCustomEventData eventData)
        {
            if (!EnableEventCtrl || m_nMoveType != DragMoveType.DragMove || !m_BeginDrag)
            {
                return;
            }
            // Clearing the flag before raising DragEnd means a second end event returns early and
            // raises nothing.
            m_BeginDrag = false;
            OnDragEndRaise(eventData);
        }



        /// <summary>
        /// 拖拽距离 
        /// </summary>
        public float KeeyDistance { get; set; }

        /// <summary>
        /// Range of every terrain raycast in this class.
        /// </summary>
        private readonly int _RaycastDistance = 1000;

        /// <summary>
        /// Clears bit 2 of an all-layers mask, so layer 2 is left out.
        /// </summary>
        private int rayLayerMask = ~0x4;
        public int RayLayerMask
        {
            get { return rayLayerMask; }
            set { rayLayerMask = value; }
        }

        /// <summary>
        /// Used as 1 &lt;&lt; TerrainLayer in raycasts; C# masks the shift count to five bits, so
        /// the default -1 selects bit 31.
        /// </summary>
        private int terrainLayer = -1;
        public int TerrainLayer
        {
            get { return terrainLayer; }
            set
            {
                // A negative value is logged but still stored.
                if (value < 0)
                {
                    Debug.LogError("TerrainLayer Set Error!");
                }
                terrainLayer = value;
            }
        }
        /// <summary>
        /// When above zero, Move and GetWorldPointInPlane pull a point farther than this back along
        /// the camera ray to this distance; zero turns that limit off.
        /// </summary>
        private int rayMaxDistance = 0;
        public int RayMaxDistance
        {
            get { return rayMaxDistance; }
            set { rayMaxDistance = value; }
        }
        /// <summary>
        /// When true, the press records grab offsets and Move keeps the object at that offset from
        /// the pointer; follow mode ignores it.
        /// </summary>
        private bool isKeepOriginalOffset = false;
        public bool IsKeepOriginalOffset
        {
            get { return isKeepOriginalOffset; }
            set { isKeepOriginalOffset = value; }
        }

        /// <summary>
        /// Any value not above zero, including 0, makes DetectStickOfHeight stick whenever terrain
        /// is found.
        /// </summary>
        private float triggerDistance = -1;
        /// <summary>
        /// 射线触发检测距离  小于0时不检测
        /// </summary>
        public float TriggerDistance
        {
            get { return triggerDistance; }
            set { triggerDistance = value; }
        }
        /// <summary>
        /// 调用 拖拽移动
        /// </summary>
        /// <param name="screenPosition"></param>
        /// <param name="cusButton"></param>
        void Move(Vector3 screenPosition, string cusButton = "")
        {
            // The camera is resolved here too because follow mode reaches Move without a
            // pointer-down.
            if (m_mainCamera == null)
            {
                m_mainCamera = SRVLInputManager.deviceMainInput.CameraComponent;
            }
            DetectStickOfHeight();
            Vector3 pos = Vector3.zero;

            // Drag with a kept offset: intersect the pointer ray with the plane through the grab
            // point, then remove the grab offset to get the pivot position.
            if (!m_bSelectMove && isKeepOriginalOffset)
            {
                pos = GetWorldPointInPlane(planeType, _SelfPlanePoint, screenPosition, _SelfPlanePoint);
                pos -= _SelfPlaneOffset;
            }
            else
            {
                // Follow mode, or no offset: the pivot goes straight to the plane point under the
                // pointer.
                pos = GetWorldPointInPlane(planeType, _SelfPlanePoint, screenPosition, _SelfPlanePoint);
            }

            if (!m_bSelectMove && isKeepOriginalOffset)
            {
                // Shifting the screen point by the press offset aims the terrain ray at where the
                // pivot should land, not at the cursor.
                screenPosition -= (Vector3)OriginalScreenOffset;
                ray = m_mainCamera.ScreenPointToRay(screenPosition);
            }
            else
            {
                ray = m_mainCamera.ScreenPointToRay(screenPosition);
            }

            // When sticking applies, a terrain hit overrides the plane point and lifts the object
            // KeeyDistance above the surface.
            bool rayResult = Physics.Raycast(ray, out hit, _RaycastDistance, 1 << TerrainLayer);
            if (rayResult && m_bStickPlane)
            {
                pos = hit.point + Vector3.up * KeeyDistance;
                // The plane for the next move is moved to the object's position, so later plane
                // points start from its current height.
                _SelfPlanePoint = gameobject.transform.position;
            }
            _CurrentRayLength = Vector3.Distance(m_mainCamera.transform.position, pos);
            // Limits the target's distance from the camera when RayMaxDistance is set.
            if (rayMaxDistance > 0 && _CurrentRayLength > rayMaxDistance)
            {
                pos = m_mainCamera.transform.position + ray.direction.normalized * rayMaxDistance;
            }
            _CurrentRayLength = Vector3.Distance(m_mainCamera.transform.position, gameobject.transform.position);
            // An angle of 85 degrees or more between camera forward and the hit point replaces the
            // target with the point along the ray at RayMaxDistance from the camera.
            _IsRayInsertPlane = Vector3.Angle(m_mainCamera.transform.forward, hit.point - m_mainCamera.transform.position) >= 85;
            if (_IsRayInsertPlane)
            {
                pos = m_mainCamera.transform.position + ray.direction.normalized * rayMaxDistance;
            }
            // HalfObjSize holds the target position's in-plane coordinates (x and z for XZ), which
            // the bounds checks below compare against.
            Vector2 HalfObjSize = new Vector2(0, 0);
            if (planeType == PlaneType.PLANEXZ)
            {
                HalfObjSize = new Vector2(pos.x, pos.z);
            }
            else if (PlaneType.PLANEXY == planeType)
            {
                HalfObjSize = new Vector2(pos.x, pos.y);
            }
            else
            {
                HalfObjSize = new Vector2(pos.y, pos.z);
            }

            // Footprint corners around the target, compared against the allowed area.
            Vector2 minPoint = HalfObjSize - m_v2OjbSize / 2;
            Vector2 MaxPoint = HalfObjSize + m_v2OjbSize / 2;

            Vector3 pos2 = pos;
            Vector3 v2 = HalfObjSize;
            if (!m_bGridDrag)
            {
                // Clamps each axis so the footprint touches the bound it crossed; e.g. with bounds
                // -5..5, width 4 and target x 4, the max corner is 6, so x becomes 5 - 2 = 3.
                if (minPoint.x < m_v2MinPoint.x || minPoint.y < m_v2MinPoint.y || MaxPoint.x > m_v2MaxPoint.x || MaxPoint.y > m_v2MaxPoint.y)
                {
                    if (minPoint.x < m_v2MinPoint.x)
                        v2.x = m_v2MinPoint.x + m_v2OjbSize.x / 2;

                    if (minPoint.y < m_v2MinPoint.y)
                        v2.y = m_v2MinPoint.y + m_v2OjbSize.y / 2;

                    if (MaxPoint.x > m_v2MaxPoint.x)
                        v2.x = m_v2MaxPoint.x - m_v2OjbSize.x / 2;

                    if (MaxPoint.y > m_v2MaxPoint.y)
                        v2.y = m_v2MaxPoint.y - m_v2OjbSize.y / 2;
                    if (planeType == PlaneType.PLANEXZ)
                    {
                        pos2.x = v2.x;
                        pos2.z = v2.y;
                    }
                    else if (PlaneType.PLANEXY == planeType)
                    {
                        pos2.x = v2.x;
                        pos2.y = v2.y;
                    }
                    else
                    {
                        pos2.y = v2.x;
                        pos2.z = v2.y;
                    }

                    pos = pos2;
                }
                // The object moves and DragMove is raised only when the position changed; the
                // event is raised before the transform is assigned.
                if (gameobject.transform.position != pos)
                {
                    OnDragMoveRaise(cusButton, pos, screenPosition);
                    gameobject.transform.position = pos;
                }
            }
            else
            {
                //网格运动控制
                if (minPoint.x < m_v2MinPoint.x || MaxPoint.x > m_v2MaxPoint.x)
                {
                    // Crossing a bound clamps as in free mode; the min check wins if both bounds
                    // are crossed.
                    if (minPoint.x < m_v2MinPoint.x)
                    {
                        v2.x = m_v2MinPoint.x + m_v2OjbSize.x / 2;
                    }
                    else if (MaxPoint.x > m_v2MaxPoint.x)
                    {
                        v2.x = m_v2MaxPoint.x - m_v2OjbSize.x / 2;
                    }
                }
                else
                {
                    // Inside the bounds, the footprint's low corner snaps to the nearest grid
                    // line. Example: bounds min -5, cell 2, corner at -1.8 gives offset 3.2 and
                    // remainder 1.2; the ratio 0.6 is not below 0.5, so the corner rounds up to 4
                    // and the center becomes -5 + 4 + width/2.
                    if (((minPoint.x - m_v2MinPoint.x) % m_GridSize.x) / m_GridSize.x < 0.5f)
                    {
                        v2.x = m_v2MinPoint.x + (int)((minPoint.x - m_v2MinPoint.x) / m_GridSize.x) * m_GridSize.x + (m_v2OjbSize / 2).x;
                    }
                    else
                    {
                        v2.x = m_v2MinPoint.x + ((int)((minPoint.x - m_v2MinPoint.x) / m_GridSize.x) + 1) * m_GridSize.x + (m_v2OjbSize / 2).x;

                    }

                }

                // The same clamp and snap applies to the second plane axis.
                if (minPoint.y < m_v2MinPoint.y || MaxPoint.y > m_v2MaxPoint.y)
                {
                    if (minPoint.y < m_v2MinPoint.y)
                        v2.y = m_v2MinPoint.y + m_v2OjbSize.y / 2;
                    else if (MaxPoint.y > m_v2MaxPoint.y)
                        v2.y = m_v2MaxPoint.y - m_v2OjbSize.y / 2;
                }
                else
                {
                    if (((minPoint.y - m_v2MinPoint.y) % m_GridSize.y) / m_GridSize.y < 0.5f)
                    {
                        v2.y = m_v2MinPoint.y + (int)((minPoint.y - m_v2MinPoint.y) / m_GridSize.y) * m_GridSize.y + (m_v2OjbSize / 2).y;
                    }
                    else
                    {
                        v2.y = m_v2MinPoint.y + ((int)((minPoint.y - m_v2MinPoint.y) / m_GridSize.y) + 1) * m_GridSize.y + (m_v2OjbSize / 2).y;
                    }
                }
                if (planeType == PlaneType.PLANEXZ)
                {
                    pos2.x = v2.x;
                    pos2.z = v2.y;
                    // After snapping, the height is re-read at the new cell by casting on the
                    // layer of the collider the terrain ray hit.
                    if (rayResult)
                        RacastGetHeight(ref pos2, Vector3.down, Vector3.up, _RaycastDistance, 1 << hit.collider.gameObject.layer, planeType);
                }
                else if (PlaneType.PLANEXY == planeType)
                {
                    pos2.x = v2.x;
                    pos2.y = v2.y;
                    if (rayResult)
                        RacastGetHeight(ref pos2, Vector3.forward, Vector3.back, _RaycastDistance, 1 << hit.collider.gameObject.layer, planeType);

                }
                else
                {
                    pos2.y = v2.x;
                    pos2.z = v2.y;
                    if (rayResult)
                        RacastGetHeight(ref pos2, Vector3.right, Vector3.left, _RaycastDistance, 1 << hit.collider.gameObject.layer, planeType);
                }
                // As in free mode, DragMove is raised before the transform is assigned and only
                // when the position changed.
                if (gameobject.transform.position != pos2)
                {
                    OnDragMoveRaise(cusButton, pos2, screenPosition);
                    gameobject.transform.position = pos2;
                }
            }
        }
        /// <summary>
        /// 网格模式射线检测高度
        /// </summary>
        /// <param name="position"></param>
        /// <param name="dir1"></param>
        /// <param name="dir2"></param>
        /// <param name="distance"></param>
        /// <param name="layer"></param>
        /// <param name="type"></param>
        void RacastGetHeight(ref Vector3 position, Vector3 dir1, Vector3 dir2, int distance, int layer, PlaneType type)
        {
            // Heights are applied only while sticking is allowed; it casts from the point along
            // dir1 first, then along dir2, and leaves the position unchanged if neither cast hits.
            if (m_bStickPlane == true)
            {
                if (Physics.Raycast(position, dir1, out hit, distance, layer))
                {
                    // For the XZ plane, y becomes the surface height plus KeeyDistance.
                    if (PlaneType.PLANEXZ == type)
                        position.y = hit.point.y + KeeyDistance;
                    else if (PlaneType.PLANEXY == type)
                        position.z = hit.point.y + KeeyDistance;
                    else
                        position.x = hit.point.y + KeeyDistance;
                }
                else if (Physics.Raycast(position, dir2, out hit, distance, layer))
                {
                    if (PlaneType.PLANEXZ == type)
                        position.y = hit.point.y + KeeyDistance;
                    else if (PlaneType.PLANEXY == type)
                        position.z = hit.point.y + KeeyDistance;
                    else
                        position.x = hit.point.y + KeeyDistance;
                }

            }
        }
        /// <summary>
        /// 找到鼠标指向的平面位置
        /// </summary>
        /// <param name="ScreenPos"></param>
        /// <returns></returns>
        Vector3 GetWorldPointInPlane(PlaneType type, Vector3 PointPosition, Vector2 ScreenPos, Vector3 OtherPointInPlane)
        {
            // Builds three points on the plane through PointPosition from two axis directions;
            // CalculateUtility derives the normal from them.
            Vector3 dir1 = Vector3.zero;
            Vector3 dir2 = Vector3.zero;
            switch (planeType)
            {
                case PlaneType.PLANEXY:
                    dir1 = PointPosition + Vector3.right;
                    dir2 = PointPosition + Vector3.up;
                    break;
                case PlaneType.PLANEXZ:
                    dir1 = PointPosition + Vector3.right;
                    dir2 = PointPosition + Vector3.forward;
                    break;
                case PlaneType.PLANEZY:
                    dir1 = PointPosition + Vector3.up;
                    dir2 = PointPosition + Vector3.forward;
                    break;
            }
            Vector3 planeNormal = CalculateUtility.Calculate3PointsPlaneNormal(PointPosition, dir1, dir2);
            // Draws the triangle in the scene view for debugging only.
            Debug.DrawLine(PointPosition, dir1, Color.yellow);
            Debug.DrawLine(dir1, dir2, Color.yellow);
            Debug.DrawLine(PointPosition, dir2, Color.yellow);

            if (m_mainCamera == null)
            {
                m_mainCamera = SRVLInputManager.deviceMainInput.CameraComponent;
            }
            var ray = m_mainCamera.ScreenPointToRay(ScreenPos);
            // The line through p1 along the ray direction is intersected with the plane through
            // OtherPointInPlane.
            Vector3 p1 = m_mainCamera.ScreenToWorldPoint(ScreenPos);
            Vector3 p2 = CalculateUtility.CalculateIntersectionOfLineAndPlane(p1, ray.direction, planeNormal, OtherPointInPlane);

            _CurrentRayLength = Vector3.Distance(m_mainCamera.transform.position, gameobject.transform.position);
            // At 85 degrees or more from camera forward, the intersection is replaced by the point
            // along the ray at the object's current distance from the camera.
            _IsRayInsertPlane = Vector3.Angle(m_mainCamera.transform.forward, p2 - m_mainCamera.transform.position) >= 85;
            if (_IsRayInsertPlane)
            {
                p2 = m_mainCamera.transform.position + ray.direction * _CurrentRayLength;
            }
            _CurrentRayLength = Vector3.Distance(m_mainCamera.transform.position, p2);
            // Then clamps to RayMaxDistance when that is above zero.
            if (rayMaxDistance > 0 && _CurrentRayLength > rayMaxDistance)
            {
                p2 = m_mainCamera.transform.position + ray.direction * rayMaxDistance;
            }
            return p2;
        }

        /// <summary>
        /// Point the drag plane passes through; it is set on press, at follow start, and after
        /// terrain hits.
        /// </summary>
        Vector3 _SelfPlanePoint = new Vector3();
        /// <summary>
        /// Grab point minus pivot, subtracted from plane points while the offset is kept.
        /// </summary>
        Vector3 _SelfPlaneOffset = new Vector3();
        float _CurrentRayLength = 0;
        bool _IsRayInsertPlane;
        Vector2 OriginalScreenOffset;
        /// <summary>
        /// ray and hit are shared by Move, RacastGetHeight, DetectStickOfHeight and
        /// CheckObjectBelowPlane; every cast writes hit, so later code reads whatever the most
        /// recent cast left.
        /// </summary>
        Ray ray = new Ray();
        RaycastHit hit = new RaycastHit();
        Camera m_mainCamera;
        #endregion

        #region VerticalMove
        /// <summary>
        /// Set by SetTouchCombineMoveEnabled; gates the three combined handlers.
        /// </summary>
        private bool m_combineMoveEnabled = true;
        /// <summary>
        /// Scales swipe delta into world units: delta.y 20 with 0.1 moves the object 2 units.
        /// </summary>
        public float DeltaScale { get; set; } = 0.1f;
        private void OnVerticalBeginHandler(SRVLCustomEventData eventData)
        {
            // A combined swipe starts only on the object itself, and not while following or in
            // ClickMove mode; it shares m_BeginDrag with the normal drag.
            if (IObject == null || _dicInteractiveInfo.Count <= 0 || eventData == null || !eventData.IsRaycastSelectObject() || m_bSelectMove || m_nMoveType == DragMoveType.ClickMove)
            {
                m_BeginDrag = false;
                return;
            }
            if (GetIgnoreObjectCount() != 0)
            {
                if (GetIgnoreObject(eventData.pointerCurrentRaycast.gameObject))
                {
                    m_BeginDrag = false;
                    return;
                }
            }
            m_BeginDrag = true;
        }
        void OnVerticalMoveHandler(SRVLCustomEventData eventData)
        {
            if (m_bSelectMove || m_nMoveType == DragMoveType.ClickMove || !m_BeginDrag)
            {
                return;
            }
            if (planeType == PlaneType.PLANEXZ)
            {

                // For XZ the swipe moves the object straight up or down along world y.
                gameobject.transform.position += Vector3.up * eventData.delta.y * DeltaScale;
            }
            else if (planeType == PlaneType.PLANEXY)
            {
                gameobject.transform.position += Vector3.forward * eventData.delta.y * DeltaScale;
            }
            else
            {
                gameobject.transform.position += Vector3.right * eventData.delta.y * DeltaScale;
            }
            // Keeps the object from sinking under the terrain after a downward swipe.
            CheckObjectBelowPlane();
        }

        void OnVerticalEndHandler(SRVLCustomEventData eventData)
        {
        }
        /// <summary>
        /// Casts toward the plane from 10 units off the object's position, then from the other
        /// side, against TerrainLayer. Sticking is on when terrain is found and either
        /// TriggerDistance is not above zero or the hit lies within it; e.g. with TriggerDistance 2
        /// and ground 1.5 below the object, it sticks.
        /// </summary>
        void DetectStickOfHeight()//检查底部是不是符合粘住水平面的条件
        {
            Vector3 dir, dir2;
            if (PlaneType.PLANEXZ == planeType)
            {
                dir = Vector3.down;
                dir2 = Vector3.up;
            }
            else if (PlaneType.PLANEXY == planeType)
            {
                dir = Vector3.forward;
                dir2 = Vector3.back;
            }
            else
            {
                dir = Vector3.right;
                dir2 = Vector3.left;
            }
            bool rayResult = false;
            Vector3 HeightPoint;
            bool rayResult2 = Physics.Raycast(gameobject.transform.position - dir * 10, dir, out hit, _RaycastDistance, 1 << TerrainLayer);
            // The second cast runs only when the first missed, so hit holds whichever cast
            // succeeded.
            bool rayResult3 = !rayResult2 && Physics.Raycast(gameobject.transform.position - dir2 * 10, dir2, out hit, _RaycastDistance, 1 << TerrainLayer);
            if (rayResult2 || rayResult3)
            {
                HeightPoint = hit.point;
                rayResult = true;
            }
            else
            {
                rayResult = false;
                HeightPoint = gameobject.transform.position;
            }

            if (rayResult == true)
            {
                if (triggerDistance > 0)
                {
                    if (Mathf.Abs(Vector3.Distance(gameobject.transform.position, HeightPoint)) <= triggerDistance)
                        m_bStickPlane = true;
                    else
                        m_bStickPlane = false;
                }
                else
                {
                    m_bStickPlane = true;
                }
            }
            else
            {
                m_bStickPlane = false;
            }
        }


        /// <summary>
        /// Casts like DetectStickOfHeight, then raises the object's y to the hit height plus
        /// KeeyDistance if the object is below that; it never lowers it.
        /// </summary>
        void CheckObjectBelowPlane()//检查物体高度
        {
            Vector3 dir, dir2;
            if (PlaneType.PLANEXZ == planeType)
            {
                dir = Vector3.down;
                dir2 = Vector3.up;
            }
            else if (PlaneType.PLANEXY == planeType)
            {
                dir = Vector3.forward;
                dir2 = Vector3.back;
            }
            else
            {
                dir = Vector3.right;
                dir2 = Vector3.left;
            }
            bool rayResult = false;
            if (Physics.Raycast(gameobject.transform.position - dir * 10, dir, out hit, _RaycastDistance, 1 << TerrainLayer)
                || Physics.Raycast(gameobject.transform.position - dir2 * 10, dir2, out hit, _RaycastDistance, 1 << TerrainLayer))
            {
                rayResult = true;
            }

            if (rayResult == true)
            {
                Vector3 pos = gameobject.transform.position;
                if (pos.y < hit.point.y + KeeyDistance)
                {
                    pos.y = hit.point.y + KeeyDistance;
                    gameobject.transform.position = pos;
                }
            }
        }
        #endregion

        #region 射线回调数据封装

        /// <summary>
        /// Button passed with the most recent callback.
        /// </summary>
        string customButton = "";
        void OnDragBeginRaise(SRVLCustomEventData eventData)
        {
            // Each raise resets the shared callback info and fills only the fields for its event
            // type.
            m_cCallBackInfo.Reset();
            customButton = eventData.customButton;
            m_cCallBackInfo.m_strType = InteractiveType.DragStart;
            m_cCallBackInfo.m_v2ScreenPosition = eventData.position;
            CallBackInvoke(customButton, m_cCallBackInfo);
        }

        void OnDragMoveRaise(string eventButton, Vector3 position, Vector2 screenPos)
        {
            m_cCallBackInfo.Reset();
            m_cCallBackInfo.m_v3WorldPosition = position;
            // Follow moves, which pass no button, report the button name "Always" instead.
            customButton = m_nMoveType == DragMoveType.DragMove ? eventButton : "Always";
            m_cCallBackInfo.m_strType = InteractiveType.DragMove;
            m_cCallBackInfo.m_v2ScreenPosition = screenPos;
            CallBackInvoke(customButton, m_cCallBackInfo);
        }

        void OnDragEndRaise(SRVLCustomEventData eventData)
        {
            // DragEnd carries the end event's button and screen position, not a world position.
            m_cCallBackInfo.Reset();
            customButton = eventData.customButton;
            m_cCallBackInfo.m_strType = InteractiveType.DragEnd;
            m_cCallBackInfo.m_v2ScreenPosition = eventData.position;
            CallBackInvoke(customButton, m_cCallBackInfo);
        }
        #endregion
    }
}
