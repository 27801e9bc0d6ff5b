/*
 * Keeps a registry of canvas raycast targets and casts rays against the UI graphics on those
 * canvases. Targets are added once per canvas, either resolved from the container or as a
 * raycaster component on the canvas, and Process rebuilds the enabled subset that validcanvases
 * exposes. Two public Raycast overloads append RaycastResult entries to a caller's list: one
 * intersects a world ray with each graphic's plane, the other maps a screen position through the
 * canvas's event camera and applies 3D/2D blocking and reversed-graphic filters to a depth-sorted
 * hit list from the private static Raycast.
 */
using System;
using Autofac;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SRInputDeviceLib
{
    //参考 GraphicRaycaster.cs
    [Autofac.Register(Singleton = true)]
    public class SRCanvasRaycastTargetManager : ISRCanvasRaycastTargetManager
    {
                //===================

        private readonly Vector2 ScreenCenterPoint = new Vector2(Screen.width * 0.5f, Screen.height*0.5f);

        /// <summary>
        /// 射击画布点
        /// </summary>
        internal readonly SRIndexedSet<ISRCanvasRaycastTarget> m_canvases = new SRIndexedSet<ISRCanvasRaycastTarget>();
        /// <summary>
        /// 有效射击画布点
        /// </summary>
        internal readonly SRIndexedSet<ISRCanvasRaycastTarget> m_validcanvases = new SRIndexedSet<ISRCanvasRaycastTarget>();

        /// <summary>
        /// Copies the set filled by Process into a new list, so callers can change the list without
        /// touching the manager; it is empty until Process has run.
        /// </summary>
        public List<ISRCanvasRaycastTarget> validcanvases
        {
            get {

                List<ISRCanvasRaycastTarget> valuecanvases = new List<ISRCanvasRaycastTarget>();

                foreach(var it in m_validcanvases)
                {
                    valuecanvases.Add(it);
                }
                return valuecanvases;
            }
        }
        /// <summary>
        /// Returns a fresh copy of every registered target in index order, disabled ones included.
        /// </summary>
        public List<ISRCanvasRaycastTarget> canvasTargets
        {
            get {
                List<ISRCanvasRaycastTarget> valuecanvases = new List<ISRCanvasRaycastTarget>();

                int count = m_canvases.Count;
                for (int i = 0; i < count; i++)
                {
                    valuecanvases.Add(m_canvases[i]);
                }
                return valuecanvases;
            }
        }
        //增加WorldCanvasRaycastTarget 可调用 方式
        public ISRCanvasRaycastTarget AddTarget(Canvas canvas)
        {
            // A null canvas is logged as an error and yields null instead of a target.
            if (canvas == null)
            { 
                UnityEngine.Debug.LogError("canvas is null."); 
                return null;
            }
            // need to check if this module is already added
            foreach (var it in m_canvases)
            {
                // Targets are unique per canvas: a second AddTarget or AddTargetCom for the same
                // canvas returns the existing entry rather than adding another.
                if (it.canvas == canvas)
                {

                    return it;
                }
            }

            // The "Default" key matches the Autofac.Register attribute on SRCanvasRaycastTarget;
            // if nothing resolves, nothing is registered and null is returned.
            ISRCanvasRaycastTarget target = Autofac.DependencyInjection.Container.ResolveKeyed<ISRCanvasRaycastTarget>("Default");
            if (target == null) return null;
            target.canvas = canvas;

            m_canvases.AddUnique(target);

            return target;
        }
        public ISRCanvasRaycastTarget AddTargetCom(Canvas canvas)
        {
            if (canvas == null)
            {
                UnityEngine.Debug.LogError("canvas is null.");
                return null;
            }
            // need to check if this module is already added
            foreach (var it in m_canvases)
            {
                if (it.canvas == canvas)
                {

                    return it;
                }
            }

            // Reuses an SRPointer3DGraphicRaycaster already on the canvas's GameObject and adds
            // one only when absent, so this call never puts a second one there.
            SRPointer3DGraphicRaycaster target = canvas.GetComponent<SRPointer3DGraphicRaycaster>();
            if (target == null) target = canvas.gameObject.AddComponent<SRPointer3DGraphicRaycaster>();

            target.canvas = canvas;

            m_canvases.AddUnique(target);

            return target;
        }


        public bool RemoveTarget(ISRCanvasRaycastTarget obj)
        {
            if (obj == null)
                return false;

            // Returns true for any non-null argument, whether or not it was registered; only null
            // gives false.
            if (m_canvases.Contains(obj))
                m_canvases.Remove(obj);

            return true;
        }
        public bool RemoveTarget(Canvas canvas)
        {
            for (int i = 0, imax = m_canvases.Count; i < imax; i++)
            {
                // Removes only the first target whose canvas matches and returns at once, so the
                // cached count is never used after the set shrinks; a canvas not found gives
                // false.
                if (m_canvases[i].canvas == canvas)
                {
                    return m_canvases.Remove(m_canvases[i]);
                }

            }

            return false;
        }
        /// <summary>
        /// 缩小射击有效范围
        /// </summary>
        public void Process()
        {
            // Rebuilt from scratch on each call, so a target disabled since the last call drops
            // out, and one added since then stays out of validcanvases until the next call.
            m_validcanvases.Clear();

            for (int i = 0, imax = m_canvases.Count; i < imax; i++)
            {
                // Filters on enabled only, so an enabled target with a null canvas still lands in
                // the valid set.
                if (m_canvases[i].enabled) m_validcanvases.Add(m_canvases[i]);
            }
        }

        /// <summary>
        /// 射线相关声明
        /// </summary>
        List<Graphic> m_RaycastResults = new List<Graphic>();
        /// <summary>
        /// 画布射线检测
        /// </summary>
        /// <param name="canvas"></param>
        /// <param name="ignoreReversedGraphics"></param>
        /// <param name="ray"></param>
        /// <param name="distance"></param>
        /// <param name="raycaster"></param>
        /// <param name="raycastResults"></param>
        public void Raycast(Canvas canvas, bool ignoreReversedGraphics, Ray ray, float distance, ISRRaycaster raycaster, List<RaycastResult> raycastResults)
        {
            // The screen-space checks below use the fixed screen center, not a pointer position,
            // while the ray alone decides distance; a null canvas adds nothing.
            if (canvas == null)
                return;

            // raycaster is read before anything else, so it must not be null; its eventCamera
            // drives both the rectangle and the graphic tests.
            var eventCamera = raycaster.eventCamera;
            var pointerPosition = ScreenCenterPoint;

            // Necessary for the event system
            var foundGraphics = GraphicRegistry.GetGraphicsForCanvas(canvas);
            for (int i = 0; i < foundGraphics.Count; i++)
            {
                Graphic graphic = foundGraphics[i];

                // -1 means it hasn't been processed by the canvas, which means it isn't actually drawn
                if (graphic.depth == -1 || !graphic.raycastTarget)
                    continue;

                if (!RectTransformUtility.RectangleContainsScreenPoint(graphic.rectTransform, ScreenCenterPoint, eventCamera))
                    continue;

                if (ignoreReversedGraphics)
                {
                    // Keeps only graphics whose forward points the same way as the ray: a ray
                    // along (0,0,1) keeps a graphic facing (0,0,1), dot 1, and skips one turned
                    // around, dot -1; an edge-on graphic, dot 0, is skipped too.
                    if (Vector3.Dot(ray.direction, graphic.transform.forward) <= 0)
                        continue;
                }

                if (graphic.Raycast(ScreenCenterPoint, eventCamera))
                {
                    // Intersects the ray with the graphic's own plane; enter is the distance along
                    // the ray, e.g. a ray from the origin along (0,0,1) and a graphic at z=5 give
                    // enter 5.
                    Plane plane = new Plane(graphic.transform.forward, graphic.transform.position);
                    float enter;
                    // Only hits whose plane intersection is ahead of the ray and within the given distance are kept.
                    if (plane.Raycast(ray, out enter) && enter <= distance)
                    {
                        // index is the list size before the add, so it equals the new entry's
                        // position; worldNormal is the reverse of the graphic's forward.
                        raycastResults.Add(
                            new RaycastResult
                            {
                                gameObject = graphic.gameObject,
                                module = raycaster.raycaster,
                                distance = enter,
                                worldPosition = ray.GetPoint(enter),
                                worldNormal = -graphic.transform.forward,
                                screenPosition = ScreenCenterPoint,
                                index = raycastResults.Count,
                                depth = graphic.depth,
                                sortingLayer = canvas.sortingLayerID,
                                sortingOrder = canvas.sortingOrder
                            });
                    }
                }
            }
        }
    
        /// <summary>
         /// Get the camera to be used as a world space canvas event camera.
        /// </summary>
        /// <returns>Returns Canvas.worldCamera as the event camera when the Canvas is in world space unless it is null, otherwise it returns the main input device's camera as the event camera.</returns>
        private Camera GetEventCamera(Canvas canvas)
        {
            // Overlay canvases, and screen-space-camera canvases without a camera, have no event
            // camera; null tells the caller to treat the position as plain screen coordinates.
            if (canvas.renderMode == RenderMode.ScreenSpaceOverlay || (canvas.renderMode == RenderMode.ScreenSpaceCamera && canvas.worldCamera == null))
                return null;

            // Otherwise the canvas's own worldCamera wins, and only when it is missing does the
            // main input device's CameraComponent stand in.
            return canvas.worldCamera != null ? canvas.worldCamera : SRVLInputManager.deviceMainInput.CameraComponent;
        }

        /// <summary>
        /// 计算射线的位置
        /// </summary>
        /// <param name="canvas"></param>
        /// <param name="ignoreReversedGraphics"></param>
        /// <param name="position"></param>
        /// <param name="raycaster"></param>
        /// <param name="blockingObjects"></param>
        /// <param name="blockingMask"></param>
        /// <param name="resultAppendList"></param>
        public void Raycast(Canvas canvas, bool ignoreReversedGraphics, Vector2 position, ISRRaycaster raycaster, BlockingObjects blockingObjects, LayerMask blockingMask,  List<RaycastResult> resultAppendList)
        {
            if (canvas == null)
                return;

            Camera cam = GetEventCamera(canvas);

            Vector2 pos;
            if (cam == null) //如果是 ScreenSpaceOverlay ，就必须看成 ScreenSpaceCamera 。
            {
                float w = Screen.width;
                float h = Screen.height;
                // Without a camera the position is normalized by screen size, e.g. (960, 540) on
                // 1920x1080 becomes (0.5, 0.5); anything outside 0..1 on either axis, such as
                // x=2000 giving about 1.04, ends the call with no results.
                pos = new Vector2(position.x / w, position.y / h); 
            }
            else
                pos = cam.ScreenToViewportPoint(position);  //这个方作用是  实现 screen 和 viewport 的点击信息转化。

            // 判断的是相机的视野近平面 和 远平面 的界面 ，既  0/0/1/1 和 1/1/9999999 
            if (pos.x < 0f || pos.x > 1f || pos.y < 0f || pos.y > 1f)
                return;


            // Stays float.MaxValue when no blocker is hit, so no graphic is cut off by distance.
            float hitDistance = float.MaxValue;

            // Without a camera the ray keeps its default value; distances are then forced to 0
            // below, so only GetPoint(0) reads it.
            Ray ray = new Ray();
            if (cam != null)
                ray = cam.ScreenPointToRay(position);
            // Blocking is tested only for non-overlay canvases and only when the target asks for
            // some kind of blocker.
            if (canvas.renderMode != RenderMode.ScreenSpaceOverlay && blockingObjects != BlockingObjects.None)
            {
                float maxDistance = 100;

                // The blocking range is the camera's clip depth, e.g. near 0.3 and far 1000 give
                // 999.7; without a camera it stays 100.
                if (cam != null)
                    maxDistance = cam.farClipPlane - cam.nearClipPlane;

                // sr 这个世界空间中的Canvas 会因为 ui.box.collider 影响射线检测 导致 交通工具上的UI 被射线里的不到 。
                if (blockingObjects == BlockingObjects.ThreeD || blockingObjects == BlockingObjects.All)
                {
                    RaycastHit hit;
                    if (Physics.Raycast(ray, out hit, maxDistance, blockingMask)) //是用 Physics 来检测碰撞信息。
                    {
                        hitDistance = hit.distance;
                    }
                }

                if (blockingObjects == BlockingObjects.TwoD || blockingObjects == BlockingObjects.All)
                {
                    // Physics2D reports the hit as a fraction of maxDistance, e.g. 0.25 of 999.7
                    // is about 249.9; with All this test runs second, so a 2D hit replaces any 3D
                    // distance, even a smaller one.
                    RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, maxDistance, blockingMask);

                    if (hit.collider != null)
                    {
                        hitDistance = hit.fraction * maxDistance;
                    }
                }
            }

            // m_RaycastResults is a scratch list reused across calls, so it is cleared before the
            // static Raycast appends this canvas's hits, highest depth first.
            m_RaycastResults.Clear();
            Raycast(canvas, cam, position, m_RaycastResults);

            for (var index = 0; index < m_RaycastResults.Count; index++)
            {
                GameObject go = m_RaycastResults[index].gameObject;
                bool appendGraphic = true;

                // Reversed graphics are judged by rotation: against world forward when there is no
                // camera, else against the camera's forward; a dot of 0 or less, such as a graphic
                // turned 180 degrees, drops it.
                if (ignoreReversedGraphics)
                {
                    if (cam == null)
                    {
                        // If we dont have a camera we know that we should always be facing forward
                        Vector3 dir = go.transform.rotation * Vector3.forward;
                        appendGraphic = Vector3.Dot(Vector3.forward, dir) > 0;
                    }
                    else
                    {
                        // If we have a camera compare the direction against the cameras forward.
                        Vector3 camNormal = cam.transform.rotation * Vector3.forward;
                        Vector3 dir = go.transform.rotation * Vector3.forward;
                        appendGraphic = Vector3.Dot(camNormal, dir) > 0;
                    }
                }

                if (appendGraphic)
                {
                    float distance = 0;

                    // Overlay canvases and camera-less casts get distance 0, so only a blocker at
                    // distance 0 or less can hide them.
                    if (cam == null || canvas.renderMode == RenderMode.ScreenSpaceOverlay)
                        distance = 0;
                    else
                    {
                        Transform trans = go.transform;
                        // Ray-plane intersection t = dot(n, p - o) / dot(n, d): a graphic at z=5
                        // facing +z, with the camera at the origin looking along +z, gives t = 5.
                        Vector3 transForward = trans.forward;
                        // http://geomalgorithms.com/a06-_intersect-2.html
                        distance = (Vector3.Dot(transForward, trans.position - ray.origin) / Vector3.Dot(transForward, ray.direction));
                        
                        // Check to see if the go is behind the camera.
                        if (distance < 0)
                            continue;
                    }

                    // A blocker nearer than the graphic hides it: with hitDistance 3 a graphic at
                    // 5 is skipped, and one at exactly 3 is skipped too.
                    if (distance >= hitDistance)
                        continue;

                    // index is the append list's size before the add, so entries from several
                    // canvases keep counting upward; depth comes from the hit graphic and the
                    // sorting fields from the canvas.
                    var castResult = new RaycastResult
                    {
                        gameObject = go,
                        module = raycaster.raycaster,
                        distance = distance,
                        worldPosition = ray.GetPoint(distance),
                        screenPosition = position,
                        index = resultAppendList.Count,
                        depth = m_RaycastResults[index].depth,
                        sortingLayer = canvas.sortingLayerID,
                        sortingOrder = canvas.sortingOrder
                    };

                    resultAppendList.Add(castResult);
                }
            }
        }

        //一下两个系列的原型都在 GraphicRegistry.Raycast  graphic.Raycast

        

        private static void Raycast(Canvas canvas, Camera eventCamera, Vector2 pointerPosition, List<Graphic> results)
        {
            // Collects every drawn, raycastable graphic on the canvas whose rectangle contains the
            // pointer and whose own Raycast accepts it, then copies them into results from highest
            // depth to lowest.
            var foundGraphics = GraphicRegistry.GetGraphicsForCanvas(canvas);
            for (int i = 0; i < foundGraphics.Count; ++i)
            {
                Graphic graphic = foundGraphics[i];

                // -1 means it hasn't been processed by the canvas, which means it isn't actually drawn
                if (graphic.depth == -1 || !graphic.raycastTarget)
                    continue;

                // Each graphic that misses the rectangle is logged before being skipped.
                if (!RectTransformUtility.RectangleContainsScreenPoint(graphic.rectTransform, pointerPosition, eventCamera))
                {
                    Debug.Log(" not complet");
                    continue;
                }


                if (graphic.Raycast(pointerPosition, eventCamera))
                {
                    s_SortedGraphics.Add(graphic);  //找出符合UI loction上面 的UI 添加进入 s_SortedGraphics
                }
            }         

            // Comparing g2 to g1 sorts by descending depth, so the topmost graphic comes first,
            // e.g. depths 3, 7, 5 end up 7, 5, 3.
            s_SortedGraphics.Sort((g1, g2) => g2.depth.CompareTo(g1.depth));
            for (int i = 0; i < s_SortedGraphics.Count; i++)
            {
                results.Add(s_SortedGraphics[i]);  // s_SortedGraphics 排序得到消息的对象 并且 
            }

            // Clearing leaves the static buffer empty for the next call; results is only appended
            // to, so the caller must clear it first.
            s_SortedGraphics.Clear();
        }
        /// <summary>
        /// Static, so it is one scratch list shared by every manager; it holds graphics only during
        /// a single Raycast call.
        /// </summary>
        static readonly List<Graphic> s_SortedGraphics = new List<Graphic>();
    }
}
