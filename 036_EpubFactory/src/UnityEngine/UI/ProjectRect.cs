/*
 * Keeps a camera's viewport lined up with the screen area of a UI RectTransform, so content
 * rendered by that camera appears over the rect and can receive pointer input. ProjectRectMgr is a
 * lazily created singleton holding one ProjectRectInfo per rect, keyed by instance ID; a
 * persistent GameObject carries ProjectRectBehaviour, whose Update calls Process on every record
 * each frame. Process recomputes the rect's screen bounds when it moves or resizes, sets the
 * viewport from them, pans and zooms the camera when the rect runs off screen, and makes this the
 * canvas's worldCamera while the mouse is over the rect.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.UI
{
    public class ProjectRectBehaviour : MonoBehaviour
    {
        void Update()
        {
            ProjectRectMgr.GetInstance().Update();
        }
    }
    public class ProjectRectInfo
    {
        /// <summary>
        /// Screen-pixel bounds of the rect: min is its bottom-left corner and max its top-right,
        /// measured from the root canvas's bottom-left.
        /// </summary>
        private Vector2 min = Vector2.zero;
        private Vector2 max = Vector2.zero;

        private Vector2 rectSize;
        private Vector3 rectPos;

        public RectTransform targetRect;
        private RectTransform parentRect;
        private Camera targetCamera;
        /// <summary>
        /// True while the rect extends past the screen; the camera pose saved below is restored
        /// when it comes back.
        /// </summary>
        private bool isOutOfScope;

        private Vector3 cameraPos;
        private float cameraSize;
        private float cameraWidth;
        private float cameraHeight;
        private Rect cameraRect;
        private Canvas rootCanvas;

        private Vector2 canvasResolution;
        private Vector2 realSize;

        private Canvas epubCanvas;

        /// <summary>
        /// Stops early when the rect is null or has no Canvas above it, leaving the bounds at zero
        /// and the viewport unchanged.
        /// </summary>
        public ProjectRectInfo(RectTransform rect, Camera camera, Canvas canvas)
        {
            targetRect = rect;
            targetCamera = camera;
            epubCanvas = canvas;

            if (targetCamera != null)
            {
                cameraRect = targetCamera.rect;
            }

            if (targetRect == null)
            {
                return;
            }

            rootCanvas = targetRect.GetComponentInParent<Canvas>();
            if (rootCanvas == null)
            {
                return;
            }

            CanvasScaler scaler = rootCanvas.GetComponent<CanvasScaler>();
            if (scaler)
            {
                canvasResolution = scaler.referenceResolution;
            }
            parentRect = rootCanvas.GetComponent<RectTransform>();
            rectSize = targetRect.rect.size;

            DetermineRectSize();
            DetermineCameraRect();
        }

        /// <summary>
        /// 是否大小改变
        /// </summary>
        private bool IsRectChanged()
        {
            if (targetRect == null)
            {
                return false;
            }
            return targetRect.rect.size != rectSize;
        }

        /// <summary>
        /// 是否位置改变
        /// </summary>
        private bool IsRectMoved()
        {
            if (targetRect == null)
            {
                return false;
            }
            return targetRect.position != rectPos;
        }

        /// <summary>
        /// 获取控件的大小及最大最小形变量
        /// </summary>
        private void DetermineRectSize()
        {
            if (targetRect == null || parentRect == null)
            {
                return;
            }

            Vector3[] rectCorners = new Vector3[4];
            Vector3[] parentCorners = new Vector3[4];

            parentRect.GetWorldCorners(parentCorners);
            targetRect.GetWorldCorners(rectCorners);

            // World offsets from the canvas corner are divided by the canvas scale and scaled by
            // Screen.height over the reference height: with a 1080 reference, a 540-pixel screen
            // and scale 1, a 200-unit offset gives 100 pixels.
            min = (rectCorners[0] - parentCorners[0]) / parentRect.localScale.x / canvasResolution.y * Screen.height;
            max = (rectCorners[2] - parentCorners[0]) / parentRect.localScale.x / canvasResolution.y * Screen.height;

            // Size and position are cached so Process only recomputes after IsRectChanged or
            // IsRectMoved sees a difference.
            rectSize = targetRect.rect.size;
            realSize = rectSize / canvasResolution.y * Screen.height;
            rectPos = targetRect.position;
        }

        /// <summary>
        /// 设置相机视图
        /// </summary>
        private void DetermineCameraRect()
        {
            if (targetCamera == null)
            {
                return;
            }

            // Rect中数值为比例
            float x = min.x / Screen.width;
            float y = min.y / Screen.height;
            // Example: a 400-pixel-wide rect starting at x 200 on a 1600-pixel screen gives x
            // 0.125 and width 0.25.
            float width = realSize.x / Screen.width;
            float height = realSize.y / Screen.height;
            targetCamera.rect = new Rect(x, y, width, height);

            // 图片超出屏幕
            if (IsOutOfScope())
            {
                // The pose and view size are saved only on the transition into overflow, so each
                // later adjustment starts from the original pose.
                if (!isOutOfScope)
                {
                    isOutOfScope = true;
                    cameraPos = targetCamera.transform.localPosition;
                    cameraSize = targetCamera.orthographicSize;
                    cameraWidth = targetCamera.orthographicSize * 2f * targetCamera.aspect;
                    cameraHeight = targetCamera.orthographicSize * 2f;
                }
                OutsideOperation();
            }
            else
            {
                // Back on screen: restore the pose saved when the overflow began.
                if (isOutOfScope)
                {
                    isOutOfScope = false;
                    targetCamera.transform.localPosition = cameraPos;
                    targetCamera.orthographicSize = cameraSize;
                }
            }
        }

        /// <summary>
        /// 调整视角，解决超出屏幕部分控件无法显示
        /// </summary>
        private void OutsideOperation()
        {
            bool isMoved = false;
            if (min.x < 0 || max.x > Screen.width)
            {
                float negW = 0;
                float posW = 0;
                float dx;
                // Only one side overflowing sets negW or posW; when the rect overflows both left
                // and right, both stay 0 and dx is 0.
                if (min.x >= 0 || max.x <= Screen.width)
                {
                    if (min.x < 0)
                    {
                        negW = min.x;
                    }
                    if (max.x > Screen.width)
                    {
                        posW = max.x - Screen.width;
                    }
                }

                // Shifts the camera in proportion to the cut-off part: with realSize.x 400 and
                // min.x -100, dx is -cameraWidth/8, moving the camera right by an eighth of its
                // view width.
                dx = cameraWidth * (posW + negW) / realSize.x / 2;

                targetCamera.transform.localPosition = new Vector3(cameraPos.x - dx, cameraPos.y, cameraPos.z);
                isMoved = true;
            }
            
            if (min.y < 0 || max.y > Screen.height)
            {
                float negH = 0;
                float posH = 0;
                float dy;

                if (min.y < 0)
                {
                    negH = min.y;
                }

                if (max.y > Screen.height)
                {
                    posH = max.y - Screen.height;
                }

                // h is the cut-off share of the rect's height; above 1 the vertical step is
                // skipped and any horizontal shift stays.
                float h = (posH - negH) / realSize.y;
                if (h > 1)
                {
                    return;
                }

                float x = isMoved ? targetCamera.transform.localPosition.x : cameraPos.x;
                // Example: realSize.y 400 and min.y -100 give h 0.25, so the orthographic size
                // becomes 75% of the saved one and dy is -cameraHeight/8, raising the camera by an
                // eighth of its view height.
                targetCamera.orthographicSize = cameraHeight / 2 * (1 - System.Math.Abs(h));
                dy = cameraHeight * (posH + negH) / realSize.y / 2;
                targetCamera.transform.localPosition = new Vector3(x, cameraPos.y - dy, cameraPos.z);
            }
        }

        /// <summary>
        /// 鼠标是否进入控件区域
        /// </summary>
        private bool IsPointEnter()
        {
            Vector3 curMousePos = Input.mousePosition;

            // Strict comparison in screen pixels, so a mouse exactly on an edge counts as outside.
            if (curMousePos.x > min.x && curMousePos.x < max.x && curMousePos.y > min.y && curMousePos.y < max.y)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 产品形变是否超出屏幕
        /// </summary>
        private bool IsOutOfScope()
        {
            if (min.x < 0 || min.y < 0 || max.x > Screen.width || max.y > Screen.height)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// process info
        /// </summary>
        public void Process()
        {
            if (epubCanvas == null)
            {
                return;
            }

            if (IsRectChanged() || IsRectMoved())
            {
                DetermineRectSize();
                DetermineCameraRect();
            }

            if (IsPointEnter())
            {
                // With several records sharing a canvas, the last one processed that has the mouse
                // over it sets the camera.
                epubCanvas.worldCamera = targetCamera;
            }

            if (targetCamera)
            {
                // Runs every frame, so this camera keeps rendering to the screen even if a render
                // texture gets assigned to it.
                targetCamera.targetTexture = null;
            }
        }

        public void Destroy()
        {

        }
    }

    public class ProjectRectItem : MonoBehaviour
    {
        /// <summary>
        /// Destroying the rect's GameObject drops its record from the manager.
        /// </summary>
        void OnDestroy()
        {
            RectTransform rect = gameObject.GetComponent<RectTransform>();
            if (rect)
            {
                ProjectRectMgr.GetInstance().DelProjectRect(rect);
            }
        }
    }

    /// <summary>
    /// 平面投射形变矩形控件(用于解决UGUI控件在3D相机下无法点击响应的问题)
    /// </summary>
    public sealed class ProjectRectMgr
    {
        private static ProjectRectMgr mInstance;
        private Dictionary<int, ProjectRectInfo> mDicInfos = new Dictionary<int, ProjectRectInfo>();
        private ProjectRectBehaviour mScheduler;
        
        public static ProjectRectMgr GetInstance()
        {
            if (mInstance == null)
            {
                mInstance = new ProjectRectMgr();
            }
            return mInstance;
        }

        private ProjectRectMgr()
        {
            // The scheduler object survives scene loads, so Process keeps running for the
            // manager's lifetime.
            GameObject go = new GameObject("ProjectRectMgr");
            Object.DontDestroyOnLoad(go);
            mScheduler = go.AddComponent<ProjectRectBehaviour>();
        }

        /// <summary>
        /// 添加形变记录
        /// </summary>
        public void AddProjectRect(RectTransform target, Camera targetCamera, Canvas canvas)
        {
            // All three are required; adding the same rect again replaces its record, and a
            // ProjectRectItem is attached only once so destroying the rect cleans up.
            if (target == null || targetCamera == null || canvas == null)
            {
                return;
            }

            ProjectRectInfo info = new ProjectRectInfo(target, targetCamera, canvas);
            if (target.gameObject.GetComponent<ProjectRectItem>() == null)
            {
                target.gameObject.AddComponent<ProjectRectItem>();
            }
            mDicInfos[target.GetInstanceID()] = info;
            Debug.Log("Add mDicInfos:" + mDicInfos.Count);
        }

        /// <summary>
        /// 删除形变记录
        /// </summary>
        public void DelProjectRect(RectTransform target)
        {
            // Null or unknown rects are ignored, so the call from ProjectRectItem.OnDestroy after
            // a manual removal does nothing.
            if (target == null || !mDicInfos.ContainsKey(target.GetInstanceID()))
            {
                return;
            }

            ProjectRectInfo info = mDicInfos[target.GetInstanceID()];
            if (info != null)
            {
                info.Destroy();
            }

            ProjectRectItem item = target.gameObject.GetComponent<ProjectRectItem>();
            if (item != null)
            {
                Object.Destroy(item);
            }

            mDicInfos.Remove(target.GetInstanceID());
            Debug.Log("Del mDicInfos:" + mDicInfos.Count);
        }

        internal void Update()
        {
            foreach (ProjectRectInfo info in mDicInfos.Values)
            {
                info.Process();
            }
        }
    }
}
