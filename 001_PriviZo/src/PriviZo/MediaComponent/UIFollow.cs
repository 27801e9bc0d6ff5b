/*
 * Runs a singleton world-camera canvas for media UI. While enabled it subscribes to MediaModule's
 * mode events, turning the canvas camera on when edit or play mode starts and off when either
 * ends. Start points the canvas at the media camera and moves its plane 20 units further out.
 * ScreenAreaBounds turns the main camera's normalised rect into four pixel corners of the media
 * area.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace PriviZo.MediaComponent
{
    public class UIFollow : MonoBehaviour
    {

        /// <summary>
        /// Set in Awake, so the last UIFollow to wake becomes the instance.
        /// </summary>
        public static UIFollow Instance;

        public Canvas canvas;
        [HideInInspector] public Camera uiCamera;

        public RectTransform rect
        {
            get { return GetComponent<RectTransform>(); }
        }

        public Vector2[] ScreenAreaBounds
        {
            get
            {
                // Corners are index 2 bottom-left, 3 bottom-right, 0 top-left and 1 top-right, in
                // pixels. With rect x 0.25, y 0 on a 1920 by 1080 screen and an area of 960 by
                // 540, index 2 is (480, 0) and index 1 is (1440, 540). A new array is built on
                // each read, so the next get replaces any value given to the setter.
                Rect rect = MediaModule.Instance.MainCamFullRect;
                _screenAreaBounds = new Vector2[4];
                _screenAreaBounds[2] = new Vector2(rect.x * Screen.width, rect.y * Screen.height);
                _screenAreaBounds[3] = new Vector2(_screenAreaBounds[2].x + MediaModule.Instance.AreaWidth,
                    _screenAreaBounds[2].y);
                _screenAreaBounds[0] = new Vector2(_screenAreaBounds[2].x, _screenAreaBounds[2].y + MediaModule.Instance.AreaHeight);
                _screenAreaBounds[1] = new Vector2(_screenAreaBounds[2].x + MediaModule.Instance.AreaWidth,
                    _screenAreaBounds[2].y + MediaModule.Instance.AreaHeight);

                return _screenAreaBounds;
            }
            set { _screenAreaBounds = value; }
        }

        void Awake()
        {
            Instance = this;
        }

        // Use this for initialization
        void Start()
        {
            canvas = GetComponent<Canvas>();
            canvas.worldCamera = MediaResources.MediaCamera;
            // Adds 20 to whatever plane distance the inspector set.
            canvas.planeDistance += 20;
            this.uiCamera = this.canvas.worldCamera;
            StartCoroutine(WaitCheck());
        }

        IEnumerator WaitCheck()
        {
            yield return new WaitForEndOfFrame();
        }

        void OnEnable()
        {
            // Added here and removed in OnDisable, so a disabled canvas reacts to no mode changes;
            // MediaModule.Instance must exist before this object is enabled.
            MediaModule.Instance.OnEnterEditEvent.AddListener(OnShowCamera);
            MediaModule.Instance.OnExitEditEvent.AddListener(OnHideCamera);

            MediaModule.Instance.OnEnterPlayEvent.AddListener(OnShowCamera);
            MediaModule.Instance.OnExitPlayEvent.AddListener(OnHideCamera);
        }

        void OnDisable()
        {
            MediaModule.Instance.OnEnterEditEvent.RemoveListener(OnShowCamera);
            MediaModule.Instance.OnExitEditEvent.RemoveListener(OnHideCamera);

            MediaModule.Instance.OnEnterPlayEvent.RemoveListener(OnShowCamera);
            MediaModule.Instance.OnExitPlayEvent.RemoveListener(OnHideCamera);
        }

        private void OnShowCamera()
        {
            if (canvas != null)
            {
                AppUtility.SetActive(canvas.worldCamera, true);
            }
        }

        private void OnHideCamera()
        {
            if (canvas != null)
            {
                AppUtility.SetActive(canvas.worldCamera, false);
            }
        }

        private Vector2[] _screenAreaBounds = null;
    }
}
