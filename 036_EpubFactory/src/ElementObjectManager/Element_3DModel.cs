/*
 * Shows a 3D model inside a UI element by rendering it off-screen. Each instance makes its own
 * perspective camera that sees only the Book3DModel layer and draws into a 512 by 512 temporary
 * RenderTexture shown on a child RawImage. Init builds the camera and texture, then asks the
 * resource loader for the model asynchronously. InitModel places the copy in front of that camera
 * at a distance taken from its bounds. A static counter read in Awake keeps instances apart,
 * Refresh fits the RawImage to the container, and OnDestroy releases the model, texture and
 * camera.
 */
using EpubFactory;
using EpubFactory.Scripts.ResLoader;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ElementObjectManager
{
    //因为安卓平台不支持3D模型，用RenderTexture方案解决，最后渲染的时候用的是RawImage
    [ElementPrefab("EPubFactory/Element_3DModel")]
    public class Element_3DModel : ElementBase
    {
        //load model
        [Element("type")]
        public string mType;

        /// <summary>
        /// Resource address passed to the loader and reported on click.
        /// </summary>
        [Element("src")]
        public string mUrl;

        [Element("param")]
        public string mParam;

        /// <summary>
        /// Camera names are this prefix plus the static counter as it stands at Init.
        /// </summary>
        const string CameraName = "3DModelCamera";
        /// <summary>
        /// Shared by all instances; counts how many have run Awake.
        /// </summary>
        static int index;
        private RawImage mRawImage;
        private RectTransform mRectTransform;
        private GameObject mModelGo;
        private Camera mCameraTemp;

        /// <summary>
        /// 模型所在层
        /// </summary>
        private string mLayerName = "Book3DModel";

        /// <summary>
        /// Pixel size of the RenderTexture the camera draws into, together with mHeight.
        /// </summary>
        private float mWidth = 512;

        private float mHeight = 512;

        //摄像机在Y轴的偏移，用于确保多个模型同时显示的时候，不会处于摄像机的同一视角
        private float mCameraSpacingX = -5000;

        /// <summary>
        /// Multiplied by the instance number in Awake, giving 0, 5, 10 and so on for the first,
        /// second and third instances.
        /// </summary>
        private float mCameraSpacingY = 5;

        /// <summary>
        /// Reads the counter before incrementing it, so the first instance keeps Y at 0. Example:
        /// the third instance sees index 2, gets Y 10 and leaves index at 3.
        /// </summary>
        void Awake()
        {
            mCameraSpacingY *= index;
            index++;
        }

        /// <summary>
        /// The texture is detached from the camera before ReleaseTemporary returns it to the pool.
        /// </summary>
        void OnDestroy()
        {
            if (mModelGo)
                Destroy(mModelGo);

            if (mCameraTemp)
            {
                var rt = mCameraTemp.targetTexture;
                mCameraTemp.targetTexture = null;
                if (rt)
                    RenderTexture.ReleaseTemporary(rt);
                Destroy(mCameraTemp);
            }
        }


        /// <summary>
        /// The camera name uses the counter after this instance's own Awake increment, so the first
        /// instance's camera is 3DModelCamera1. Without a RawImage child the camera is still made,
        /// but no texture is attached.
        /// </summary>
        public override void Init()
        {
            mCameraTemp = CreateCamera(CameraName + index);
            mRawImage = transform.GetComponentInChildren<RawImage>();
            if (mRawImage && mCameraTemp)
            {
                mRawImage.texture = Attach(mCameraTemp);
                mRectTransform = mRawImage.GetComponent<RectTransform>();
            }

            var resType = GetType();
            // An unrecognised type attribute stops here, after the camera exists, and no model is
            // loaded.
            if (resType == ResLoader.ResType.NONE)
            {
                Debug.LogError("3DModel type is Error!");
                return;
            }

            // The callback can arrive after Init returns; a null result, a model already made or
            // an element destroyed meanwhile ends it without creating a model.
            ResLoader.GetInstance().GetRes<GameObject>(mUrl, resType, (go) =>
            {
                if (go == null)
                {
                    Debug.LogError("GetGameObject is null!");
                    return;
                }

                if (mModelGo != null || this == null)
                    return;

                mModelGo = Instantiate(go);
                InitModel(mModelGo);
            });
        }

        /// <summary>
        /// Resizes only after Init has found the RawImage.
        /// </summary>
        public override void Refresh(float width, float height)
        {
            base.Refresh(width, height);
            if (mRectTransform == null)
                return;

            if (mRawImage && mRawImage.texture)
            {
                mRectTransform.sizeDelta = Resize(mRawImage.texture);
            }
        }

        /// <summary>
        /// Zero until Init has found the RawImage; after that, the RawImage's current rect height.
        /// </summary>
        public override float GetHeight()
        {
            if (mRawImage == null)
                return 0;

            if (mRectTransform == null)
                return 0;

            return mRectTransform.rect.height;
        }

        /// <summary>
        /// Maps the case-sensitive type attribute to a loader category; any other value, null
        /// included, gives NONE. This method hides object.GetType inside the class, so the
        /// GetType() call in Init reaches it.
        /// </summary>
        private ResLoader.ResType GetType()
        {
            var type = ResLoader.ResType.NONE;
            switch (this.mType)
            {
                case "animal":
                    type = ResLoader.ResType.ANIMAL; break;
                case "avatar":
                    type = ResLoader.ResType.AVATAR; break;
                case "model":
                    type = ResLoader.ResType.MODEL; break;
                case "3dp":
                    type = ResLoader.ResType.PAGE; break;
            }
            return type;
        }

        /// <summary>
        /// Resets rotation and scale, moves the whole hierarchy onto the camera's layer, and puts
        /// the model at the camera's X and Y. The largest bounds extent sets the depth: a model
        /// sized 2 by 4 by 1 gives 4, and it ends up 5.2 units along Z, ahead of the camera, which
        /// looks along Z. The copy has no parent, so localPosition is its world position.
        /// </summary>
        private void InitModel(GameObject go)
        {
            float size = 1;
            go.transform.eulerAngles = Vector3.zero;
            go.transform.localScale = Vector3.one;
            SetModelLayer(go, mLayerName);
            go.transform.position = new Vector3(mCameraSpacingX, mCameraSpacingY);

            //通过脚本让模型转动
            go.AddComponent<TestRotate>();

            var bounds = GetBounds(go.transform);
            size = Mathf.Max(bounds.size.x, bounds.size.y, bounds.size.z);           //最大值
            //设置模型距离摄像机的位置
            go.transform.localPosition = new Vector3(mCameraSpacingX, mCameraSpacingY, size * 1.3f);
        }

        /// <summary>
        /// The camera sits at this instance's X and Y offsets and renders only the model layer over
        /// a white background.
        /// </summary>
        private Camera CreateCamera(string cameraName)
        {
            GameObject camera = new GameObject(cameraName, typeof(Camera))
            {
                transform = {
                                     position = new Vector3(mCameraSpacingX, mCameraSpacingY)
                                }
            };
            var newCamera = camera.GetComponent<Camera>();
            newCamera.cullingMask = 1 << LayerMask.NameToLayer(mLayerName);
            newCamera.clearFlags = CameraClearFlags.Color;
            newCamera.backgroundColor = Color.white;
            newCamera.orthographic = false;

            return newCamera;
        }

        /// <summary>
        /// The texture comes from Unity's temporary pool; OnDestroy gives it back.
        /// </summary>
        private RenderTexture Attach(Camera camera)
        {
            if (camera == null)
                return null;

            RenderTexture newRT = RenderTexture.GetTemporary((int)mWidth, (int)mHeight);
            camera.targetTexture = newRT;

            return newRT;
        }

        /// <summary>
        /// Sets the layer on the object and every descendant so the camera's culling mask sees each
        /// part.
        /// </summary>
        private void SetModelLayer(GameObject go, string layerName)
        {
            if (go == null)
                return;

            if (string.IsNullOrEmpty(layerName))
                return;

            go.layer = LayerMask.NameToLayer(layerName);
            foreach (Transform item in go.transform)
            {
                SetModelLayer(item.gameObject, layerName);
            }
        }

        /// <summary>
        /// Starts the bounds at the average of the renderer centers, or of the collider centers
        /// when there are no renderers, then grows them to enclose each one. Example: renderers
        /// centered at (0,0,0) and (2,0,0) start the bounds at (1,0,0). When the center and size
        /// both end up zero, a unit box at the object's position is used.
        /// </summary>
        private Bounds GetBounds(Transform transform)
        {
            if (transform == null)
            {
                Debug.Log("MultiObjBuilder: SceneObject is Empty.");
                return new Bounds();
            }

            var sumCenter = Vector3.zero;
            var root = transform;
            var renderers = GetBoundRenderers(root);
            foreach (var render in renderers)
                sumCenter += render.bounds.center;
            if (renderers.Length != 0)
                sumCenter /= renderers.Length;

            var bome = new Bounds(sumCenter, Vector3.zero);
            List<Collider> colliders = new List<Collider>();
            if (renderers.Length == 0)
                colliders.AddRange(transform.GetComponentsInChildren<Collider>());
            //没有渲染器的情况下，是囊括的是所有碰撞器
            if (colliders.Count > 0)
            {
                foreach (var item in colliders)
                {
                    sumCenter += item.bounds.center;
                }
                sumCenter = sumCenter / colliders.Count;
            }

            bome = new Bounds(sumCenter, Vector3.zero);
            foreach (var item in renderers)
            {
                bome.Encapsulate(item.bounds);
            }

            foreach (var item in colliders)
            {
                bome.Encapsulate(item.bounds);
            }

            if (bome.center == Vector3.zero && bome.size == Vector3.zero)
            {
                bome.center = transform.position;
                bome.size = Vector3.one;
            }

            return bome;
        }

        /// <summary>
        /// Returns all the renderers attached to an object or its descendents that are used to calculate the bounds of the camera view
        /// </summary>
        /// <param name="root">Object to calculate the bounds of</param>
        /// <returns>List of renderers used to get the bounds</returns>
        private Renderer[] GetBoundRenderers(Transform root)
        {
            // Particle system renderers, zero-size renderers and billboard renderers are left out,
            // so they do not stretch the bounds.
            var renderers = root.GetComponentsInChildren<Renderer>();

            List<Renderer> rendererList = new List<Renderer>();

            for (int i = 0; i < renderers.Length; i++)
            {
                if (renderers[i].GetComponent<ParticleSystem>() != null)
                    continue;
                if (renderers[i].bounds.size == Vector3.zero)
                    continue;
                if (renderers[i] is BillboardRenderer)
                    continue;

                rendererList.Add(renderers[i]);
            }

            renderers = rendererList.ToArray();
            return renderers;
        }


        /// <summary>
        /// 重设容器大小
        /// </summary>
        /// <param name="texture"></param>
        /// <returns></returns>
        public Vector2 Resize(Texture texture)
        {
            // A texture smaller than the container on both sides keeps its size; otherwise both
            // sides scale by the smaller ratio. Example: a 512 by 512 texture in a 300 by 800
            // container scales by 300/512 and becomes 300 by 300.
            if (texture == null)
                return Vector2.zero;

            var zoom = new Vector2(texture.width, texture.height);
            if (zoom.x < mContainerWidth && zoom.y < mContainerHeight)
                return zoom;

            float scaleWidth = mContainerWidth / zoom.x;
            float scaleHeight = mContainerHeight / zoom.y;
            float scaleMin = Mathf.Min(scaleWidth, scaleHeight);

            return new Vector2(zoom.x * scaleMin, zoom.y * scaleMin);
        }

        /// <summary>
        /// Every click is accepted and reported as a model selection carrying the resource address,
        /// without looking at the pointer position.
        /// </summary>
        public override bool OnPointerClick(Vector2 mousePos, out SelectedRectInfo info)
        {
            info = new SelectedRectInfo();
            info.Type = SelectedRectInfo.SelectedRectType.MODEL;
            info.Param = mUrl;
            return true;
        }

    }
}
