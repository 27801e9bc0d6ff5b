/*
 * Shows an audio player control for an audio element and gives it a local file path. OnStart
 * creates the control once, sizes it and sets it to stopped, then works out the source. Book
 * resources are read as bytes and written to a file cache, and other sources are looked up through
 * the download manager by GUID. Either callback hands the path to SetAudio, which switches the
 * player to Play. Refresh records width and height limits, which ResetTransformSize applies
 * whenever the control exists.
 */
using EpubFactory.Scripts.ResLoader;
using System;
using UnityEngine;

namespace ElementObjectManager
{
    [ElementPrefab("EPubFactory/Element_Audio")]
    public class Element_Audio : ElementBase
    {
        /// <summary>
        /// Source from the "src" attribute: a book-relative path or a download GUID.
        /// </summary>
        [Element("src")]
        public string mResDes;

        private RectTransform mTargetRectTransform;

        private GameObject mPlayer;

        /// <summary>
        /// Player size used whenever the available space is at least this large.
        /// </summary>
        private const int DEFAULTWIDTH = 380;
        private const int DEFAULTHEIGHT = 100;

        /// <summary>
        /// Set by Refresh when the available space is smaller than the default size.
        /// </summary>
        private float mLimitWidth;
        private float mLimitHeight;
        private bool mIsLimitHeight;
        private bool mIsLimitWidth;

        public override void Init()
        {

        }

        /// <summary>
        /// The player is created on the first call only and reused after that. It is parented to
        /// this element with its pivot at top centre and set to Stop before loading begins.
        /// </summary>
        public override void OnStart()
        {
            string filePath;
            if (mPlayer == null)
            {
                mPlayer = GuiControlCreator.CreateControlWithSkin<AudioPlayerControl.AudioPlayerControl>().gameObject;
            }

            if (mPlayer != null)
            {

                mPlayer.gameObject.transform.SetParent(gameObject.transform);
                mPlayer.gameObject.transform.localScale = Vector3.one;
                mTargetRectTransform = mPlayer.gameObject.GetComponent<RectTransform>();
                mTargetRectTransform.pivot = new Vector2(0.5f, 1);
                mTargetRectTransform.localPosition = Vector3.zero;
                ResetTransformSize();
                mPlayer.GetComponent<MeldeLor.UI.AudioPlayer>().OnPlayStausValueChanged.Invoke(MeldeLor.UI.PlayStaus.Stop);
            }

            // A path with "../" is treated as a book resource; its escaped full path is used as the
            // cache key, so two files with the same name in different folders keep separate entries.
            if (mResDes.Contains("../"))
            {
                string fileName = Uri.EscapeDataString(mResDes);
                //本地资源，会有加密，读取到Byte[]，再保存为文件本地地址
                ResLoader.GetInstance().GetRes<byte[]>(mResDes, ResLoader.ResType.AUDIO, (data) =>
                {
                    // An existing cache file is reused, and the loaded bytes are then not written
                    // again.
                    if (EpubFactory.EpubVideoCacheManager.Instance.IsExistFile(fileName))
                    {
                        filePath = EpubFactory.EpubVideoCacheManager.Instance.GetFilePath(fileName);
                    }
                    else
                    {
                        filePath = EpubFactory.EpubVideoCacheManager.Instance.CreateFile(data, fileName);
                    }
                    SetAudio(filePath);
                });
            }
            else
            {
                //音频会有两种情况，一种是本地文件，需要通过书名和相对路径寻找的，另外一种在线下载的
                EpubFactory.DownloadTransferMgr.Instance.GetResByGuid(mResDes, (data) =>
                {
                    // An empty path from the download manager leaves the player stopped.
                    if (string.IsNullOrEmpty(data))
                    {
                        return;
                    }
                    filePath = data;
                    SetAudio(filePath);
                });
            }
        }

        /// <summary>
        /// Stops playback while keeping the control for the next OnStart.
        /// </summary>
        public override void OnStop()
        {
            if (mPlayer != null)
            {
                mPlayer.GetComponent<MeldeLor.UI.AudioPlayer>().Stop();
            }
        }

        /// <summary>
        /// Without a player the path is dropped.
        /// </summary>
        private void SetAudio(string path)
        {
            if (mPlayer != null)
            {
                MeldeLor.UI.AudioPlayer player = mPlayer.GetComponent<MeldeLor.UI.AudioPlayer>();
                player.FilePath = path;
                player.OnPlayStausValueChanged.Invoke(MeldeLor.UI.PlayStaus.Play);
            }
        }

        /// <summary>
        /// Applies the limits from Refresh, or else the defaults, for width and height separately.
        /// Before OnStart there is no transform and the call returns, but the limits are kept and
        /// OnStart applies them.
        /// </summary>
        private void ResetTransformSize()
        {
            if (mTargetRectTransform == null)
            {
                return;
            }

            if (mIsLimitWidth)
            {
                mTargetRectTransform.sizeDelta = new Vector2(mLimitWidth, mTargetRectTransform.sizeDelta.y);
            }
            else
            {
                mTargetRectTransform.sizeDelta = new Vector2(DEFAULTWIDTH, mTargetRectTransform.sizeDelta.y);
            }

            if (mIsLimitHeight)
            {
                mTargetRectTransform.sizeDelta = new Vector2(mTargetRectTransform.sizeDelta.x, mLimitHeight);
            }
            else
            {
                mTargetRectTransform.sizeDelta = new Vector2(mTargetRectTransform.sizeDelta.x, DEFAULTHEIGHT);
            }
        }

        /// <summary>
        /// Reports the height the control is laid out with: the limit, or 100.
        /// </summary>
        public override float GetHeight()
        {
            if (mIsLimitHeight)
            {
                return mLimitHeight;

            }
            else
            {
                return DEFAULTHEIGHT;
            }
        }

        /// <summary>
        /// Example: Refresh(300, 800) limits the width to 300 and leaves the height at 100, while
        /// Refresh(500, 60) keeps the width at 380 and limits the height to 60.
        /// </summary>
        public override void Refresh(float width, float height)
        {
            if (DEFAULTWIDTH > width)
            {
                mIsLimitWidth = true;
                mLimitWidth = width;
            }
            else
            {
                mIsLimitWidth = false;
            }

            if (DEFAULTHEIGHT > height)
            {
                mIsLimitHeight = true;
                mLimitHeight = height;
            }
            else
            {
                mIsLimitHeight = false;
            }

            ResetTransformSize();
        }
    }
}
