/*
 * Runs the full-screen page-turn transition by resizing this panel's RectTransform with DOTween.
 * The forward path grows the panel, flips to the next page and shrinks it back to the static
 * defaults, then restores dialogs, broadcasts a finish message and removes itself. The reverse
 * path grows it, flips to the previous page, returns it to the enter start pose and shows the
 * e-book window in its cover state. Each tween completion waits until the end of the frame through
 * UniRx before it tells BookPro the size changed and moves on. Init must run first, because the
 * callbacks use the cached components and the static defaults.
 */
using Welrazo.MessageHelper;
using UnityEngine;
using UnityEngine.UI;
using EBookPlugin.Scripts.BookController;
using EBookWindow.Scripts;
using DG.Tweening;
using System.Collections.Generic;
using NDPluginsKit.UISystem; // the UI framework, under its other name RenleNix.UISystem
using UniRx;
using BookCurl;
using EBookWindow;
using EBookEntityPlugin;
using PainterPlugin;
using EBookViewPlugin;

namespace EBookPlugin.Scripts.EBookUI
{
    public class BookContentParentControl : MonoBehaviour
    {
        private BookCtrl mBookCtrl;
        private Image mImage;
        private RectTransform mRect;

        /// <summary>
        /// Holds each dialog mapped to whether it was active and enabled when RecordAllDlgAndClose
        /// ran, so that RecoverAllDlg can replay that state.
        /// </summary>
        private Dictionary<FrameworkBaseDlg, bool> _dicDlgActive = new Dictionary<FrameworkBaseDlg, bool>();

        /// <summary>
        /// These are static, so all instances share them; Init overwrites them, and
        /// PlayBookExitAnim uses them as its tween targets. The Vector2 values become Vector3
        /// values with z = 0.
        /// </summary>
        public static Vector3 DefaultAnchorPos;
        public static Vector3 DefaultSizeDelta;

        public void Init()
        {
            // The Image is hidden so that it draws nothing while the enter animation runs. The
            // exit and reverse paths turn it back on.
            mImage = GetComponent<Image>();
            if (mImage)
            {
                mImage.enabled = false;
            }
            mRect = GetComponent<RectTransform>();
            mBookCtrl = ThirdPluginsMgr.Instance().mBookCtrl;

            DefaultAnchorPos = new Vector2(22.5f, -8f);
            DefaultSizeDelta = new Vector2(-85f, -116f);
        }

        public void RecordAllDlgAndClose()
        {
            // Clearing first keeps only the latest snapshot, so keys from an earlier call can't
            // make Add throw on a duplicate.
            _dicDlgActive.Clear();
            foreach (var item in FrameworkUIManager.GetInstance().ListVLBaseDlg)
            {
                _dicDlgActive.Add(item, item.isActiveAndEnabled);
            }
            FrameworkUIManager.GetInstance().HideAllDlg();
        }

        public void RecoverAllDlg()
        {
            // The hidden dialogs are resumed first, and then each dialog is shown with its
            // recorded flag. Dialogs destroyed since the snapshot compare equal to null under
            // Unity's operator and are skipped.
            FrameworkUIManager.GetInstance().ResumeHideDlg();
            foreach (var item in _dicDlgActive)
            {
                if (item.Key != null)
                {
                    item.Key.Show(item.Value);
                }
            }
        }

