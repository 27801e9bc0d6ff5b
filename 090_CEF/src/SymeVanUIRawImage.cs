/*
 * Shows a browser view's texture in a Unity UI RawImage and turns mouse input over that image into
 * coordinates in the view's Width by Height space. Awake caches the RawImage, RectTransform and
 * enclosing Canvas that later calls rely on. Once the view has loaded, Render copies webView's
 * current texture on each call. The mouse hooks from SymeVanContent hit-test with an EventSystem
 * raycast, then map the pointer by one of two routes chosen by canvas render mode and camera: a
 * local-rectangle conversion, or a ray cast onto the image's plane.
 */
using System.Collections.Generic;
using BriteRix;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
namespace CEF
{
    [RequireComponent(typeof(RawImage))]
    internal class SymeVanUIRawImage : SymeVanContent, IPointerExitHandler
    {
        void Awake()
        {
            _imageRaw = GetComponent<RawImage>();

            // A negative height in uvRect samples the texture upside down, so it is drawn flipped
            // vertically.
            _imageRaw.uvRect = new Rect(0f, 0f, 1f, -1f);
            _rectTrans = GetComponent<RectTransform>();
            _canvas = GetCanvas();
        }
        public override Texture MainTexture
        {
            get
            {
                return _imageRaw.texture;
            }
        }
        /// <summary>
        /// Clears the shown texture after the base state is cleared. Only word-card content also
        /// hides the image, and Render enables it again once a texture arrives.
        /// </summary>
        protected override void ViewClear()
        {
            base.ViewClear();
            _imageRaw.texture = null;
            if (ContentType == ContentType.WordCard)
            {
                _imageRaw.enabled = false;
            }
        }
        public override bool IsValidTexture
        {
            get { return (_imageRaw != null && _imageRaw.texture != null); }
        }

        /// <summary>
        /// A ready word card hides the raw image; the next Render that finds a texture shows it
        /// again.
        /// </summary>
        protected override void OnWordcardLoadReady(bool set)
        {
            base.OnWordcardLoadReady(set);
            if (set)
            {
                _imageRaw.enabled = false;
            }
        }
        /// <summary>
        /// Walks up the hierarchy and returns the first ancestor that has a Canvas, caching it in
        /// _canvas. The object itself is checked only when it is the root, and a root without a
        /// Canvas yields null, so the next call walks again. Example: for Image under Panel under
        /// Canvas, Panel has no Canvas, so the walk moves up and stops at Canvas.
        /// </summary>
        private Canvas GetCanvas()
        {
            if (_canvas == null)
            {
                Transform transParent = transform;
                while (transParent != null)
                {
                    Transform transChild = transParent.parent;
                    if (transChild == null)
                    {
                        _canvas = transParent.gameObject.GetComponent<Canvas>();
                        break;
                    }
                    else
                    {
                        _canvas = transChild.gameObject.GetComponent<Canvas>();
                        if (_canvas != null)
                            break;
                        else
                            transParent = transChild;
                    }
                }
            }
            return _canvas;
        }

        public override void Render()
        {
            // Does nothing until the view reports loaded. After that it reassigns the texture on
            // every call, so whatever webView currently holds is shown.
            if (_imageRaw == null || webView == null || !webView.IsLoaded)
                return;
            _imageRaw.texture = webView.Texture;
            if (_imageRaw.texture != null)
            {
                if (_imageRaw.enabled == false)
                    _imageRaw.enabled = true;
                // Point filtering samples texels without blending neighbours, so pixels stay sharp
                // when the image is scaled.
                _imageRaw.texture.filterMode = FilterMode.Point;
            }
        }
        public override bool IsMousePositionInRectangle()
        {
            return IsScreenPointValidOnCanvas();
        }

        /// <summary>
        /// A press is forwarded only while bMouseDownValid is true. It is set here when the raycast
        /// hits this image and cleared by OnMouseKeyUp.
        /// </summary>
        protected override void OnMouseKeyDown()
        {
            Vector2 mousePosToWebCoord = Vector2.zero;
            if (IsScreenPointValidOnCanvas())
            {
                bMouseDownValid = true;
                mousePosToWebCoord = MousePositionToWebCoord();
            }
            if (!bMouseDownValid)
                return;
            lastMousePosition = Input.mousePosition;
            SendMouseKeyEvent((int)mousePosToWebCoord.x, (int)mousePosToWebCoord.y, GetMouseButton(),
                false, 1);
        }
        /// <summary>
        /// The release is always forwarded, at (0, 0) when the pointer is off the image, so a drag
        /// that ends outside still delivers the button release. Resetting lastMousePosition lets
        /// the next move be sent.
        /// </summary>
        protected override void OnMouseKeyUp()
        {
            Vector2 mousePosToWebCoord = Vector2.zero;
            if (IsScreenPointValidOnCanvas())
            {
                mousePosToWebCoord = MousePositionToWebCoord();
            }
            bMouseDownValid = false;
            lastMousePosition = Vector3.zero;
            SendMouseKeyEvent((int)mousePosToWebCoord.x, (int)mousePosToWebCoord.y, GetMouseButton(),
                true, 1);
        }

