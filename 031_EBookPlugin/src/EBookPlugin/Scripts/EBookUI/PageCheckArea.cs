/*
 * Detects page turns on one side of the book. Init binds the area to the shared BookCtrl and
 * BookPro and picks a platform path. On mobile, taps arrive as a broadcast message and are split
 * by screen thirds. On desktop, a mouse drag bends the page through BookPro and, on release,
 * either completes the flip or tweens it back. The threshold and the no-tween, refused and success
 * flags carry state from OnBeginDrag to OnEndDrag, so the two work as a pair, while fullscreen and
 * operation-mode callbacks resize the area and switch its raycast target.
 */
using Welrazo.MessageHelper;
using BookCurl;
using EBookEntityPlugin;
using EBookPlugin.Scripts.Utils;
using EBookPlugin.Scripts.WebPlayer;
using EBookWindow;
using NDPluginsKit.UISystem;
using ObjectSelectPlugin.Scripts;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using utils;

namespace EBookPlugin.Scripts.EBookUI
{
    //用于检测翻页的区域
    [RequireComponent(typeof(EventTrigger))]
    public class PageCheckArea : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IBeginDragHandler, IEndDragHandler, IPointerClickHandler
    {
        /// <summary>
        /// Which half of the book this area covers; every handler uses it to choose previous or
        /// next.
        /// </summary>
        public enum PageCheckAreaSide
        {
            Left,
            Right
        }

        private PageCheckAreaSide mSide;
        private RectTransform mRectTransform;
        private Image mImage;
        private BookCtrl mBookCtrl;
        private BookPro mBookPro;

        /// <summary>
        /// Set when a drag begins on a side with no page to bend (left at paper 1, right at paper
        /// 0), so OnEndDrag skips the tween-back.
        /// </summary>
        private bool noDragTween = false;
        private bool _hasInit = false;
        /// <summary>
        /// Width taken in Awake, restored when the window leaves fullscreen.
        /// </summary>
        private float _originWidth;

        /// <summary>
        /// Minimum horizontal mouse travel in pixels for a drag to complete a flip; read in Init
        /// from PageFlipValue, or 10 if that value does not parse as a float.
        /// </summary>
        private float _dragValue;
        private Vector2 _beginMousePos;
        /// <summary>
        /// Set by OnBeginDrag when flipping is refused, so OnEndDrag only clears it.
        /// </summary>
        private bool _dontDrag;
        /// <summary>
        /// Result of BookPro's start-drag call; only a drag that started successfully is tweened
        /// back.
        /// </summary>
        private bool _successDrag;

        void Awake()
        {
            mRectTransform = GetComponent<RectTransform>();
            if (mRectTransform)
                _originWidth = mRectTransform.sizeDelta.x;
            mImage = GetComponent<Image>();
        }

        public void Init(PageCheckAreaSide side)
        {
            // _hasInit is set only at the end of the desktop path, so Init runs again if it
            // returned early on mobile or because BookCtrl or the window dialog was missing.
            if (_hasInit)
                return;
            mBookCtrl = ThirdPluginsMgr.Instance().mBookCtrl;
            if (mBookCtrl == null)
                return;
            mBookPro = mBookCtrl.GetComponent<BookPro>();

            mSide = side;

            mBookCtrl.OnBookProSizeChange += OnBookProSizeChange;

            var dlg = FrameworkUIManager.GetInstance().GetPDType<DlgEBookWindow>();
            if (dlg == null)
                return;

            // On mobile the area's image stops catching raycasts, and taps reach this component
            // through the On_Click_Book_NonInteract message with a screen position.
            if (EBookUtils.isMobile)
            {
                if (mImage)
                    mImage.raycastTarget = false;
                MessageHelper.AddListener<Vector2>("On_Click_Book_NonInteract", OnClickBookNoninteract);
                return;
            }
            else
            {
                if (!float.TryParse(UrlConfigMgr.Instance.GetParamValueFromLocal("PageFlipValue"), out _dragValue))
                    _dragValue = 10;
                dlg.onResolutionChange += OnResolutionChange;
                // Leaving fullscreen restores the Awake width that entering fullscreen narrowed to
                // 100.
                dlg.clickExitFullScreen += () =>
                {
                    if (mRectTransform)
                        mRectTransform.sizeDelta = new Vector2(_originWidth, mRectTransform.sizeDelta.y);
                };
                // The drawer panels that raise enter-fullscreen are looked up only once the window
                // manager broadcasts that its init finished.
                MessageHelper.AddListener("WindowMgr_Init_Finish", InitListenFullScreen);
                DlgWindowMgr.GetInstance().OnOperationModeChangeAction += OnOperationModeChange;
            }

            _hasInit = true;
        }