        public void PlayBookEnterAnim()
        {
            var viewType = EBookEntityPlugin.BookMgr.GetInstance().GetBook(EBookController.GetInstance().Guid).GetBookView().GetBookViewType();
            // Only the FullScreen view animates; for any other view type this returns without
            // touching dialogs or the rect.
            if (viewType != EBookViewType.FullScreen)
                return;
            
            var ebookDlg = FrameworkUIManager.GetInstance().GetPDType<EBookWindow.DlgEBookWindow>();
            if (ebookDlg)
            {
                ebookDlg.SetActiveBackBtnInCover(false);
                // The bottom menu is turned on only on non-mobile platforms.
                if (!utils.EBookUtils.isMobile)
                    ebookDlg.SetActiveBottomMenu(true);
                FrameworkUIManager.GetInstance().HideAllDlg();
            }

            if (mImage)
            {
                mImage.enabled = false;
            }
            EBookController.GetInstance().SetBookBgPos(new Vector3(2.5f, -35f));
            if (mRect)
            {
                // Zoom and scale are reset so that the offsets below apply to an unscaled rect.
                // With the anchors stretched from 0 to 1, sizeDelta is added to the parent's size:
                // -85 starts the panel 85 units narrower than its parent, and 320 ends it 320
                // units wider.
                DlgWindowMgr.GetInstance().ResetBookZoom();
                mRect.localScale = Vector3.one;
                mRect.anchorMax = Vector2.one;
                mRect.anchorMin = Vector2.zero;
                mRect.anchoredPosition = new Vector2(-323f, -35f);
                mRect.sizeDelta = new Vector2(-85f, -120f);
                // Only the position tween gets OnComplete. Both tweens last 1 s, so the size tween
                // has also finished when the callback fires.
                var tween = mRect.DOAnchorPos(new Vector2(-7.6293f, -50f), 1f);
                mRect.DOSizeDelta(new Vector2(320f, 140f), 1f);
                if (tween != null)
                {
                    tween.OnComplete(() =>
                    {
                        // Waiting for the end of the frame lets the final size take effect before
                        // BookPro recalculates. AddTo(this) ties the subscription's lifetime to
                        // this component.
                        Observable.First(Observable.EveryEndOfFrame()).Subscribe((_) =>
                        {
                            mBookCtrl.transform.GetComponent<BookCurl.BookPro>().OnBookPanelSizeChanged();
                            FlipNextPage();
                        }).AddTo(this);
                    });
                }
            }
        }

        private void PlayBookExitAnim()
        {
            var viewType = EBookEntityPlugin.BookMgr.GetInstance().GetBook(EBookController.GetInstance().Guid).GetBookView().GetBookViewType();
            if (viewType != EBookViewType.FullScreen)
                return;
            
            if (mImage)
            {
                mImage.enabled = true;
            }
            if (mRect)
            {
                var anchorTween = mRect.DOAnchorPos(DefaultAnchorPos, 1f);
                mRect.DOSizeDelta(DefaultSizeDelta, 1f);
                if (anchorTween != null)
                {
                    anchorTween.OnComplete(() =>
                    {
                        Observable.First(Observable.EveryEndOfFrame()).Subscribe((_) =>
                        {
                            mBookCtrl.transform.GetComponent<BookPro>().OnBookPanelSizeChanged();
                            OnBookExitFinish();
                        }).AddTo(this);
                    });
                }
            }
        }

        public void FlipNextPage()
        {
            var Guid = EBookController.GetInstance().Guid;
            var book = EBookEntityPlugin.BookMgr.GetInstance().GetBook(Guid);
            if (book != null)
            {
                // The callback is registered before the flip so that the view calls
                // AfterFlipNextPage when the turn ends. If no book is found, the flip still runs
                // but nothing continues the chain.
                book.GetBookView().RegisterAfterFilpActon(AfterFlipNextPage);
            }
            DlgWindowMgr.GetInstance().FlipToNextPage();
        }

        /// <summary>
        /// The default argument lets the method run without one, and changeNum is not read. It
        /// unregisters itself so that a later flip does not replay the exit animation.
        /// </summary>
        public void AfterFlipNextPage(int changeNum = int.MaxValue)
        {
            var Guid = EBookController.GetInstance().Guid;
            var book = EBookEntityPlugin.BookMgr.GetInstance().GetBook(Guid);
            if (book != null)
            {
                book.GetBookView().RemoveAfterFilpActon(AfterFlipNextPage);
            }
            PlayBookExitAnim();
        }

        /// <summary>
        /// Resumes the hidden dialogs, calls ShowDlg with false for the painter and eraser windows,
        /// broadcasts "Animation_Finish" and destroys this component, leaving its GameObject in
        /// place.
        /// </summary>
        public void OnBookExitFinish()
        {
            var ebookDlg = FrameworkUIManager.GetInstance().GetPDType<EBookWindow.DlgEBookWindow>();
            if (ebookDlg)
            {
                FrameworkUIManager.GetInstance().ResumeHideDlg();
                FrameworkUIManager.GetInstance().ShowDlg<DlgPainterWindow>(false);
                FrameworkUIManager.GetInstance().ShowDlg<DlgEarserWindow>(false);
            }
            MessageHelper.BroadcastMsg("Animation_Finish");
            Destroy(this);
        }

