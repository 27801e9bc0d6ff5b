/*
 * Lazily loads the shared media prefabs, sprites, canvases and camera through AssetBundleLoader,
 * from the asset bundle at the path EnvironmentConfig.ABBundlePath gives. Each static property
 * checks its cached field, loads its asset by name on first use, stores the result and returns it
 * on later calls. Unity's == null is also true for a destroyed object, so a cached object that was
 * destroyed is loaded again on the next read. Two members add setup after loading: the full-screen
 * canvas is bound to the main camera, and the media camera is limited to the UI layer.
 */
using PriviZo.Common;
using PriviZo.DataProvider.BaseData;
using SmashPlayer;

using UnityEngine;

namespace PriviZo.MediaComponent
{
    public class MediaResources
    {
        private const string ABBundleName = "3dppt_media.ab";

        static GameObject audio_player = null;
        static GameObject audio_prefab = null;
        static GameObject audioControlPanel = null;
        static Sprite volume_black = null;
        static Sprite volume_light = null;
        static GameObject mediaControl = null;
        static GameObject mediaControlUI = null;
        static GameObject mediaControlPanelUI = null;
        static GameObject _fullScreenCanvas = null;
        static GameObject _uiFollow = null;
        static Camera _mediaCamera = null;

        public static GameObject AUDIO_PLAYER
        {
            get
            {
                // This class keeps no bundle reference of its own, so every property asks
                // AssetBundleLoader for the bundle each time it loads, then pulls one named asset
                // from it.
                if (audio_player == null)
                {
                    string assetBundlePath = EnvironmentConfig.ABBundlePath;
                    AssetBundle ab = AssetBundleLoader.Instance.LoadAssetBundle(assetBundlePath);
                    audio_player = AssetBundleLoader.Instance.LoadGObjFromAB(ab, "AudioPlayer");
                }

                return audio_player;
            }
        }

        public static GameObject AUDIO_PREFAB
        {
            get
            {
                if (audio_prefab == null)
                {
                    string assetBundlePath = EnvironmentConfig.ABBundlePath;
                    AssetBundle ab = AssetBundleLoader.Instance.LoadAssetBundle(assetBundlePath);
                    audio_prefab = AssetBundleLoader.Instance.LoadGObjFromAB(ab, "ItemAudio");
                }

                return audio_prefab;
            }
        }

        public static GameObject AUDIO_CONTROLPANEL
        {
            get
            {
                if (audioControlPanel == null)
                {
                    string assetBundlePath = EnvironmentConfig.ABBundlePath;
                    AssetBundle ab = AssetBundleLoader.Instance.LoadAssetBundle(assetBundlePath);
                    audioControlPanel = AssetBundleLoader.Instance.LoadGObjFromAB(ab, "AudioControlPanel");
                }

                return audioControlPanel;
            }
        }

        public static Sprite VOLUME_BLACK
        {
            get
            {
                if (volume_black == null)
                {
                    string assetBundlePath = EnvironmentConfig.ABBundlePath;
                    AssetBundle ab = AssetBundleLoader.Instance.LoadAssetBundle(assetBundlePath);
                    // Uses the generic LoadObjFromAB, since a Sprite is not a GameObject; the
                    // asset name here is volume_normal.
                    volume_black = AssetBundleLoader.Instance.LoadObjFromAB<Sprite>(ab, "volume_normal");
                }

                return volume_black;
            }
        }

        public static Sprite VOLUME_LIGHT
        {
            get
            {
                if (volume_light == null)
                {
                    string assetBundlePath = EnvironmentConfig.ABBundlePath;
                    AssetBundle ab = AssetBundleLoader.Instance.LoadAssetBundle(assetBundlePath);
                    // Same as VOLUME_BLACK but loads the sprite named volume_click.
                    volume_light = AssetBundleLoader.Instance.LoadObjFromAB<Sprite>(ab, "volume_click");
                }

                return volume_light;
            }
        }


        public static GameObject MEDIACONTROL
        {
            get
            {
                if (mediaControl == null)
                {
                    string assetBundlePath = EnvironmentConfig.ABBundlePath;
                    AssetBundle ab = AssetBundleLoader.Instance.LoadAssetBundle(assetBundlePath);
                    mediaControl = AssetBundleLoader.Instance.LoadGObjFromAB(ab, "MediaPlayer_Ctrl");
                }

                return mediaControl;
            }
        }