        protected override void OnMouseKeyMoving()
        {
            // Sends only when the pointer has moved since the last recorded position. It does no
            // hit test, so a mapped point can fall outside 0..Width or 0..Height while the pointer
            // is off the image.
            if (lastMousePosition == Input.mousePosition)
                return;
            lastMousePosition = Input.mousePosition;
            Vector2 mousePosToWebCoord = MousePositionToWebCoord();
            SendMouseMoveEvent((int)mousePosToWebCoord.x, (int)mousePosToWebCoord.y);
        }

        protected override void OnMouseWheelEvents()
        {
            // A zero scroll delta sends nothing. Otherwise the delta, multiplied by wheelScaletor,
            // is sent at the mapped point, or at (0, 0) when the pointer is not over this image.
            if (Input.mouseScrollDelta == Vector2.zero)
                return;
            Vector2 mousePosToWebCoord = Vector2.zero;
            if (IsScreenPointValidOnCanvas())
            {
                mousePosToWebCoord = MousePositionToWebCoord();
            }
            SendMouseWheelEvent((int)mousePosToWebCoord.x, (int)mousePosToWebCoord.y, Input.mouseScrollDelta * wheelScaletor);
        }
        /// <summary>
        /// World-space canvases and the case with no canvas project a ray onto the image's plane.
        /// Overlay and screen-space-camera canvases convert through the rectangle's local space,
        /// passing the canvas camera only for screen-space camera. The result is (0, 0) when a
        /// projecting route finds no camera.
        /// </summary>
        private Vector2 MousePositionToWebCoord()
        {
            Vector2 position = Vector2.zero;
            Canvas canvas = GetCanvas();
            if (canvas != null)
            {
                if (canvas.worldCamera == null)
                {
                    if (canvas.renderMode == RenderMode.WorldSpace)
                    {
                        // With no camera on this canvas, the ray is cast from the camera of a canvas
                        // object named "Canvas" if it has one, else from the main camera.
                        GameObject canvasObj = GameObject.Find("Canvas");

                        if (canvasObj == null && Camera.main == null)
                        {
                            Debug.Log("Cef MousePositionToWebCoord Error!!!!");
                            return position;
                        }
                        if (canvasObj != null)
                        {
                            Canvas namedCanvas = canvasObj.GetComponent<Canvas>();
                            if (namedCanvas != null && namedCanvas.worldCamera != null)
                            {
                                position = MappingMousePosToRawImagePos(Input.mousePosition, namedCanvas.worldCamera);
                                return position;
                            }
                        }
                        if (Camera.main != null)
                        {
                            position = MappingMousePosToRawImagePos(Input.mousePosition, Camera.main);
                        }
                    }
                    else
                    {
                        position = CanvasMousePositoionToBrowserCoord(Input.mousePosition, null);
                    }
                }
                else
                {
                    if (canvas.renderMode == RenderMode.WorldSpace)
                    {
                        position = MappingMousePosToRawImagePos(Input.mousePosition, canvas.worldCamera);
                    }
                    else if (canvas.renderMode == RenderMode.ScreenSpaceCamera)
                    {
                        position = CanvasMousePositoionToBrowserCoord(Input.mousePosition, canvas.worldCamera);
                    }
                    else
                    {
                        position = CanvasMousePositoionToBrowserCoord(Input.mousePosition, null);
                    }
                }
            }
            else if (Camera.main != null)
            {
                position = MappingMousePosToRawImagePos(Input.mousePosition, Camera.main);
            }
            return position;
        }
        /// <summary>
        /// True only when the topmost raycast hit under the mouse is this object, so any UI element
        /// drawn above the image blocks input. The event data and the result list are reused across
        /// calls.
        /// </summary>
        private bool IsScreenPointValidOnCanvas()
        {
            tempListRaycastResult.Clear();
            if (data == null)
            {
                data = new PointerEventData(EventSystem.current);
            }
            data.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            EventSystem.current.RaycastAll(data, tempListRaycastResult);
            if (tempListRaycastResult.Count > 0)
            {
                GameObject obj = tempListRaycastResult[0].gameObject;
                if (obj != null && obj == gameObject)
                {
                    return true;
                }
            }
            return false;
        }