        /// <summary>
        /// Unlike the forward path, this has no view-type check. The Image is shown while the panel
        /// grows and hidden again just before the flip back.
        /// </summary>
        public void PlayBookExitReverseAnim()
        {
            var ebookDlg = FrameworkUIManager.GetInstance().GetPDType<EBookWindow.DlgEBookWindow>();
            if (ebookDlg)
            {
                ebookDlg.SetMouseModeToggleValue(true);
                FrameworkUIManager.GetInstance().HideAllDlg();
            }

            if (mImage)
            {
                mImage.enabled = true;
            }
            if (mRect)
            {
                DlgWindowMgr.GetInstance().ResetBookZoom();
                mRect.localScale = Vector3.one;
                mRect.anchorMax = Vector2.one;
                mRect.anchorMin = Vector2.zero;
                var tween = mRect.DOAnchorPos(new Vector2(-7.6293f, -50f), 1f);
                mRect.DOSizeDelta(new Vector2(320f, 140f), 1f);

                if (tween != null)
                {
                    tween.OnComplete(() =>
                    {
                        Observable.First(Observable.EveryEndOfFrame()).Subscribe((_) =>
                        {
                            mBookCtrl.transform.GetComponent<BookCurl.BookPro>().OnBookPanelSizeChanged();
                            if (mImage)
                            {
                                mImage.enabled = false;
                            }
                            FlipPrePage();
                        }).AddTo(this);
                    });
                }
            }
        }

        /// <summary>
        /// Follows the same register-then-flip pattern as FlipNextPage, except that it calls
        /// AfterFlipPrePage after a turn to the previous page.
        /// </summary>
        private void FlipPrePage()
        {
            var Guid = EBookController.GetInstance().Guid;
            var book = EBookEntityPlugin.BookMgr.GetInstance().GetBook(Guid);
            if (book != null)
            {
                book.GetBookView().RegisterAfterFilpActon(AfterFlipPrePage);
            }

            DlgWindowMgr.GetInstance().FlipToPreviousPage();
        }

        /// <summary>
        /// Unregisters itself and then plays the reverse of the enter tween.
        /// </summary>
        private void AfterFlipPrePage(int changeNum)
        {
            var Guid = EBookController.GetInstance().Guid;
            var book = EBookEntityPlugin.BookMgr.GetInstance().GetBook(Guid);
            if (book != null)
            {
                book.GetBookView().RemoveAfterFilpActon(AfterFlipPrePage);
            }
            PlayBookEnterReverseAnim();
        }

        /// <summary>
        /// Tweens back to the enter animation's starting pose: anchored position (-323, -35) and
        /// size (-85, -120).
        /// </summary>
        private void PlayBookEnterReverseAnim()
        {
            if (mImage)
            {
                mImage.enabled = false;
            }
            if (mRect)
            {
                var tween = mRect.DOAnchorPos(new Vector2(-323f, -35f), 1f);
                mRect.DOSizeDelta(new Vector2(-85f, -120f), 1f);
                if (tween != null)
                {
                    tween.OnComplete(() =>
                    {
                        Observable.First(Observable.EveryEndOfFrame()).Subscribe((_) =>
                        {
                            mBookCtrl.transform.GetComponent<BookCurl.BookPro>().OnBookPanelSizeChanged();
                            OnBookExitReverseFinish();
                        }).AddTo(this);
                    });
                }
            }
        }

        private void OnBookExitReverseFinish()
        {
            // Shows the book window in its cover state, with the bottom menu and exit-full-screen
            // button off and the cover back button on.
            var ebookDlg = FrameworkUIManager.GetInstance().GetPDType<EBookWindow.DlgEBookWindow>();
            if (ebookDlg)
            {
                FrameworkUIManager.GetInstance().ShowDlg<EBookWindow.DlgEBookWindow>();
                ebookDlg.SetActiveBottomMenu(false);
                ebookDlg.SetActiveExitFullScreenBtn(false);
                ebookDlg.SetActiveBackBtnInCover(true);
            }
            Destroy(this);
        }
    }
}
