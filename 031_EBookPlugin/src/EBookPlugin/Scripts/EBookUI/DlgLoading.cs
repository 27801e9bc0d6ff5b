/*
 * Shows a loading dialog with a book cover and closes it when a supplied progress operation
 * completes. OnEnter binds the cover image and records the start time. SetOperation hands over the
 * ProgressAsyncOperation that Update polls every frame. SetCover fetches the cover asynchronously
 * and also stores it on DlgWindowMgr. The shown progress creeps toward the reported value, and
 * once it reaches 1 after at least two seconds the window is closed on a later frame, after which
 * OnExit raises OnClose.
 */
using EBookPlugin.Scripts.Loading;
using NDPluginsKit.UISystem;
using System;
using UnityEngine;
using UnityEngine.UI;
namespace EBookPlugin.Scripts.EBookUI
{
    /// <summary>
    /// 加载界面
    /// </summary>
    [UIResourceAttribute("EBook/Home/HomePrefabs/DlgLoading")]
    public class DlgLoading : FrameworkBaseDlg
    {
        private Text mText = null;
        /// <summary>
        /// Bound in OnEnter, so SetCover's load callback depends on OnEnter having run first.
        /// </summary>
        private Image mImgCover;
        /// <summary>
        /// 已加载大小
        /// </summary>
        private float mProgress;

        /// <summary>
        /// 异步操作器
        /// </summary>
        private ProgressAsyncOperation mOperation;

        /// <summary>
        /// 进度条持续加载结束事件
        /// </summary>
        public event Action OnClose;

        /// <summary>
        /// 加载进度条开始时的时间戳
        /// </summary>
        private float mBeginTime;

        public void SetCover(string bookId)
        {
            if (string.IsNullOrEmpty(bookId))
            {
                return;
            }

            // Two asynchronous steps: resolve the book's logo to a local path, then load that path
            // as a Texture2D. Without a local path only the bundled default picture is stored as
            // the current cover; mImgCover is left unchanged.
            GarreLor.ResFactory.Instance.GetLogoFile(bookId, result => 
                {
                    if (!string.IsNullOrEmpty(result.LocalPath))
                    {
                        GarreLor.ResFactory.Instance.LoadResByPath(GarreLor.LoaderResType.TEXTURE2D, result.LocalPath, loaderFinish =>
                            {
                                if (loaderFinish.Get() != null)
                                {
                                    var texture = loaderFinish.Get() as Texture2D;
                                    var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                                    mImgCover.sprite = sprite;
                                    DlgWindowMgr.GetInstance().CurrentBookCoverSprite = sprite;//书封面赋值
                                }
                            }, null, false);
                    }
                    else
                    {
                        Sprite sprite = Resources.Load<Sprite>("PublicResourcesPlugin/Sprite/DefaultBookPic");
                        DlgWindowMgr.GetInstance().CurrentBookCoverSprite = sprite;//书封面赋值
                    }
                });
        }

        public override void OnEnter()
        {
            base.OnEnter();
            FrameworkUIBind mBind = new FrameworkUIBind(this.transform);
			mImgCover = mBind.GetComponent<Image>("BookPic");
            this.mBeginTime = Time.time;
        }

        /// <summary>
        /// 设置操作对象
        /// </summary>
        /// <param name="operation"></param>
        public void SetOperation(ProgressAsyncOperation operation)
        {
            this.mOperation = operation;
        }

        /// <summary>
        /// Advances begin by one speed step toward end without overshooting, e.g. begin 0.98, end
        /// 1, speed 0.03 gives 1.01, which is clamped to 1. If begin is already above end, end is
        /// returned, so the shown value can drop.
        /// </summary>
        private float ProgressIng(float begin, float end, float speed = 0.03f)
        {
            if (begin < end)
            {
                begin += speed;
            }
            if (begin >= end)
            {
                return end;
            }
            return begin;
        }

        public override void Update()
        {
            if (this.mOperation != null)
            {
                // Re-applied every frame so the dialog draws above the other windows under the
                // same parent.
                base.transform.SetAsLastSibling();
                this.mProgress = this.ProgressIng(this.mProgress, this.mOperation.GetProgress(), 0.03f);
                var anyTime = Time.time - mBeginTime;
                // Both full progress and two seconds since OnEnter are needed, so even a fast load
                // shows the dialog briefly; at 0.03 per frame, going from 0 to 1 takes about 34
                // frames.
                if (this.mProgress >= 1f && anyTime >= 2)
                {
                    //需要下一帧调用
					EBookWindow.MonoBehaviourSingleton<EBookWindow.DelayInvoke>.inst.InvokeNextFrame(() =>
                    {
                        FrameworkUIManager.GetInstance().CloseWnd<DlgLoading>();
                    });
                }
            }
        }

        public override void OnExit()
        {
            base.OnExit();
            if (OnClose != null)
            {
                OnClose();
            }
        }
    }
}