        private void OnClickBookNoninteract(Vector2 pos)
        {
            if (!EBookUtils.isMobile)
                return;
            var dlg = FrameworkUIManager.GetInstance().GetPDType<DlgEBookWindow>();
            // Taps are ignored while the bottom menu is shown.
            if (dlg && dlg.GetActiveBottomMenu())
                return;
            // Each side checks only its own third: with Screen.width 1080, integer division gives
            // 360, so Left flips back for x < 360 and Right flips forward for x > 720, while the
            // middle does nothing here.
            float widthParts = Screen.width / 3;
            if (mSide == PageCheckAreaSide.Left && pos.x < widthParts)
                DlgWindowMgr.GetInstance().OnClickPrevious();
            else if (mSide == PageCheckAreaSide.Right && pos.x > widthParts * 2)
                DlgWindowMgr.GetInstance().OnClickNext();
        }

        private void OnOperationModeChange(DlgWindowMgr.OperationMode mode)
        {
            if (mImage == null)
                return;
            // The area takes pointer input only in cursor mode; in any other mode its image does
            // not catch raycasts.
            if (mode != DlgWindowMgr.OperationMode.CurcorMode)
                mImage.raycastTarget = false;
            else
                mImage.raycastTarget = true;
        }

        private void InitListenFullScreen()
        {
            var dlg = FrameworkUIManager.GetInstance().GetPDType<DlgLeftDrawerPanel>();
            var dlg2 = FrameworkUIManager.GetInstance().GetPDType<DlgRightDrawerPanel>();
            if (dlg == null || dlg2 == null)
                return;
            // Either drawer entering fullscreen narrows the area to 100 wide and keeps its height.
            dlg.clickEnterFullScreen += () =>
            {
                if (mRectTransform)
                    mRectTransform.sizeDelta = new Vector2(100, mRectTransform.sizeDelta.y);
            };
            dlg2.clickEnterFullScreen += () =>
            {
                if (mRectTransform)
                    mRectTransform.sizeDelta = new Vector2(100, mRectTransform.sizeDelta.y);
            };
        }

        private void OnResolutionChange(float width, float height)
        {
            
        }

