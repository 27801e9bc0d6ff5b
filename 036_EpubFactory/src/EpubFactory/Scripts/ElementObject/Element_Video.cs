/*
 * Shows an EPUB video element inside a player control that is created under this element and sized
 * from its RawImage child. Init sets that child to 630 by 460, Refresh may shrink it to the space
 * available, and OnStart copies the result onto the player, so a Refresh after OnStart no longer
 * resizes the player. OnStart then asks ResLoader for the video: references containing "../" yield
 * bytes that are cached to a file, other references yield a path directly, and SetVideo hands that
 * path to the player and starts it.
 */
using System;
using System.Security.Cryptography;
using EpubFactory.Scripts.ResLoader;
using MeldeLor.UI;
using QCustom;
using UnityEngine;
using UnityEngine.UI;

namespace EpubFactory.Scripts.ElementObject {
    [ElementObjectManager.ElementPrefab("EPubFactory/Element_Video")]
    public class Element_Video : ElementObjectManager.ElementBase
    {
        /// <summary>
        /// Resource reference taken from the element's src attribute; a value containing "../"
        /// selects the byte-and-cache branch in OnStart.
        /// </summary>
        [ElementObjectManager.Element("src")]
        public string mResDes;

        private const float DEFAULTWIDTH = 630;
        private const float DEFAULTHEIGHT = 460;

        private RectTransform mTargetRectTransform;
        private RectTransform mTempRectTransform;

        private GameObject mPlayer;

        public override void OnStart()
        {
            mTempRectTransform = transform.Find("RawImage").GetComponent<RectTransform>();

            // The player is created only once per element, so a repeated OnStart reuses and
            // re-parents the existing one.
            if (mPlayer == null)
            {
                VideoPlayerControl.VideoPlayerControl bookPlayer = GuiControlCreator.CreateControlWithSkin<VideoPlayerControl.VideoPlayerControl>();
                mPlayer = bookPlayer.gameObject;
            }

            if (mPlayer != null)
            {
                mPlayer.gameObject.transform.SetParent(this.transform);
                mPlayer.gameObject.transform.localScale = Vector3.one;
                mTargetRectTransform = mPlayer.gameObject.GetComponent<RectTransform>();
                // Top-centre pivot placed at the local origin makes the player hang down from the
                // element's origin.
                mTargetRectTransform.pivot = new Vector2(0.5f, 1);
                mTargetRectTransform.localPosition = Vector3.zero;
                ResetTransformSize();
                VideoPlayer player = mPlayer.gameObject.GetComponent<VideoPlayer>();
                if (player == null)
                {
                    return;
                }
                if (player.BtnClose != null)
                {
                    player.BtnClose.gameObject.SetActive(false);
                }
                // The player starts paused and is switched to Start only once SetVideo receives a
                // file path.
                if (player.PlayerProxy.OnPlayStausValueChanged != null)
                {
                    player.PlayerProxy.OnPlayStausValueChanged.Invoke(PlayStaus.Pause);
                }
            }

            if (mResDes.Contains("../"))
            {
                // The cache key joins a hash of the video bytes with the last path part, so videos
                // with the same file name but different content get separate cached files.
                string fileName = mResDes.Substring(mResDes.LastIndexOf("/", StringComparison.Ordinal) + 1);
                // ResLoader routes this to the VIDEO builder; for a reference inside the book the
                // raw content comes back cast to byte[], and null data leaves the cache name as
                // the bare file name.
                ResLoader.ResLoader.GetInstance().GetRes<byte[]>(mResDes, ResLoader.ResLoader.ResType.VIDEO, delegate (byte[] data) {

                    string cacheName = fileName;
                    if (data != null)
                    {
                        using (MD5 md5 = MD5.Create())
                        {
                            cacheName = BitConverter.ToString(md5.ComputeHash(data)).Replace("-", string.Empty) + "_" + fileName;
                        }
                    }

                    string filePath;
                    // A cached file is reused only when it holds the same content as the
                    // received bytes.
                    if (EpubVideoCacheManager.Instance.IsExistFile(cacheName))
                    {
                        filePath = EpubVideoCacheManager.Instance.GetFilePath(cacheName);
                    }
                    else
                    {
                        filePath = EpubVideoCacheManager.Instance.CreateFile(data,cacheName);
                    }
                    SetVideo(filePath);
                });
            }
            else
            {
                // Here the result is cast to string: for a GUID or URL the VIDEO builder reports
                // the downloaded local path, and a null or empty result leaves the player without
                // a file.
                ResLoader.ResLoader.GetInstance().GetRes<string>(mResDes, ResLoader.ResLoader.ResType.VIDEO, delegate (string data) {
                    if (string.IsNullOrEmpty(data))
                    {
                        return;
                    }

                    string filePath = data;
                    SetVideo(filePath);
                });
            }
            

        }

		/// <summary>
		/// Stops playback but keeps the player object, so a later OnStart can reuse it.
		/// </summary>
		public override void OnStop()
		{
            if(mPlayer!=null)
            {
                mPlayer.GetComponent<VideoPlayer>().Stop();
            }
        }

        public override void Init()
        {
            base.Init();
            mTempRectTransform = transform.Find("RawImage").GetComponent<RectTransform>();
            // Default size that OnStart copies onto the player unless Refresh shrinks it first.
            mTempRectTransform.sizeDelta = new Vector2(DEFAULTWIDTH,DEFAULTHEIGHT);
        }

        /// <summary>
        /// Only shrinks each dimension to fit and never grows it; for example, width 500 and height
        /// 800 turn 630 by 460 into 500 by 460.
        /// </summary>
        public override void Refresh(float width, float height)
        {
            if (mTempRectTransform == null)
            {
                return;
            }

            if (DEFAULTWIDTH > width)
            {
                mTempRectTransform.sizeDelta = new Vector2(width, mTempRectTransform.sizeDelta.y);
            }

            if (DEFAULTHEIGHT > height)
            {
                mTempRectTransform.sizeDelta = new Vector2(mTempRectTransform.sizeDelta.x,height);
            }
        }

        private void ResetTransformSize()
        {
            if (mTargetRectTransform == null || mTempRectTransform == null)
            {
                return;
            }
            mTargetRectTransform.sizeDelta = mTempRectTransform.sizeDelta;
        }

        /// <summary>
        /// An empty path or missing player is ignored, so a failed load leaves the player paused.
        /// </summary>
        private void SetVideo(string filePath)
        {
            if (string.IsNullOrEmpty(filePath) || mPlayer == null)
            {
                return;
            }
            VideoPlayer player = mPlayer.gameObject.GetComponent<VideoPlayer>();
            if (player == null)
            {
                return;
            }

            player.FilePath = filePath;
            player.Title.text = string.Empty;
            // The close button would destroy the whole player, but it is hidden just below, so the
            // player stays embedded.
            player.BtnClose.onClick.AddListener(()=> {
                Destroy(mPlayer.gameObject);
            });
            player.BtnClose.gameObject.SetActive(false);
            if(player.PlayerProxy.OnPlayStausValueChanged != null)
            {
                player.PlayerProxy.OnPlayStausValueChanged.Invoke(PlayStaus.Start);
            }
        }

        /// <summary>
        /// Reports the RawImage height, which the player copies, and 0 before Init or OnStart has
        /// located it.
        /// </summary>
        public override float GetHeight()
        {
            if (mTempRectTransform)
            {
                return mTempRectTransform.sizeDelta.y;
            }
            return 0;
        }
    }
}
