/*
 * Shows a web view's texture on a 3D plane mesh and turns mouse input into page pixel coordinates.
 * Awake caches the MeshRenderer and mesh, and Render copies webView.Texture onto the material once
 * the page is loaded. The mouse overrides raycast from Camera.main to check that the pointer is
 * over this object's collider. MappingToPlanePosition then projects the pointer's point on the
 * plane onto two mesh edges and scales those distances to Width and Height before the inherited
 * Send helpers deliver them.
 */
using UnityEngine;

namespace CEF
{
    [RequireComponent(typeof(Plane))]
    class SymeVanUIPlane : SymeVanContent
    {
        private Mesh _mesh;
        private MeshRenderer _renderer;

        private void Awake()
        {
            _renderer = GetComponent<MeshRenderer>();
            MeshFilter planeFilter = GetComponent<MeshFilter>();
            if (planeFilter != null)
            {
                _mesh = planeFilter.mesh;
            }
            if (_renderer != null)
            {
                // Reading material gives this renderer its own copy; the -1 x scale mirrors the
                // texture horizontally.
                _renderer.material.mainTextureScale = new Vector2(-1, 1);
            }
        }

        public override void Render()
        {
            if (_renderer == null || webView == null || !webView.IsLoaded)
                return;
            _renderer.material.mainTexture = webView.Texture;
            if (_renderer.material.mainTexture != null)
            {
                // Point filtering keeps page pixels sharp instead of blending neighbours.
                _renderer.material.mainTexture.filterMode = FilterMode.Point;
            }
        }

        public override bool IsMousePositionInRectangle()
        {
            return IsScreenPositionOnPlaneValid(Input.mousePosition);
        }

        protected override void OnMouseKeyDown()
        {
            Vector2 mouseUV = Vector2.zero;
            if (IsScreenPositionOnPlaneValid(Input.mousePosition))
            {
                // A press counts only over this plane's collider, but a flag left set by an
                // earlier press also lets it through; lastMousePosition then seeds move tracking.
                bMouseDownValid = true;
                mouseUV = MappingToPlanePosition();
            }
            if (!bMouseDownValid) return;

            lastMousePosition = Input.mousePosition;
            SendMouseKeyEvent((int)mouseUV.x, (int)mouseUV.y, GetMouseButton(), false, 1);
        }

        protected override void OnMouseKeyUp()
        {
            Vector2 mouseUV = Vector2.zero;
            if (IsScreenPositionOnPlaneValid(Input.mousePosition))
            {
                mouseUV = MappingToPlanePosition();
            }

            // Release is always sent, at (0,0) when off the plane, and clears the press state.
            bMouseDownValid = false;
            lastMousePosition = Vector3.zero;
            SendMouseKeyEvent((int)mouseUV.x, (int)mouseUV.y, GetMouseButton(), true, 1);
        }
        protected override void OnMouseKeyMoving()
        {
            // Skips frames where the pointer has not moved.
            if (lastMousePosition == Input.mousePosition) return;

            lastMousePosition = Input.mousePosition;

            Vector2 mouseUV = MappingToPlanePosition();

            SendMouseMoveEvent((int)mouseUV.x, (int)mouseUV.y);
        }

        protected override void OnMouseWheelEvents()
        {
            if (Input.mouseScrollDelta == Vector2.zero)
            {
                return;
            }
            Vector2 mouseUV = Vector2.zero;
            if (IsScreenPositionOnPlaneValid(Input.mousePosition))
            {
                mouseUV = MappingToPlanePosition();
            }

            // The scroll delta is multiplied by wheelScaletor and sent at (0,0) when the pointer
            // is off the plane.
            SendMouseWheelEvent((int)mouseUV.x, (int)mouseUV.y, Input.mouseScrollDelta * wheelScaletor);
        }

