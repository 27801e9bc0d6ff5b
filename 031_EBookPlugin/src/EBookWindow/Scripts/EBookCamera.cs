/*
 * Hands out Unity cameras by role, finding an existing one through its scene tag and otherwise
 * building one with fixed settings. Get switches on the role, and each missing role other than
 * Main goes to its own Create helper, which sets the layer mask, projection, size and draw depth.
 * The created cameras stack by depth: WebPlayer 1, UI 2, Paint 3, AI 4 and Model 10. All but Model
 * clear nothing, so each draws over whatever cameras with lower depth rendered before it.
 */
using EBookPlugin;
using UnityEngine;

namespace EBookWindow.Scripts
{
    /// <summary>
    /// 相机
    /// </summary>
    public class EBookCamera
    {
        /// <summary>
        /// Created on first read of Instance and kept for the process; the class holds no other
        /// state, so the instance only groups the lookups.
        /// </summary>
        private static EBookCamera _instance;
        public static EBookCamera Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new EBookCamera();
                }
                return _instance;
            }
        }
        /// <summary>
        /// 根据tag获取相机
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public Camera Get(CameraType type)
        {
            Camera camera = null;
            switch (type)
            {
                case CameraType.Main:
                    // FindWithTag only sees active objects, so a deactivated camera object counts
                    // as missing and a second one is built.
                    GameObject mainGo = GameObject.FindWithTag("MainCamera");
                    if (mainGo)
                    {
                        camera = mainGo.GetComponent<Camera>();
                    }
                    break;
                case CameraType.UI:
                    GameObject uiGo = GameObject.FindWithTag("UICamera");
                    if (uiGo)
                    {
                        camera = uiGo.GetComponent<Camera>();
                    }
                    else
                    {
                        // On this branch uiGo is null; the helper makes a fresh object and returns
                        // its camera.
                        camera = CreateUICamera(uiGo, camera);
                    }

                    break;
                case CameraType.Book:
                    GameObject bookGo = GameObject.FindWithTag("BookCamera");
                    if (bookGo)
                    {
                        camera = bookGo.GetComponent<Camera>();
                    }
                    else
                    {
                        camera = CreateBookCamera(bookGo, camera);
                    }

                    break;
                case CameraType.WebPlayer:
                    GameObject webPlayerGo = GameObject.FindWithTag("WebPlayerCamera");
                    if (webPlayerGo)
                    {
                        camera = webPlayerGo.GetComponent<Camera>();
                    }
                    else
                    {
                        camera = CreateWebPlayerCamera(webPlayerGo, camera);
                    }
                    break;
                case CameraType.AI:
                    GameObject aiGo = GameObject.FindWithTag("AICamera");
                    if (aiGo)
                    {
                        camera = aiGo.GetComponent<Camera>();
                    }
                    else
                    {
                        camera = CreateAICamera(aiGo, camera);
                    }
                    break;
                case CameraType.Model:
                    GameObject modelCameraGo = GameObject.FindWithTag("ModelCamera");
                    if (modelCameraGo)
                    {
                        camera = modelCameraGo.GetComponent<Camera>();
                    }
                    else
                    {
                        camera = CreateModelCamera(modelCameraGo, camera);
                    }
                    break;
                case CameraType.Paint:
                    GameObject paintCameraGo = GameObject.FindWithTag("PaintCamera");
                    if (paintCameraGo)
                    {
                        camera = paintCameraGo.GetComponent<Camera>();
                    }
                    else
                    {
                        camera = CreatePaintCamera(paintCameraGo, camera);
                    }
                    break;
            }

            return camera;
        }

        /// <summary>
        /// 创建ui相机
        /// </summary>
        /// <param name="ui"></param>
        /// <param name="camera"></param>
        /// <returns></returns>
        private Camera CreateUICamera(GameObject ui, Camera camera)
        {
            // Passing typeof(Camera) to the constructor adds the component at creation, so the
            // GetComponent call below always finds it.
            ui = new GameObject("UICamera", typeof(Camera));
            // Putting the camera object on the UI layer keeps it inside its own culling mask, the
            // same layer the UI it draws lives on.
            ui.layer = EBookLayer.uiLayer;
            camera = ui.GetComponent<Camera>();
            //不清除任何缓存
            camera.clearFlags = CameraClearFlags.Nothing;
            // Unity raises an error when assigning a tag the project has not defined, so every tag
            // used here must exist in the tag list.
            ui.tag = "UICamera";
            camera.cullingMask = EBookLayer.uiLayerMask;
            camera.orthographic = true;
            // Orthographic size is half the visible height, so this view spans 800 world units top
            // to bottom.
            camera.orthographicSize = 400f;
            // Depth 2 renders after the WebPlayer camera at depth 1, so UI is drawn over web
            // player output that shares the same layer mask.
            camera.depth = 2f;
            return camera;
        }
        /// <summary>
        /// 创建book相机
        /// </summary>
        /// <param name="book"></param>
        /// <param name="camera"></param>
        /// <returns></returns>
        private Camera CreateBookCamera(GameObject book, Camera camera)
        {
            // The object keeps the default layer and depth; only the culling mask ties it to the
            // book canvas layer.
            book = new GameObject("BookCamera", typeof(Camera));
            camera = book.GetComponent<Camera>();
            //不清除任何缓存
            camera.clearFlags = CameraClearFlags.Nothing;
            book.tag = "BookCamera";
            camera.cullingMask = EBookLayer.bookCanvasLayerMask;
            //设置是不是正交摄像机（projection设置为Orthographic）。
            camera.orthographic = true;
            // Shows a 200-unit-tall slice of the book canvas layer.
            camera.orthographicSize = 100f;
            return camera;
        }
        /// <summary>
        /// 创建web播放器相机
        /// </summary>
        /// <param name="webPlayer"></param>
        /// <param name="camera"></param>
        /// <returns></returns>
        private Camera CreateWebPlayerCamera(GameObject webPlayer, Camera camera)
        {
            webPlayer = new GameObject("WebPlayerCamera", typeof(Camera));
            webPlayer.layer = EBookLayer.uiLayer;
            camera = webPlayer.GetComponent<Camera>();
            //不清除任何缓存
            camera.clearFlags = CameraClearFlags.Nothing;
            webPlayer.tag = "WebPlayerCamera";
            camera.cullingMask = EBookLayer.uiLayerMask;
            camera.orthographic = true;
            camera.orthographicSize = 400f;
            // Lower depth than the UI camera, so with the same mask it draws first and the UI
            // camera paints over it.
            camera.depth = 1f;
            return camera;
        }

        /// <summary>
        /// 创建AI相机
        /// </summary>
        /// <param name="ai"></param>
        /// <param name="camera"></param>
        /// <returns></returns>
        private Camera CreateAICamera(GameObject ai, Camera camera)
        {
            ai = new GameObject("AICamera", typeof(Camera));
            camera = ai.GetComponent<Camera>();
            //不清除任何缓存
            camera.clearFlags = CameraClearFlags.Nothing;
            ai.tag = "AICamera";
            // Renders the default layer, so scene objects on that layer show up in this view as
            // well.
            camera.cullingMask = EBookLayer.defaultLayerMask;
            camera.orthographic = true;
            // A size of 0.5 gives a view one world unit tall, framing small objects close to the
            // camera.
            camera.orthographicSize = 0.5f;
            camera.depth = 4f;
            // A rect from (0,0) to (1,1) fills the whole screen.
            camera.rect = new Rect(Vector2.zero, Vector2.one);
            //添加直接光
            var l = new GameObject("Directional light", typeof(Light));
            var light = l.GetComponent<Light>();
            // A light grey at 0.9 per channel, slightly dimmer than white.
            light.color = new Color(0.9f, 0.9f, 0.9f, 1f);
            light.type = LightType.Directional;
            l.transform.SetParent(ai.transform);
            l.transform.localPosition = Vector3.zero;
            l.transform.localRotation = Quaternion.identity;
            l.transform.localScale = Vector3.one;
            return camera;
        }

        /// <summary>
        /// 创建Model相机
        /// </summary>
        /// <param name="modelCamera"></param>
        /// <param name="camera"></param>
        /// <returns></returns>
        private Camera CreateModelCamera(GameObject modelCamera, Camera camera)
        {
            modelCamera = new GameObject("ModelCamera", typeof(Camera));
            camera = modelCamera.GetComponent<Camera>();
            //只清除深度缓存
            camera.clearFlags = CameraClearFlags.Depth;
            modelCamera.tag = "ModelCamera";
            // Orthographic is left off here, so this is the one created camera with perspective
            // projection.
            camera.cullingMask = EBookLayer.book3DModelLayerMask;
            camera.depth = 10f;
            // A near plane of 0.01 lets models very close to the camera stay visible instead of
            // being clipped.
            camera.nearClipPlane = 0.01f;
            return camera;
        }

        /// <summary>
        /// 创建画板相机
        /// </summary>
        /// <param name="paintCamera"></param>
        /// <param name="camera"></param>
        /// <returns></returns>
        private Camera CreatePaintCamera(GameObject paintCamera, Camera camera)
        {
            paintCamera = new GameObject("PaintCamera", typeof(Camera));
            camera = paintCamera.GetComponent<Camera>();
            //不清除任何缓存
            camera.clearFlags = CameraClearFlags.Nothing;
            paintCamera.tag = "PaintCamera";
            camera.cullingMask = EBookLayer.paintPanelLayerMask;
            camera.orthographic = true;
            // A 4-unit-tall orthographic view of the paint panel layer, drawn after UI at depth 2
            // and before AI at depth 4.
            camera.orthographicSize = 2f;
            camera.depth = 3f;
            return camera;
        }
    }
}
