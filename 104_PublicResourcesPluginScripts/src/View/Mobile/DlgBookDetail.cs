/*
 * Mobile book detail dialog. InitBookItemInfo takes a BookItemInfo and fills the cover, name,
 * author, introduction, content and bag buttons, while InitData separately loads a
 * recommended-for-you group through a chain of BookRequestApi callbacks. Collect and cancel
 * requests write isCollect back into the shared BookItemInfo and report the new state through
 * ResetCollectStateAction. The more button opens a mask panel that hides when the user clicks
 * outside its first child. Try-read hands the book to the store panel on mobile or to the public
 * resources panel otherwise, then closes through Close, which also fires OnCloseAction.
 */
using System;
using System.Collections.Generic;
using NDPluginsKit.UISystem;
using PublicResourcesPlugin.Scripts.Common;
using PublicResourcesPlugin.Scripts.Common.Mobile;
using PublicResourcesPlugin.Scripts.Enum;
using PublicResourcesPlugin.Scripts.Model;
using PublicResourcesPlugin.Scripts.View.Base;
using UniRx;
using utils;
using SingleTon = PublicResourcesPlugin.Scripts.Common.SingleTon<PublicResourcesPlugin.Scripts.Model.BookRequestApi>;
using PublicResourcesPlugin.Scripts.View.Mobile.BookGroup;
using UnityEngine;
using UnityEngine.UI;

namespace PublicResourcesPlugin.Scripts.View.Mobile
{
    /// <summary>
    /// 移动端-图书详情页
    /// </summary>
    [UIResource("PublicResourcesPlugin/DlgBookDetail")]
    public class DlgBookDetail : BaseDlg
    {
        /// <summary>
        /// Held by reference from the caller; the collect and cancel callbacks write isCollect
        /// straight back into this object.
        /// </summary>
        private BookItemInfo _bookItemInfo;
        private Image _bookPic;
        private Text _bookNameText;
        private Text _authorNameText;
        private Text _introduceText;
        private Text _contentText;
        private Button _tryReadBtn;
        private Button _addBagsBtn;
        private Button _bagsAddedBtn;
        private Button _bookDetailBackBtn;
        private Button _bookDetailMoreBtn;
        private Button _closeBtn;
        private RectTransform _bodyGroup;
        private GameObject _maskGroup;

        /// <summary>
        /// Invoked after the window is closed by any caller of Close.
        /// </summary>
        public Action OnCloseAction;
        /// <summary>
        /// Receives isCollect each time the bag buttons are reset, including the initial fill from
        /// InitBookItemInfo.
        /// </summary>
        public Action<bool> ResetCollectStateAction;
        
        
        protected override void InitView(FrameworkUIBind uiBind)
        {
            _bookPic = uiBind.GetComponent<Image>("BookPic");
            _bookNameText = uiBind.GetComponent<Text>("BookNameText");
            _authorNameText = uiBind.GetComponent<Text>("AuthorNameText");
            _introduceText = uiBind.GetComponent<Text>("IntroduceText");
            _contentText = uiBind.GetComponent<Text>("ContentText");
            _tryReadBtn = uiBind.GetComponent<Button>("TryreadBtn");
            _addBagsBtn = uiBind.GetComponent<Button>("AddBagsBtn");
            _bagsAddedBtn = uiBind.GetComponent<Button>("BagsAddedBtn");
            _maskGroup = uiBind.GetGameObject("MaskGroup");
            _bookDetailBackBtn = uiBind.GetComponent<Button>("BookDetailBackBtn");
            _bookDetailMoreBtn = uiBind.GetComponent<Button>("BookDetailMoreBtn");
            _bodyGroup = uiBind.GetComponent<RectTransform>("BodyGroup");
            _closeBtn = uiBind.GetComponent<Button>("CloseBtn");
        }
        
        protected override void InitListener()
        {
            AddButtonListener(_tryReadBtn, OnClickTryReadBtn);
            AddButtonListener(_addBagsBtn, OnClickAddBagBtn);
            AddButtonListener(_bagsAddedBtn, OnClickBagsAddedBtn);
            AddButtonListener(_bookDetailBackBtn, OnClickBackBtn);
            AddButtonListener(_bookDetailMoreBtn, OnClickMoreBtn);
            AddButtonListener(_closeBtn, OnClickCloseBtn);
        }
        
        protected override void InitData()
        {
            SingleTon.Instance.SyncData(null);
            InitRecommend();
            InitDetailGroup();
        }