        private Vector2 MappingToPlanePosition()
        {
            Vector3[] meshWorldCorners = MeshWorldCorners(_mesh, transform);//三角片顶点的世界坐标，顺序是左上角、右上角、右下角、左下角，顶点数是4，不依赖相机
            // A zero-length edge would divide by zero below, so (0,0) is returned instead.
            if (meshWorldCorners[1] == meshWorldCorners[0] || meshWorldCorners[3] == meshWorldCorners[0])
            {
                return Vector2.zero;
            }
            Vector3 screenPointPos = ScreenPointToWorldPoint(Input.mousePosition, transform);//需要相机用来获取屏幕上某点的世界坐标
            // 投影点 = 起点+（点-起点） 在 （终点-起点）方向的投影
            //Vector3.Project(投影向量， 方向向量)
            Vector3 x = meshWorldCorners[0] + Vector3.Project(screenPointPos - meshWorldCorners[0], meshWorldCorners[1] - meshWorldCorners[0]);
            Vector3 y = meshWorldCorners[0] + Vector3.Project(screenPointPos - meshWorldCorners[0], meshWorldCorners[3] - meshWorldCorners[0]);

            // 乘以scale
            float mapX = Vector3.Distance(x, meshWorldCorners[0]) * Width / Vector3.Distance(meshWorldCorners[1], meshWorldCorners[0]);
            float mapY = Vector3.Distance(y, meshWorldCorners[0]) * Height / Vector3.Distance(meshWorldCorners[3], meshWorldCorners[0]);
            return new Vector2(mapX, mapY);
        }

        //获取模型的局部坐标，顺序是左上角、右上角、右下角、左下角，不依赖相机
        static public Vector3[] MeshLocalCorners(Mesh mesh)
        {
            // Slots are filled from vertex indices 0, 10, 110 and the last one; all other vertices
            // are ignored, and a slot whose index does not exist stays Vector3.zero.
            Vector3[] ret = new Vector3[4];
            Vector3[] vertices = mesh.vertices;
            for (int i = 0; i < vertices.Length; ++i)
            {
                if (i == 0)
                {
                    ret[1] = vertices[i];
                }
                else if (i == 10)
                {
                    ret[0] = vertices[i];
                }
                else if (i == 110)
                {
                    ret[2] = vertices[i];
                }
                else if (i == vertices.Length - 1)
                {
                    ret[3] = vertices[i];
                }
            }

            return ret;
        }

        // 获取世界坐标,本LocalCorners顺序不要和之前求出来的LocalCorners搞混了，下面直接参照，所以跟上面的顺序有所区别
        private Vector3[] MeshWorldCorners(Mesh mesh, Transform trans)
        {
            Vector3[] meshLocalCorners = MeshLocalCorners(mesh);
            return LocalCornersToWorldCorners(meshLocalCorners, trans);
        }

        // 局部坐标转世界坐标
        private Vector3[] LocalCornersToWorldCorners(Vector3[] localCorners, Transform trans)
        {
            Vector3[] ret = new Vector3[4];
            for (int i = 0; i < localCorners.Length; ++i)
            {
                // TransformPoint applies position, rotation and scale.
                ret[i] = trans.TransformPoint(localCorners[i]);
            }
            return ret;
        }

        //根据触碰点的屏幕坐标获得该点投射到模型平面的世界坐标和局部坐标（模型的轴心点和transform.position重合才行）
        private Vector3 ScreenPointToWorldPoint(Vector3 screenPos, Transform trans)
        {
            Vector3 pointOnPlane = Vector3.zero;
            // The plane passes through the object's position with its up axis as the normal; a ray
            // parallel to it or pointing away fails Raycast and yields Vector3.zero.
            Plane plane = new Plane(trans.up, trans.position);
            float distance = 0.0f;
            Ray ray = Camera.main.ScreenPointToRay(screenPos);
            if (plane.Raycast(ray, out distance))
            {
                pointOnPlane = ray.GetPoint(distance);
            }
            return pointOnPlane;
        }

        private bool IsScreenPositionOnPlaneValid(Vector3 screenPos)
        {
            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(screenPos);
           // Only the first collider within 1000 units counts, so any collider in front of the
           // plane hides it.
           return Physics.Raycast(ray, out hit, 1000) && hit.collider.transform == transform;
        }

        private Vector2 ScreenPositionToUV(Vector3 screenPos)
        {
            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(screenPos);
            if (Physics.Raycast(ray, out hit, 1000))
            {
                return new Vector2(hit.textureCoord.x, hit.textureCoord.y);
            }
            return Vector2.zero;
        }
    }
}
