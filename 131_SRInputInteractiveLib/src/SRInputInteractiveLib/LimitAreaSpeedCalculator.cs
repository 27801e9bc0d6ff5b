/*
 * Shortens the per-step offset given for a GameObject so its detection box stops at registered
 * rectangular areas on one chosen axis plane. Areas are stored per plane with local corners;
 * RefreshLimitArea adds the parent's position to get world corners and copies the current plane's
 * areas into the list Calculate reads. The box takes its size from detectBounds and its centre
 * from the object's position plus boundsOffset, set through Init, SetBounds or RefreshBounds.
 * Calculate projects the box before and after the offset onto the plane, keeps areas both overlap
 * tests flag, zeroes or shortens in-plane components per area, and returns the smallest result per
 * axis.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using SRInputEventSystemLib;
using UnityEngine;

namespace SRInputInteractiveLib
{
    [Register(Singleton = false)]
    internal class LimitAreaSpeedCalculator : ILimitAreaSpeedCalculator
    {
        #region get

        /// <summary>
        /// Reads the box fresh from the GetColliderBounds extension on each access; only the
        /// parameterless RefreshBounds uses it.
        /// </summary>
        private Bounds DetectBounds
        {
            get { return gameobject.transform.GetColliderBounds(); }
        }

        /// <summary>
        /// Uses the detectBounds field rather than DetectBounds, so it is only meaningful once that
        /// field has been assigned, as RefreshBounds does just before reading it.
        /// </summary>
        private Vector3 BoundsOffset
        {
            get { return detectBounds.center - gameobject.transform.position; }
        }

        #endregion

        #region private var

        /// <summary>
        /// Chooses which two world axes form the 2D plane: PLANEXY uses (x, y), PLANEXZ (x, z) and
        /// PLANEZY (z, y), in that order as Vector2.x and Vector2.y.
        /// </summary>
        private PlaneType planeType = PlaneType.PLANEXZ;

        private GameObject gameobject;
        private ISREventObject IObject;
        /// <summary>
        /// Calculate reads only this box's extents; its centre is replaced by the object's position
        /// plus boundsOffset, so the box follows the object between refreshes.
        /// </summary>
        private Bounds detectBounds;
        private Vector3 boundsOffset;

        /// <summary>
        /// Per-plane area sets keyed by the handle AddLimitArea returns. The same AreaInfo objects
        /// sit in currentLimitAreaList, so the world corners RefreshLimitArea writes appear here
        /// too.
        /// </summary>
        private Dictionary<PlaneType, Dictionary<int, AreaInfo>> limitAreaDict = new Dictionary<PlaneType, Dictionary<int, AreaInfo>>();
        /// <summary>
        /// Null until RefreshLimitArea first runs; Calculate reads only this list and never
        /// limitAreaDict, so area changes reach it only through a refresh.
        /// </summary>
        private List<AreaInfo> currentLimitAreaList;

        /// <summary>
        /// Reusable scratch rectangles for the box now and after the offset; the overlap methods
        /// read these fields, so Calculate fills them before testing any area.
        /// </summary>
        private AreaInfo _currentAreaInfo = new AreaInfo();
        private AreaInfo nextAreaInfo = new AreaInfo();
        /// <summary>
        /// Areas flagged by both overlap tests in the current Calculate call; cleared at its start.
        /// </summary>
        private List<AreaInfo> checkInLimitAreaList = new List<AreaInfo>();

        #endregion

        /// <summary>
        /// The handle is the new AreaInfo's GetHashCode, which AreaInfo does not override;
        /// Dictionary.Add throws ArgumentException if that key already exists for the plane. The
        /// area's min and max stay zero until RefreshLimitArea computes them.
        /// </summary>
        public int AddLimitArea(PlaneType type,Vector2 min,Vector2 max)
        {
            AreaInfo item = new AreaInfo();
            item.localMin = min;
            item.localMax = max;
            var hashCode = item.GetHashCode();
            if (!limitAreaDict.ContainsKey(type))
            {
                var _dic = new Dictionary<int, AreaInfo>();
                _dic.Add(hashCode,item);
                limitAreaDict.Add(type,_dic);
            }
            else
            {
                limitAreaDict[type].Add(hashCode,item);
            }
            return hashCode;
        }
        

        /// <summary>
        /// Looks the handle up in every plane's set; an unknown handle changes nothing, and a
        /// removed area stays in currentLimitAreaList until RefreshLimitArea runs.
        /// </summary>
        public void RemoveLimitArea(int index)
        {
            foreach (var dic in limitAreaDict.Values)
            {
                if (dic.ContainsKey(index))
                {
                    dic.Remove(index);
                }
            }
        }

        /// <summary>
        /// Calculate keeps using the last refreshed list until RefreshLimitArea rebuilds it from
        /// the now empty dictionary.
        /// </summary>
        public void ClearLimitArea()
        {
            limitAreaDict.Clear();
        }
        
        /// <summary>
        /// The out-of-plane component is returned as given, and the whole offset comes back
        /// unchanged when no area is active or none is flagged.
        /// </summary>
        public Vector3 Calculate(Vector3 offset)
        {
            if(currentLimitAreaList == null || currentLimitAreaList.Count == 0)
            return offset;
            
            // The box centre is rebuilt from the live position on each call, so the stored
            // detectBounds centre plays no part.
            Vector3 boundsCenter = boundsOffset + gameobject.transform.position;

            checkInLimitAreaList.Clear();
            List<Vector3> resultSteps = new List<Vector3>();

            switch (planeType)
            {
                case PlaneType.PLANEXY:

                    #region 
                    // Projects the box onto the plane; e.g. centre (0, 1, 0) with extents (0.5,
                    // 0.5, 0.5) gives min (-0.5, 0.5) and max (0.5, 1.5).
                    _currentAreaInfo.min = new Vector2(boundsCenter.x - detectBounds.extents.x, boundsCenter.y - detectBounds.extents.y);
                    _currentAreaInfo.max = new Vector2(boundsCenter.x + detectBounds.extents.x, boundsCenter.y + detectBounds.extents.y);
                    // The moved rectangle is the current one shifted by the offset's in-plane
                    // components; it is computed once, so later changes to offset in the loop do
                    // not move it.
                    nextAreaInfo.min = _currentAreaInfo.min + new Vector2(offset.x, offset.y);
                    nextAreaInfo.max = _currentAreaInfo.max + new Vector2(offset.x, offset.y);
                    
                    foreach (var area in currentLimitAreaList)
                    {
                        // An area counts only when both the first and the second plane axis are
                        // flagged.
                        if (isHorizontalOverlap(area) && isVerticalOverlap(area))
                        {
                            checkInLimitAreaList.Add(area);
                        }
                    }
                    
                    if (checkInLimitAreaList == null || checkInLimitAreaList.Count == 0)
                        return offset;
                    
                    
                    foreach (var area in checkInLimitAreaList)
                    {
                        // If a box edge already rests on the area's facing edge within 0.001 and
                        // the move heads into it, that axis is zeroed; the second axis is tested
                        // only when the first did not match.
                        if (Math.Abs(_currentAreaInfo.min.x - area.max.x) < 0.001f && nextAreaInfo.min.x < _currentAreaInfo.min.x ||
                            Math.Abs(_currentAreaInfo.max.x - area.min.x) < 0.001f && nextAreaInfo.max.x > _currentAreaInfo.max.x)
                        {
                            offset.x = 0;
                        }
                        else if (Math.Abs(_currentAreaInfo.min.y - area.max.y) < 0.001f && nextAreaInfo.min.y < _currentAreaInfo.min.y ||
                            Math.Abs(_currentAreaInfo.max.y - area.min.y) < 0.001f && nextAreaInfo.max.y > _currentAreaInfo.max.y)
                        {
                            offset.y = 0;
                        }

                        // When the box is clear of the area on one side but the move would cross
                        // its edge, the component is cut to the gap. Example: box x [4, 5], area x
                        // [2, 3], offset.x -2 gives moved x [2, 3], so offset.x becomes 3 - 4 =
                        // -1.
                        if (_currentAreaInfo.min.x >= area.max.x && nextAreaInfo.min.x < area.max.x)
                        {
                            offset.x = area.max.x - _currentAreaInfo.min.x;
                        }
                        else if (_currentAreaInfo.max.x <= area.min.x && nextAreaInfo.max.x > area.min.x)
                        {
                            offset.x = area.min.x - _currentAreaInfo.max.x;
                        }

                        if (_currentAreaInfo.min.y >= area.max.y && nextAreaInfo.min.y < area.max.y)
                        {
                            offset.y = area.max.y - _currentAreaInfo.min.y;
                        }
                        else if (_currentAreaInfo.max.y <= area.min.y && nextAreaInfo.max.y > area.min.y)
                        {
                            offset.y = area.min.y - _currentAreaInfo.max.y;
                        }
                        // offset carries over to the next area, and since the tests use the
                        // unmodified moved rectangle, a later area's clamp can replace an earlier
                        // smaller value.
                        resultSteps.Add(offset);
                    }

                    // Keeps, per in-plane axis, the step value with the smallest magnitude, the
                    // first one on ties; e.g. steps with x of -1 and then 0 give 0.
                    Vector3 finalValue2 = new Vector3(float.MaxValue, float.MaxValue, offset.z);
                    foreach (var result in resultSteps)
                    {
                        finalValue2.x = Mathf.Abs(finalValue2.x) > Mathf.Abs(result.x) ? result.x : finalValue2.x;
                        finalValue2.y = Mathf.Abs(finalValue2.y) > Mathf.Abs(result.y) ? result.y : finalValue2.y;
                    }
                    offset = finalValue2;
                    #endregion
                    
                    break;
                case PlaneType.PLANEXZ:
                    #region 
                    // Same steps as PLANEXY, but the rectangle's second component holds world z,
                    // so second-axis zeroing and clamps write offset.z.
                    _currentAreaInfo.min = new Vector2(boundsCenter.x - detectBounds.extents.x, boundsCenter.z - detectBounds.extents.z);
                    _currentAreaInfo.max = new Vector2(boundsCenter.x + detectBounds.extents.x, boundsCenter.z + detectBounds.extents.z);
                    nextAreaInfo.min = _currentAreaInfo.min + new Vector2(offset.x, offset.z);
                    nextAreaInfo.max = _currentAreaInfo.max + new Vector2(offset.x, offset.z);
                    
                    foreach (var area in currentLimitAreaList)
                    {
                        if (isHorizontalOverlap(area) && isVerticalOverlap(area))
                        {
                            checkInLimitAreaList.Add(area);
                        }
                    }
                    
                    if (checkInLimitAreaList == null || checkInLimitAreaList.Count == 0)
                        return offset;
                    
                    
                    foreach (var area in checkInLimitAreaList)
                    {
                        if (Math.Abs(_currentAreaInfo.min.x - area.max.x) < 0.001f && nextAreaInfo.min.x < _currentAreaInfo.min.x ||
                            Math.Abs(_currentAreaInfo.max.x - area.min.x) < 0.001f && nextAreaInfo.max.x > _currentAreaInfo.max.x)
                        {
                            offset.x = 0;
                        }
                        else if (Math.Abs(_currentAreaInfo.min.y - area.max.y) < 0.001f && nextAreaInfo.min.y < _currentAreaInfo.min.y ||
                                 Math.Abs(_currentAreaInfo.max.y - area.min.y) < 0.001f && nextAreaInfo.max.y > _currentAreaInfo.max.y)
                        {
                            offset.z = 0;
                        }

                        if (_currentAreaInfo.min.x >= area.max.x && nextAreaInfo.min.x < area.max.x)
                        {
                            offset.x = area.max.x - _currentAreaInfo.min.x;
                        }
                        else if (_currentAreaInfo.max.x <= area.min.x && nextAreaInfo.max.x > area.min.x)
                        {
                            offset.x = area.min.x - _currentAreaInfo.max.x;
                        }

                        if (_currentAreaInfo.min.y >= area.max.y && nextAreaInfo.min.y < area.max.y)
                        {
                            offset.z = area.max.y - _currentAreaInfo.min.y;
                        }
                        else if (_currentAreaInfo.max.y <= area.min.y && nextAreaInfo.max.y > area.min.y)
                        {
                            offset.z = area.min.y - _currentAreaInfo.max.y;
                        }
                        resultSteps.Add(offset);
                    }
                    // World y is out of plane here and passes through from offset.
                    Vector3 finalValue1 = new Vector3(float.MaxValue, offset.y, float.MaxValue);
                    foreach (var result in resultSteps)
                    {
                        finalValue1.x = Mathf.Abs(finalValue1.x) > Mathf.Abs(result.x) ? result.x : finalValue1.x;
                        finalValue1.z = Mathf.Abs(finalValue1.z) > Mathf.Abs(result.z) ? result.z : finalValue1.z;
                    }
                    offset = finalValue1;
                    #endregion
                    break;
                case PlaneType.PLANEZY:
                    #region 
                    // Here the rectangle's first component holds world z and the second world y,
                    // so first-axis results go to offset.z.
                    _currentAreaInfo.min = new Vector2(boundsCenter.z - detectBounds.extents.z, boundsCenter.y - detectBounds.extents.y);
                    _currentAreaInfo.max = new Vector2(boundsCenter.z + detectBounds.extents.z, boundsCenter.y + detectBounds.extents.y);
                    nextAreaInfo.min = _currentAreaInfo.min + new Vector2(offset.z, offset.y);
                    nextAreaInfo.max = _currentAreaInfo.max + new Vector2(offset.z, offset.y);
                    
                    foreach (var area in currentLimitAreaList)
                    {
                        if (isHorizontalOverlap(area) && isVerticalOverlap(area))
                        {
                            checkInLimitAreaList.Add(area);
                        }
                    }
                    
                    if (checkInLimitAreaList == null || checkInLimitAreaList.Count == 0)
                        return offset;
                    
                    
                    foreach (var area in checkInLimitAreaList)
                    {
                        if (Math.Abs(_currentAreaInfo.min.x - area.max.x) < 0.001f && nextAreaInfo.min.x < _currentAreaInfo.min.x ||
                            Math.Abs(_currentAreaInfo.max.x - area.min.x) < 0.001f && nextAreaInfo.max.x > _currentAreaInfo.max.x)
                        {
                            offset.z = 0;
                        }
                        else if (Math.Abs(_currentAreaInfo.min.y - area.max.y) < 0.001f && nextAreaInfo.min.y < _currentAreaInfo.min.y ||
                                 Math.Abs(_currentAreaInfo.max.y - area.min.y) < 0.001f && nextAreaInfo.max.y > _currentAreaInfo.max.y)
                        {
                            offset.y = 0;
                        }

                        if (_currentAreaInfo.min.x >= area.max.x && nextAreaInfo.min.x < area.max.x)
                        {
                            offset.z = area.max.x - _currentAreaInfo.min.x;
                        }
                        else if (_currentAreaInfo.max.x <= area.min.x && nextAreaInfo.max.x > area.min.x)
                        {
                            offset.z = area.min.x - _currentAreaInfo.max.x;
                        }

                        if (_currentAreaInfo.min.y >= area.max.y && nextAreaInfo.min.y < area.max.y)
                        {
                            offset.y = area.max.y - _currentAreaInfo.min.y;
                        }
                        else if (_currentAreaInfo.max.y <= area.min.y && nextAreaInfo.max.y > area.min.y)
                        {
                            offset.y = area.min.y - _currentAreaInfo.max.y;
                        }
                        resultSteps.Add(offset);
                    }
                    // World x is out of plane here and passes through unchanged.
                    Vector3 finalValue0 = new Vector3(offset.x, float.MaxValue, float.MaxValue);
                    foreach (var result in resultSteps)
                    {
                        finalValue0.z = Mathf.Abs(finalValue0.z) > Mathf.Abs(result.z) ? result.z : finalValue0.z;
                        finalValue0.y = Mathf.Abs(finalValue0.y) > Mathf.Abs(result.y) ? result.y : finalValue0.y;
                    }
                    offset = finalValue0;
                    #endregion
                    break;
            }
            return offset;
        }

        #region 计算重叠 True代表重叠
        /// <summary>
        /// 计算查看点移动后水平面上是否触碰到限制区域
        /// </summary>
        /// <param name="area"></param>
        /// <returns></returns>
        private bool isHorizontalOverlap(AreaInfo area)
        {

            // Flags the first plane axis when any clause holds: moved min below the area's max
            // with current min at or above the area's min; the mirror case for max; the box
            // spanning the area before and after; or current max at or past the area's min with
            // moved min below it, and its mirror. Example: area [2, 3], box [0, 1], moved [1.5,
            // 2.5] is flagged by the second clause; with no movement it is not.
            if ((_currentAreaInfo.min.x >= area.min.x && nextAreaInfo.min.x < area.max.x) ||
                (_currentAreaInfo.max.x <= area.max.x && nextAreaInfo.max.x > area.min.x) ||
                (_currentAreaInfo.min.x <= area.min.x && _currentAreaInfo.max.x >= area.max.x && 
                 nextAreaInfo.min.x <= area.min.x && nextAreaInfo.max.x >= area.max.x) ||
                (((_currentAreaInfo.max.x >= area.min.x && nextAreaInfo.min.x < area.min.x)) || 
                 (_currentAreaInfo.min.x <= area.max.x && nextAreaInfo.max.x > area.max.x)))
                return true;
            return false;
        }

        /// <summary>
        /// 计算查看点移动后垂直面上是否触碰到限制区域
        /// </summary>
        /// <param name="area"></param>
        /// <returns></returns>
        private bool isVerticalOverlap(AreaInfo area)
        {
            // Flags the second plane axis; the first three clauses match isHorizontalOverlap, but
            // the last two differ: current max at or past the area's min with moved min below the
            // area's max, or current min at or below the area's min with moved max above it.
            // Example: area [0, 5], box [1, 2] is flagged with no movement by the first clause.
            if ((_currentAreaInfo.min.y >= area.min.y && nextAreaInfo.min.y < area.max.y) ||
                (_currentAreaInfo.max.y <= area.max.y && nextAreaInfo.max.y > area.min.y) ||
                (_currentAreaInfo.min.y <= area.min.y && _currentAreaInfo.max.y >= area.max.y &&
                 nextAreaInfo.min.y <= area.min.y && nextAreaInfo.max.y >= area.max.y) ||
                (_currentAreaInfo.max.y >= area.min.y && nextAreaInfo.min.y < area.max.y)  || 
                (_currentAreaInfo.min.y <= area.min.y && nextAreaInfo.max.y > area.min.y))
                return true;
            return false;
        }
        #endregion


        #region 入口函数

        /// <summary>
        /// Stores the moved object and looks up its event object through
        /// SREventFacade.eventObjManager; Init calls it.
        /// </summary>
        void SetControllerObject(GameObject go)
        {
            gameobject = go;
            IObject = SREventFacade.eventObjManager.GetEventObjectByGameObject(gameobject);
        }

        /// <summary>
        /// Calculate switches projection at once, but the area list stays that of the old plane
        /// until RefreshLimitArea runs.
        /// </summary>
        public void SetPlaneType(PlaneType type)
        {
            planeType = type;
        }

        public void RefreshLimitArea()
        {
            // The old list is emptied first; if the current plane has no areas it stays empty and
            // Calculate returns offsets unchanged.
            currentLimitAreaList?.Clear();
            if (limitAreaDict.ContainsKey(planeType))
            {
                // A new list, but holding the same AreaInfo objects as the dictionary.
                currentLimitAreaList = limitAreaDict[planeType].Values.ToList();
                foreach (var areaInfo in currentLimitAreaList)
                {
                    // Without a parent the added offset is zero, so local corners are used as
                    // world corners.
                    var parentX = gameobject.transform.parent == null ? 0f : gameobject.transform.parent.position.x;
                    var parentY = gameobject.transform.parent == null ? 0f : gameobject.transform.parent.position.y;
                    var parentZ = gameobject.transform.parent == null ? 0f : gameobject.transform.parent.position.z;
                    switch (planeType)
                    {
                        case PlaneType.PLANEXY:
                            areaInfo.min.x = areaInfo.localMin.x + parentX;
                            areaInfo.max.x = areaInfo.localMax.x + parentX;
                            areaInfo.min.y = areaInfo.localMin.y + parentY;
                            areaInfo.max.y = areaInfo.localMax.y + parentY;
                            break;
                        case PlaneType.PLANEXZ:
                            // Example: localMin (1, 2) with the parent at (10, 0, 5) gives min
                            // (11, 7), the 7 being world z.
                            areaInfo.min.x = areaInfo.localMin.x + parentX;
                            areaInfo.max.x = areaInfo.localMax.x + parentX;
                            areaInfo.min.y = areaInfo.localMin.y + parentZ;
                            areaInfo.max.y = areaInfo.localMax.y + parentZ;
                            break;
                        case PlaneType.PLANEZY:
                            areaInfo.min.x = areaInfo.localMin.x + parentZ;
                            areaInfo.max.x = areaInfo.localMax.x + parentZ;
                            areaInfo.min.y = areaInfo.localMin.y + parentY;
                            areaInfo.max.y = areaInfo.localMax.y + parentY;
                            break;
                        default:
                            break;
                    }
                }
            }
        }
        #endregion


        #region Calculator.interface

        public void Init(object pData)
        {
            // Anything other than LimitAreaInitData, including null, is ignored and leaves the
            // object, plane and bounds unchanged.
            LimitAreaInitData data = pData as LimitAreaInitData;
            if (data != null)
            {
                SetControllerObject(data.gameObject);
                SetPlaneType(data.planeType);
                // Bounds and offset are taken as given; RefreshBounds() can instead read them from
                // the collider.
                detectBounds = data.detectBounds;
                boundsOffset = data.boundsOffset;
            }
        }

        public void Update()
        {
        }
        #endregion

        #region Others 

        /// <summary>
        /// bounds用来检测物体的移动
        /// </summary>
        /// <param name="center"></param>
        /// <param name="size"></param>
        public void SetBounds(Vector3 center, Vector3 size)
        {
            // The offset is measured from the object's current position, so the box then moves
            // with it; Init must have set the object first.
            detectBounds.center = center;
            detectBounds.size = size;
            boundsOffset = detectBounds.center - gameobject.transform.position;
        }
        /// <summary>
        /// 刷新detectBounds和boundsOffset
        /// </summary>
        public void RefreshBounds()
        {
            // detectBounds must be assigned before BoundsOffset is read, since that property uses
            // the field.
            detectBounds = DetectBounds;
            boundsOffset = BoundsOffset;
        }

        public void RefreshBounds(Bounds bounds, Vector3 offset)
        {
            // offset is relative to the object's position, as Calculate adds it to that position.
            detectBounds = bounds;
            boundsOffset = offset;
        }

        #endregion
        
    }


}