        public static GameObject MEDIACONTROLUI
        {
            get
            {
                if (mediaControlUI == null)
                {
                    string assetBundlePath = EnvironmentConfig.ABBundlePath;
                    AssetBundle ab = AssetBundleLoader.Instance.LoadAssetBundle(assetBundlePath);
                    mediaControlUI = AssetBundleLoader.Instance.LoadGObjFromAB(ab, "MediaPlayer_UI");
                }

                return mediaControlUI;
            }
        }

        public static GameObject MEDIACONTROLPANELUI
        {
            get
            {
                if (mediaControlPanelUI == null)
                {
                    string assetBundlePath = EnvironmentConfig.ABBundlePath;
                    AssetBundle ab = AssetBundleLoader.Instance.LoadAssetBundle(assetBundlePath);
                    mediaControlPanelUI = AssetBundleLoader.Instance.LoadGObjFromAB(ab, "MediaPlayerCtrlPanel_UI");
                }

                return mediaControlPanelUI;
            }
        }

        public static GameObject FullScreenCanvas
        {
            get
            {
                if (_fullScreenCanvas == null)
                {
                    string assetBundlePath = EnvironmentConfig.ABBundlePath;
                    AssetBundle ab = AssetBundleLoader.Instance.LoadAssetBundle(assetBundlePath);
                    _fullScreenCanvas = AssetBundleLoader.Instance.LoadGObjFromAB(ab, "FullScreenCanvas", true);
                    // The loaded object is renamed FullScreenCanvas, whatever name the loader gave
                    // it.
                    _fullScreenCanvas.name = "FullScreenCanvas";

                    Canvas canvas = _fullScreenCanvas.GetComponent<Canvas>();
                    if(canvas != null)
                    {
                        // Binds the canvas to whichever camera is Camera.main at first load, so a
                        // MainCamera-tagged camera must exist then, and a later change of main
                        // camera is not followed. The plane sits just past the near clip plane:
                        // with a near plane of 0.3 the distance is 0.31.
                        canvas.renderMode = RenderMode.ScreenSpaceCamera;
                        canvas.worldCamera = Camera.main;
                        canvas.planeDistance = Camera.main.nearClipPlane + 0.01f;
                    }
                }

                return _fullScreenCanvas;
            }
        }

        public static GameObject UIFollow
        {
            get
            {
                if (_uiFollow == null)
                {
                    string assetBundlePath = EnvironmentConfig.ABBundlePath;
                    AssetBundle ab = AssetBundleLoader.Instance.LoadAssetBundle(assetBundlePath);
                    _uiFollow = AssetBundleLoader.Instance.LoadGObjFromAB(ab, "UIFollow", true);
                }

                return _uiFollow;
            }
        }

        /// <summary>
        /// ItemManager switches this camera on and off as media items register and unregister.
        /// </summary>
        public static Camera MediaCamera
        {
            get
            {
                if (_mediaCamera == null)
                {
                    string assetBundlePath = EnvironmentConfig.ABBundlePath;
                    AssetBundle ab = AssetBundleLoader.Instance.LoadAssetBundle(assetBundlePath);
                    _mediaCamera = AssetBundleLoader.Instance.LoadGObjFromAB(ab, "CamMedia",true).GetComponent<Camera>();
                    // Renders the UI layer only: NameToLayer gives the layer index and the shift
                    // turns it into a one-bit mask, so Unity's built-in UI layer 5 gives 1 << 5 =
                    // 32.
                    _mediaCamera.cullingMask = 1 << LayerMask.NameToLayer("UI");
                }

                return _mediaCamera;
            }
        }

        public static void SetFullScreenCanvasPlaneDistance(float distance)
        {
            // Reading FullScreenCanvas loads and sets up the canvas if it is not yet loaded, so
            // this call can also create it; the distance given here replaces the near-plane value
            // set at first load.
            if (FullScreenCanvas != null)
            {
                Canvas canvas = FullScreenCanvas.GetComponent<Canvas>();
                if (canvas != null)
                {
                    canvas.planeDistance = distance;
                }
            }
        }
    }
}