        private void OnBookProSizeChange(float horizontal, float vertical)
        {
            
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if(EBookUtils.isMobile)
                return;
            // Only button 0, the left mouse button, drags pages.
            if (eventData.button != 0)
                return;
            if (DlgWindowMgr.GetInstance().CurOperationMode == DlgWindowMgr.OperationMode.GrabMode)
                return;
            if (mBookCtrl == null || mBookPro == null)
                return;
            // && binds tighter than ||, so each side checks only its own flip direction. A refused
            // flip, or a press while AICharacterManager reports the pointer over a model, marks
            // _dontDrag and skips the mask and the page bend.
            if (mSide == PageCheckAreaSide.Left && !DlgWindowMgr.GetInstance().CanFlipPrevious()
                || mSide == PageCheckAreaSide.Right && !DlgWindowMgr.GetInstance().CanFlipNext())
            {
                _dontDrag = true;
                return;
            }
            if (AICharacterManager.Instance.IsOverModel())
            {
                _dontDrag = true;
                return;
            }
            // A PublicMask panel is opened for this transform and the object-select plugin is
            // disabled for the drag. OnEndDrag closes the mask on every release but re-enables the
            // plugin only when the drag goes on past its checks.
            var info = new PublicMask.PublicMaskInfo();
            info.SiblingIndex = 99;
            PublicMask.Instance.OpenPanel(transform, info);

            ObjectSelectPluginModule.SetPluginEnable(false);
            _beginMousePos = Input.mousePosition;
            if (mSide == PageCheckAreaSide.Left)
            {
                // At paper 1 there is no page to bend back, so only noDragTween is set; a long
                // enough drag still plays the open-book exit animation in OnEndDrag.
                if (mBookPro.currentPaper == 1)
                {
                    noDragTween = true;
                    return;
                }
                _successDrag = mBookPro.OnMouseDragLeftPage();
                return;
            }

            if (mSide == PageCheckAreaSide.Right)
            {
                // At paper 0 no page is bent, but a long enough drag still plays the open-book
                // enter animation on release.
                if (mBookPro.currentPaper == 0)
                {
                    noDragTween = true;
                    return;
                }
                _successDrag = mBookPro.OnMouseDragRightPage();
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if(EBookUtils.isMobile)
                return;
            // The mask is closed before the checks, so it closes even when the release is ignored.
            PublicMask.Instance.ClosePanel(transform);
            if (eventData.button != 0)
                return;
            if (DlgWindowMgr.GetInstance().CurOperationMode == DlgWindowMgr.OperationMode.GrabMode)
                return;
            if (mBookCtrl == null || mBookPro == null)
                return;
            // When the current paper is outside the range for this side, the release ends here: it
            // clears _dontDrag and plays no tween.
            if (mSide == PageCheckAreaSide.Left && mBookPro.currentPaper <= 0
                || mSide == PageCheckAreaSide.Right && mBookPro.currentPaper > mBookPro.papers.Length)
            {
                _dontDrag = false;
                return;
            }
            if (_dontDrag)
            {
                _dontDrag = false;
                return;
            }
            ObjectSelectPluginModule.SetPluginEnable(true);
            var mouseTo = Input.mousePosition;
            // The live page bend is ended before the code decides between completing and reverting
            // the flip.
            mBookPro.EndPageDragging();
            if (mSide == PageCheckAreaSide.Left)
            {
                // A left flip needs rightward travel beyond _dragValue: with the default 10, a
                // press at x 500 released at 515 gives 15 and flips, while a release at 505 gives
                // 5 and falls to the revert branch.
                if (mouseTo.x - _beginMousePos.x > _dragValue)
                {
                    // From paper 1 the flip plays the exit animation instead of a page tween;
                    // either way PageDragPageSuccess is broadcast and the previous/next buttons
                    // are refreshed.
                    if (mBookPro.currentPaper == 1)
                    {
                        MessageHelper.BroadcastMsg("PageDragPageSuccess");
                        EBookMain.Instance.PlayOpenBookExitAnim();
                        DlgWindowMgr.GetInstance().SetPreAndNextButton();
                    }
                    else
                    {
                        MessageHelper.BroadcastMsg("PageDragPageSuccess");
                        mBookPro.TweenForward();
                        DlgWindowMgr.GetInstance().SetPreAndNextButton();
                    }
                }
                else
                {
                    // A drag that never bent a page has nothing to tween back.
                    if (noDragTween)
                    {
                        noDragTween = false;
                        return;
                    }
                    if (_successDrag)
                    {
                        _successDrag = false;
                        mBookPro.TweenBack();
                    }
                }
                noDragTween = false;
                return;
            }

            if (mSide == PageCheckAreaSide.Right)
            {
                // A right flip mirrors this with leftward travel: a press at 800 released at 780
                // gives 20, above the default 10.
                if (_beginMousePos.x - mouseTo.x > _dragValue)
                {
                    // From paper 0 the flip plays the open-book enter animation instead of a page
                    // tween.
                    if (mBookPro.currentPaper == 0)
                    {
                        MessageHelper.BroadcastMsg("PageDragPageSuccess");
                        EBookMain.Instance.PlayOpenBookEnterAnim();
                        DlgWindowMgr.GetInstance().SetPreAndNextButton();
                    }
                    else
                    {
                        MessageHelper.BroadcastMsg("PageDragPageSuccess");
                        mBookPro.TweenForward();
                        DlgWindowMgr.GetInstance().SetPreAndNextButton();
                    }
                }
                else
                {
                    if (noDragTween)
                    {
                        noDragTween = false;
                        return;
                    }
                    if (_successDrag)
                    {
                        _successDrag = false;
                        mBookPro.TweenBack();
                    }
                }
                noDragTween = false;
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Clicks flip pages directly only on mobile; desktop flips come from drags.
            if (EBookUtils.isMobile)
            {
                if (mSide == PageCheckAreaSide.Left)
                    DlgWindowMgr.GetInstance().OnClickPrevious();
                else if(mSide == PageCheckAreaSide.Right)
                    DlgWindowMgr.GetInstance().OnClickNext();
            }
        }

        private void OnDestroy()
        {
            // Only the mobile listener added in Init is removed here.
            if (EBookUtils.isMobile)
            {
                MessageHelper.RemoveListener<Vector2>("On_Click_Book_NonInteract", OnClickBookNoninteract);
            }
        }
    }
}
