/*
 * Shows a video in a dialog. OnEnter sizes Background to fill its parent on mobile, or to sit
 * inset elsewhere. It then creates a player from the factory keyed "VideoPlayerControl" in the
 * dependency container, parents it to Background at 80% scale and wires its close and full-screen
 * buttons. SetVideoPath has to follow OnEnter: it resolves the file, loads it as a video, and only
 * then hands the local path to the player.
 */
using NDPluginsKit.UISystem;
using UnityEngine;
using VideoPlayerControl;
using MeldeLor.UI;
using GarreLor;
using Common._3dpControl;
using Autofac;
using Autofac.Core;
using utils;

namespace EBookPlugin.Scripts.EBookUI
{
    [UIResourceAttribute("EBook/Home/HomePrefabs/DlgVideo")]
    public class DlgVideo : FrameworkBaseDlg
    {
        private GameObject mBackground;
        private RectTransform mRtBackground;

        private VideoPlayer mVideoPlayer;

        public override void OnEnter()
        {
            base.OnEnter();
            FrameworkUIBind mBind = new FrameworkUIBind(this.transform);
            mBackground = mBind.GetGameObject("Background");
            mRtBackground = mBind.GetComponent<RectTransform>("Background");
            SetWindowSize(EBookUtils.isMobile);
            CreateVideo();
        }

        /// <summary>
        /// Both branches stretch Background to its parent; off mobile a 200-unit margin stays on
        /// each side, e.g. a 1920×1080 parent leaves 1520×680.
        /// </summary>
        private void SetWindowSize(bool isMobile)
        {
            if (mRtBackground == null)
            {
                return;
            }
            if (isMobile == true)
            {
                mRtBackground.anchorMin = Vector2.zero;
                mRtBackground.anchorMax = Vector2.one;
                mRtBackground.offsetMax = Vector2.zero;
                mRtBackground.offsetMin = Vector2.zero;
            }
            else
            {
                mRtBackground.anchorMin = Vector2.zero;
                mRtBackground.anchorMax = Vector2.one;
                mRtBackground.offsetMax = new Vector2(-200, -200);
                mRtBackground.offsetMin = new Vector2(200, 200);
            }            
        }
        /// <summary>
        /// Each step stops silently when its object is missing, which leaves the dialog without a
        /// player; each later step assumes the earlier ones succeeded.
        /// </summary>
        private void CreateVideo()
        {
            var factory = Autofac.ResolutionExtensions.ResolveKeyed<IControlFactory>(DependencyInjection.Container, "VideoPlayerControl");
            if (factory == null)
            {
                return;
            }
            var control = factory.Create();
            if (control == null)
            {
                return;
            }
            GameObject playerGo = control.gameObject;
            if (playerGo == null)
            {
                return;
            }
            if (mBackground == null)
            {
                return;
            }
            var playerGoRt = playerGo.GetComponent<RectTransform>();
            if (playerGoRt == null)
            {
                return;
            }
            playerGo.transform.SetParent(mBackground.transform);
            // Anchors from 0 to 1 with zero offsets make the player fill Background exactly before
            // it is scaled.
            playerGoRt.anchorMin = new Vector2(0, 0);
            playerGoRt.anchorMax = new Vector2(1, 1);
            playerGoRt.offsetMax = new Vector2(0, 0);
            playerGoRt.offsetMin = new Vector2(0, 0);

            playerGoRt.localScale = new Vector3(0.8f, 0.8f, 0.8f);  //初始时候就缩小，设了全屏按钮
            // Only z is reset, to 0, so the player lies in the canvas plane; x and y are kept.
            playerGoRt.localPosition = new Vector3(playerGoRt.localPosition.x, playerGoRt.localPosition.y, 0);

            VideoPlayerControl.VideoPlayerSkinSuite skin = new VideoPlayerControl.VideoPlayerSkinSuite();
            if (control != null && skin != null)
            {
                skin.UpdateData(control.gameObject, true);
            }
            mVideoPlayer = playerGo.GetComponent<VideoPlayer>();
            if (mVideoPlayer == null)
            {
                return;
            }
            // In full-screen mode the video is placed on Background, the same rectangle that
            // SetWindowSize sizes.
            mVideoPlayer.AttachTargetInFullScreen = mBackground.GetComponent<RectTransform>();//全屏将视频放在背景上
            mVideoPlayer.Title.gameObject.SetActive(false);
            mVideoPlayer.BtnClose.onClick.AddListener(() => 
            {
                FrameworkUIManager.GetInstance().CloseWnd<DlgVideo>();
            });
            mVideoPlayer.BtnFullScreen.onClick.AddListener(() => 
            {
                // Full screen restores full scale around a centred pivot, undoing the initial 80%
                // shrink.
                playerGoRt.localScale = Vector3.one;
                playerGoRt.pivot = new Vector2(0.5f, 0.5f);
            });
        }

        public void SetVideoPath(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }
            // An error from this first step is only logged; loading still goes ahead with the same
            // path.
            ResFactory.Instance.GetAssetFile(filePath, getResult =>
            {
                if (!string.IsNullOrEmpty(getResult.Error))
                {
                    Debug.LogError("GetAssetFile Error" + getResult.Error);
                }
                ResFactory.Instance.LoadRes(LoaderResType.VIDEO, filePath, loadResult =>
                {
                    // The player gets the local path from GetAssetFile only when the load reports
                    // no error and returns an object; when errorMsg is set, nothing is logged.
                    if (string.IsNullOrEmpty(loadResult.errorMsg))
                    {
                        if (mVideoPlayer == null)
                        {
                            return;
                        }
                        if (loadResult.Get() != null)
                        {
                            mVideoPlayer.FilePath = getResult.LocalPath;
                        }
                        else
                        {
                            Debug.LogError("加载失败，无法找到指定资源");
                            Debug.LogError(loadResult.errorMsg);
                        }
                    }                    
                });
            });
        }
    }
}