        /// <summary>
        /// Skips a missing button or action, so an absent bind name leaves that button inert
        /// instead of throwing.
        /// </summary>
        private void AddButtonListener(Button btn, UnityEngine.Events.UnityAction action)
        {
            if (btn && action != null)
            {
                btn.onClick.AddListener(action);
            }
        }

        private void InitDetailGroup()
        {
            if (_maskGroup == null)
            {
                return;
            }

            // The outside-click test needs both the root canvas's camera and the mask's first
            // child, which is the region that counts as inside. If either is missing, no
            // ClickOutside is added.
            Camera cam = transform.root.GetComponent<Canvas>().worldCamera;
            RectTransform rect = _maskGroup.transform.GetChild(0).GetComponent<RectTransform>();
            if (rect == null || cam == null)
            {
                return;
            }
            ClickOutside outside = _maskGroup.gameObject.AddComponent<ClickOutside>();
            outside.Init(rect, cam, true, true);
            // Only hides the mask; the dialog itself stays open.
            outside.clickOutside += () => { _maskGroup?.gameObject.SetActive(false); };
        }

        private void SetBookPic()
        {
            if (_bookItemInfo == null || _bookPic == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(_bookItemInfo.bookId))
            {
                return;
            }
            // The book id is passed as the image guid. The sprite is assigned only when the loader
            // calls back, so the cover can appear after the text fields.
            SingleTon<ImageLoader>.Instance.LoadImageByGuid(_bookItemInfo.bookId, (texture2D =>
            {
                if (texture2D)
                {
                    Sprite sprite = UnityEngine.Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));
                    _bookPic.sprite = sprite;
                }
            }));
        }

        private void SetBookName()
        {
            if (_bookItemInfo == null || _bookNameText == null)
            {
                return;
            }

            _bookNameText.text = _bookItemInfo.name;
        }

        private void SetAuthorName()
        {
            if (_bookItemInfo == null || _authorNameText == null)
            {
                return;
            }

            _authorNameText.text = _bookItemInfo.author;
        }

        private void SetIntroduceText()
        {
            if (_bookItemInfo == null || _introduceText == null)
            {
                return;
            }
            // Hidden first, so a more button left visible by a previous book does not stay shown
            // for a text that fits.
            _bookDetailMoreBtn?.gameObject.SetActive(false);
            _introduceText.text = _bookItemInfo.description;
            // 绘制完成,获取省略状态
            Observable.NextFrame(FrameCountType.Update).Subscribe(_ =>
            {
                // Runs one frame later. If UITextDot has put its strMore marker into the text, the
                // text was shortened, so the more button is shown and every "@" is removed from
                // the displayed text.
                UITextDot dot = _introduceText.GetComponent<UITextDot>();
                if (dot && _introduceText.text.Contains(dot.strMore))
                {
                    _bookDetailMoreBtn?.gameObject.SetActive(true);
                    _introduceText.text = _introduceText.text.Replace("@", "");
                }
            });
        }

        private void SetContentText()
        {
            if (_bookItemInfo == null || _contentText == null)
            {
                return;
            }

            // Uses the same description field as the introduction, but without the next-frame
            // truncation check.
            _contentText.text = _bookItemInfo.description;
        }

        private void ResetBagBtn()
        {
            if (_bookItemInfo == null)
            {
                return;
            }
            
            // Exactly one bag button is visible: the add button when the book is not collected,
            // the added button when it is.
            _addBagsBtn?.gameObject.SetActive(!_bookItemInfo.isCollect);
            _bagsAddedBtn?.gameObject.SetActive(_bookItemInfo.isCollect);
            ResetCollectStateAction?.Invoke(_bookItemInfo.isCollect);
        }

        private void OnClickTryReadBtn()
        {
            // On mobile the book goes to DlgBookStorePanel.OnBookItemClick, otherwise to
            // DlgPublicResourcesPanel.OnResOpenAction. If the target panel is not found, nothing
            // is forwarded, but the dialog still closes.
            if (EBookUtils.isMobile)
            {
                var dlg = FrameworkUIManager.GetInstance().GetPDType<DlgBookStorePanel>();
                if (dlg)
                {
                    dlg.OnBookItemClick.Invoke(_bookItemInfo);
                }
            }
            else
            {
                var dlg = FrameworkUIManager.GetInstance().GetPDType<DlgPublicResourcesPanel>();
                if (dlg)
                {
                    dlg.OnResOpenAction.Invoke(_bookItemInfo);
                }
            }

            Close();
        }

        private void OnClickAddBagBtn()
        {
            if (_bookItemInfo == null)
            {
                return;
            }
            
            SingleTon.Instance.CollectBook(_bookItemInfo, finish =>
            {
                // The callback result becomes the new state, so a failed collect leaves isCollect
                // false and the add button showing.
                _bookItemInfo.isCollect = finish;  
                ResetBagBtn();
            });
        }
        
        private void OnClickBagsAddedBtn()
        {
            if (_bookItemInfo == null)
            {
                return;
            }
            
            // The cancel request takes a list of ids; here it is a one-element list with this
            // book's id.
            SingleTon.Instance.CancelCollectBook(new List<string>{_bookItemInfo.bookId}, finish =>
            {
                // Inverted because the callback reports whether the cancel succeeded: true sets
                // isCollect to false, while false keeps the book marked as collected.
                _bookItemInfo.isCollect = !finish;  
                ResetBagBtn();
            });
        }
        
        private void OnClickMoreBtn()
        {
            _maskGroup?.gameObject.SetActive(true);
        }
        
        private void OnClickBackBtn()
        {
            Close();
        }

        private void OnClickCloseBtn()
        {
            Close();
        }

        /// <summary>
        /// First step of the recommendation chain: an empty dimension id requests the top-level
        /// classify list.
        /// </summary>
        private void InitRecommend()
        {
            SingleTon.Instance.GetClassifyListByDimensionId(string.Empty, AfterGetFirstClassifyList);
        }

        private void AfterGetFirstClassifyList(List<ClassifyInfo> classifyInfos)
        {
            if (classifyInfos == null || classifyInfos.Count <= 0)
            {
                return;
            }

            // Every top-level entry whose ID equals ClassifyValueMgr.SystemValue triggers a
            // request for its child list. A list with no match shows no recommendations.
            for (int i = 0; i < classifyInfos.Count; i++)
            {
                if (classifyInfos[i].ID == SingleTon<ClassifyValueMgr>.Instance.SystemValue)
                {
                    SingleTon.Instance.GetClassifyListById(classifyInfos[i].ID, AfterGetSystemClassifyList);
                }
            }
        }
        
        private void AfterGetSystemClassifyList(List<ClassifyInfo> classifyList)
        {
            if (classifyList == null || classifyList.Count <= 0)
            {
                return;
            }

            // Find returns null when no child has the RecommendedForYouValue id, and
            // ShowClassifyBooks then returns without spawning anything.
            var recommendedForYou = classifyList.Find(o => o.ID == SingleTon<ClassifyValueMgr>.Instance.RecommendedForYouValue);
            ShowClassifyBooks(recommendedForYou);
        }
        
        private void ShowClassifyBooks(ClassifyInfo recommendedForYou)
        {
            if (recommendedForYou == null)
            {
                return;
            }

            // The classify's layout number is cast directly to BookGroupType. It picks both the
            // spawned prefab and the group component added to it, and the group is parented under
            // BodyGroup.
            BookGroupType bookGroupType = (BookGroupType) recommendedForYou.layout;
            var group = SingleTon<SpawnItem>.Instance.SpawnBookGroup(bookGroupType, _bodyGroup.gameObject);
            if (group == null)
            {
                return;
            }
            switch (bookGroupType)
            {
                case BookGroupType.Horizontal:
                    var horizontalBookGroup = group.AddComponent<HorizontalBookGroup>();
                    if (horizontalBookGroup)
                    {
                        horizontalBookGroup.BookGroupPresenter.SetData(recommendedForYou);
                    }

                    break;
                case BookGroupType.Vertical:
                    var verticalBookGroup = group.AddComponent<VerticalBookGroup>();
                    if (verticalBookGroup)
                    {
                        verticalBookGroup.BookGroupPresenter.SetData(recommendedForYou);
                    }

                    break;
                case BookGroupType.Grid:
                    var gridBookGroup = group.AddComponent<GridBookGroup>();
                    if (gridBookGroup)
                    {
                        gridBookGroup.BookGroupPresenter.SetData(recommendedForYou);
                    }

                    break;
            }
        }

        /// <summary>
        /// Public entry point. Each setter returns early when the info or its target field is null,
        /// so a null info changes nothing, including the bag buttons.
        /// </summary>
        public void InitBookItemInfo(BookItemInfo info)
        {
            _bookItemInfo = info;
            SetBookPic();
            SetBookName();
            SetAuthorName();
            SetIntroduceText();
            SetContentText();
            // Runs last, so ResetCollectStateAction fires after the visible fields are filled.
            ResetBagBtn();
        }

        /// <summary>
        /// Closes through the UI manager first and then notifies OnCloseAction.
        /// </summary>
        public void Close()
        {
            FrameworkUIManager.GetInstance().CloseWnd<DlgBookDetail>();
            if (OnCloseAction != null)
            {
                OnCloseAction();
            }
        }
    }
}