        private Vector3[] GetWorldCorners()
        {
            var worldCorners = new Vector3[4];
            _rectTrans.GetWorldCorners(worldCorners);
            return worldCorners;
        }

        /// <summary>
        /// Intersects the camera ray through the screen point with the plane through trans.position
        /// facing along trans.forward. When the ray is parallel to the plane or points away from
        /// it, Raycast fails and the world origin is returned.
        /// </summary>
        private Vector3 ScreenPointToWorldPoint(Vector3 screenPos, Transform trans, Camera camera)
        {
            var result = Vector3.zero;
            var plane = new Plane(trans.forward, trans.position);
            var distance = 0f;
            Ray ray = camera.ScreenPointToRay(screenPos);
            if (plane.Raycast(ray, out distance))
            {
                result = ray.GetPoint(distance);
            }

            return result;
        }
        /// <summary>
        /// Local corners run bottom-left, top-left, top-right, bottom-right, so the size is corner
        /// 3 minus corner 0 in x and corner 1 minus corner 0 in y, truncated to int. A size under
        /// one unit returns (0, 0) instead of dividing by zero, and y is flipped to a top-left
        /// origin. Example: a 400 by 300 rectangle, a point 100 right and 75 up from its
        /// bottom-left, Width 800 and Height 600 give (200, 450).
        /// </summary>
        private Vector2 CanvasMousePositoionToBrowserCoord(Vector3 pos, Camera cam)
        {
            Vector3[] corners = new Vector3[4];
            _rectTrans.GetLocalCorners(corners);
            Vector2 localPos;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(_rectTrans, pos, cam, out localPos);
            int mouseX = (int)Mathf.Abs(corners[3].x - corners[0].x);
            int mouseY = (int)Mathf.Abs(corners[1].y - corners[0].y);
            if (mouseX == 0 || mouseY == 0)
                return Vector2.zero;
            float rateX = Mathf.Abs(localPos.x - corners[0].x) / mouseX;
            float rateY = Mathf.Abs(localPos.y - corners[0].y) / mouseY;

            return new Vector2(rateX * Width, (1.0f - rateY) * Height);
        }
        /// <summary>
        /// Projects the hit point from the top-left world corner onto the top edge and the left
        /// edge, then scales each distance by its edge length to Width or Height, giving a top-left
        /// origin with y pointing down. Example: a hit a quarter along and half down, with Width
        /// 800 and Height 600, gives (200, 300). Distances are unsigned, so points beyond the top
        /// or left edge mirror back inside.
        /// </summary>
        private Vector2 MappingMousePosToRawImagePos(Vector3 screenPos, Camera camera)
        {
            Vector3[] worldCorners = GetWorldCorners();
            var pos = ScreenPointToWorldPoint(screenPos, transform, camera);

            // from demonstration at https://answers.unity.com/questions/869955/how-to-find-the-2d-ui-position-of-a-3d-raycast-hi.html
            Vector3 widthPoint = worldCorners[1] + Vector3.Project((pos - worldCorners[1]), worldCorners[2] - worldCorners[1]);
            Vector3 heightPoint = worldCorners[1] + Vector3.Project((pos - worldCorners[1]), worldCorners[0] - worldCorners[1]);
            float posX = Vector3.Distance(widthPoint, worldCorners[1]) * Width / Vector3.Distance(worldCorners[2], worldCorners[1]);
            float posY = Vector3.Distance(heightPoint, worldCorners[1]) * Height / Vector3.Distance(worldCorners[0], worldCorners[1]);

            return new Vector2(posX, posY);
        }
        /// <summary>
        /// Leaving the image sets the system cursor back to the standard Win32 arrow.
        /// </summary>
        public void OnPointerExit(PointerEventData eventData)
        {
            HardCursor.SetCursor((int)HCursor.IDC_ARROW);
        }
        private RawImage _imageRaw = null;
        private RectTransform _rectTrans = null;
        private Canvas _canvas = null;
        private PointerEventData data;
        List<RaycastResult> tempListRaycastResult = new List<RaycastResult>();
    }
}
