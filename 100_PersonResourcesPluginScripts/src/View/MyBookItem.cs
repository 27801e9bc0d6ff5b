/*
 * Scroll-view cell for one collected book, used on the desktop shelf and in the mobile book bag.
 * The scroll view calls UpdateContent to bind a BookItemInfo. That call feeds the
 * MyWorkItemPresenter, which sends name and cover back through IFrontCategoryResItem, registers
 * the cell in BookItemMgr and sets which parts show. The scroll view also calls UpdatePosition,
 * which poses the cell by scrubbing an Animator state. Opening a book goes through the presenter
 * on desktop and through DlgMyBookBag on mobile. Check-box helpers let the list presenter enter
 * manage mode and read selections. Widgets are found by child name in Awake, so any missing child
 * stays null.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PersonResourcesPlugin.Scripts.Interface;
using NDPluginsKit.UISystem;
using PersonResourcesPlugin.Scripts.Presenter;
using FancyScrollView;
using PersonResourcesPlugin.Scripts.Common;
using utils;
using UnityEngine.EventSystems;

namespace PersonResourcesPlugin.Scripts.View
{
    /// <summary>
    /// Implements IFrontCategoryResItem so its own presenter can push the item name and cover back
    /// into it.
    /// </summary>
    public class MyBookItem : FancyScrollViewCell<BookItemInfo, MyBookScrollViewContext>, IFrontCategoryResItem
    {
        /// <summary>
        /// 数字资源项展示Presenter
        /// </summary>
        MyWorkItemPresenter MyBookItemPresenter;
        /// <summary>
        /// 资源项item名称
        /// </summary>
        Text tvName;
        /// <summary>
        /// 资源下载按钮
        /// </summary>
        [SerializeField]
        Button btnDownLoad;
        /// <summary>
        /// 资源打开按钮
        /// </summary>
        Button btnOpen;

        /// <summary>
        /// 封面
        /// </summary>
        Image ivCover;

        /// <summary>
        /// 下载进度条
        /// </summary>
        Image ivProgress;

        /// <summary>
        /// 下载进度提示
        /// </summary>
        Text tvProgress;

        /// <summary>
        /// 下载进度完成图标
        /// </summary>
        Image ivDownLoaded;

        /// <summary>
        /// 选中状态
        /// </summary>
        Toggle togSelectState;

        /// <summary>
        /// 下载状态
        /// </summary>
        Image ivDownloadState;

        /// <summary>
        /// 下载进度面板
        /// </summary>
        Transform mTfProgressPanel;

        /// <summary>
        /// 执行动画的component
        /// </summary>
        Animator mAnimator;

        /// <summary>
        /// 下载进度条底框
        /// </summary>
        Transform mTfProgressBg;

        /// <summary>
        /// 阴影
        /// </summary>
        GameObject mShadow;

        /// <summary>
        /// 已无更多
        /// </summary>
        GameObject mNoMoreGroup;

        /// <summary>
        /// 图书背景区域
        /// </summary>
        GameObject mBgGroup;

        /// <summary>
        /// 小图书区
        /// </summary>
        GameObject mSmallBookGroup;

        /// <summary>
        /// 移动端太初空间上是小图书状态
        /// </summary>
        bool _isSmallBookGroupDragging = false;

        /// <summary>
        /// 滚动计算的位置
        /// </summary>
        float currentPosition = 0;

        /// <summary>
        /// 桌面书架动效
        /// </summary>
        static readonly int ScrollTriggerHash = Animator.StringToHash("DeskBookAnimation");

        /// <summary>
        /// 移动端太初空间动效
        /// </summary>
        static readonly int MobileScrollTriggerHash = Animator.StringToHash("MobileDeskBookAnimation");

        /// <summary>
        /// Order matters: the presenter must exist before any SetPresenterData call, and listeners
        /// are attached to the widgets InitView has just found.
        /// </summary>
        private void Awake()
        {
            InitPresenter();
            InitView();
            InitListener();
        }

        /// <summary>
        /// 初始化presenter
        /// </summary>
        private void InitPresenter()
        {
            MyBookItemPresenter = new MyWorkItemPresenter(this, this.gameObject);
        }

        /// <summary>
        /// Presenter数据绑定方法
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="data"></param>
        public void SetPresenterData<T>(T data)
        {
            // Forwards to the presenter, which keeps only BookItemInfo data.
            MyBookItemPresenter.SetPresenterData(data);
        }

        /// <summary>
        /// 初始化界面元素
        /// </summary>
        private void InitView()
        {
            // Lookups are by child name; the serialized btnDownLoad is overwritten here with the
            // lookup result.
            FrameworkUIBind fb = new FrameworkUIBind(this.transform);
            if (fb != null)
            {
                tvName = fb.GetComponent<Text>("bookname");
                ivCover = fb.GetComponent<Image>("bookcover");
                btnDownLoad = fb.GetComponent<Button>("DownloadButton");
                btnOpen = fb.GetComponent<Button>("OpenButton");
                mTfProgressPanel = fb.GetComponent<Transform>("DownloadProgressPanel");
                ivProgress = fb.GetComponent<Image>("DownloadProgress");
                tvProgress = fb.GetComponent<Text>("DownloadTip");
                ivDownLoaded = fb.GetComponent<Image>("Downloaded");
                togSelectState = fb.GetComponent<Toggle>("SelectState");
                ivDownloadState = fb.GetComponent<Image>("DownloadState");
                mAnimator = this.gameObject.GetComponent<Animator>();
                mTfProgressBg = fb.GetComponent<Transform>("ProgressBg");
                mShadow = fb.GetGameObject("Shadow");
                mNoMoreGroup = fb.GetGameObject("NoMorePic");
                mBgGroup = fb.GetGameObject("Bg");
                mSmallBookGroup = fb.GetGameObject("SmallBookGroup");
            }
        }

        /// <summary>
        /// 初始化监听
        /// </summary>
        private void InitListener()
        {
            if (btnDownLoad)
            {
                btnDownLoad.onClick.AddListener(OnPressedCell);
            }
            if (btnOpen)
            {
                btnOpen.onClick.AddListener(OnBtnOpenClick);
            }
            if (togSelectState)
            {
                togSelectState.onValueChanged.AddListener(OnSelectStateChange);
            }
            if (mSmallBookGroup)
            {
                InitSmallBookGroup();
            }
            if (mNoMoreGroup)
            {
                mNoMoreGroup.GetComponent<Button>().onClick.AddListener(OnClickNoMorePic);
            }
        }

        /// <summary>
        /// 初始化太初空间移动端小图书
        /// </summary>
        private void InitSmallBookGroup()
        {
            // Runs only when the small-book group carries an EventTrigger, and adds click, drag
            // and end-drag entries once, from Awake.
            if (mSmallBookGroup && mSmallBookGroup.GetComponent<EventTrigger>())
            {
                var trigger = mSmallBookGroup.GetComponent<EventTrigger>();
                if (trigger.triggers.Count == 0)
                {
                    trigger.triggers = new List<EventTrigger.Entry>();
                }
                UnityEngine.Events.UnityAction<BaseEventData> pointClick = (data) =>
                {
                    // Drag sets the flag and EndDrag clears it, so a click reported while the
                    // group is being dragged does not open the list.
                    if (!_isSmallBookGroupDragging)
                    {
                        OnSmallBookGroupClick();
                    }
                };
                EventTrigger.Entry entryPointClick = new EventTrigger.Entry();
                entryPointClick.eventID = EventTriggerType.PointerClick;
                entryPointClick.callback.AddListener(pointClick);
                trigger.triggers.Add(entryPointClick);

                UnityEngine.Events.UnityAction<BaseEventData> drag = (data) =>
                {
                    _isSmallBookGroupDragging = true;
                };
                EventTrigger.Entry entryDrag = new EventTrigger.Entry();
                entryDrag.eventID = EventTriggerType.Drag;
                entryDrag.callback.AddListener(drag);
                trigger.triggers.Add(entryDrag);

                UnityEngine.Events.UnityAction<BaseEventData> endDrag = (data) =>
                {
                    _isSmallBookGroupDragging = false;
                };
                EventTrigger.Entry entryEndDrag = new EventTrigger.Entry();
                entryEndDrag.eventID = EventTriggerType.EndDrag;
                entryEndDrag.callback.AddListener(endDrag);
                trigger.triggers.Add(entryEndDrag);
            }
        }

        /// <summary>
        /// 移动端图书合集打开事件
        /// </summary>
        private void OnSmallBookGroupClick()
        {
            var myBookBag = FrameworkUIManager.GetInstance().GetPDType<DlgMyBookBag>();
            if (myBookBag)
            {
                myBookBag.ShowListMode();
            }
        }

        /// <summary>
        /// 打开书籍
        /// </summary>
        private void OnBtnOpenClick()
        {
            // Mobile opens through DlgMyBookBag with the presenter's bound book; desktop goes
            // through MyWorkItemPresenter.OpenBook and its DlgPersonResuorcesPanel guard.
            if (EBookUtils.isMobile)
            {
                var dlg = FrameworkUIManager.GetInstance().GetPDType<DlgMyBookBag>();
                if (dlg)
                {
                    dlg.OnResOpen(MyBookItemPresenter.Bmi);
                }
            }
            else
            {
                MyBookItemPresenter.OpenBook();
            }
        }

        /// <summary>
        ///  状态发生改变
        /// </summary>
        private void OnSelectStateChange(bool isOn)
        {
            
        }

        /// <summary>
        /// 移动端太初空间跳转尚图馆
        /// </summary>
        private void OnClickNoMorePic()
        {
            // Tapping the no-more tile sends the bag dialog to the work hall; nothing happens when
            // that dialog is not found.
            var dlg = FrameworkUIManager.GetInstance().GetPDType<DlgMyBookBag>();
            if (dlg)
            {
                dlg.GotoWorkHall();
            }
        }

        /// <summary>
        /// 设置封面
        /// </summary>
        public void SetConverSprite(Texture2D texture2D)
        {
            if (ivCover)
            {
                // A null texture, such as one from a failed load, falls back to the default cover
                // from Resources; otherwise each call makes a new sprite covering the whole
                // texture, with the pivot centred.
                if (texture2D != null)
                {
                    var sprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));
                    ivCover.sprite = sprite;
                }
                else
                {
                    var sprite = Resources.Load<Sprite>("PublicResourcesPlugin/Sprite/DefaultBookPic");
                    ivCover.sprite = sprite;
                }
            }
        }

        /// <summary>
        /// 设置下载状态
        /// </summary>
        /// <param name="isDownLoadDone"></param>
        public void SetDownLoadState(bool isDownLoadDone)
        {
            // Done shows the open button and hides the download button and progress background;
            // not done is the reverse.
            if (btnOpen)
            {
                btnOpen.gameObject.SetActive(isDownLoadDone);
            }
            if (btnDownLoad)
            {
                btnDownLoad.gameObject.SetActive(!isDownLoadDone);
            }
            if (mTfProgressBg)
            {
                mTfProgressBg.gameObject.SetActive(!isDownLoadDone);
            }
        }

        /// <summary>
        /// 设置下载进度
        /// </summary>
        /// <param name="progress"></param>
        public void SetDownLoadProgress(double progress)
        {
            // Only values strictly between 0 and 1 change the cell, so the final state is set by
            // SetDownLoadState. Example: 0.456 gives a fillAmount of 0.456 and the text 46%, since
            // F0 rounds to a whole number.
            if (progress >= 1 || progress <= 0) return;

            if (btnDownLoad)
            {
                btnDownLoad.gameObject.SetActive(false);
            }
            if (mTfProgressBg)
            {
                mTfProgressBg.gameObject.SetActive(true);
            }
            if (ivProgress)
            {
                ivProgress.fillAmount = (float)progress;
            }
            if (tvProgress)
            {
                tvProgress.text = (progress * 100).ToString("F0") + "%";
            }
        }

        /// <summary>
        /// 设置item名称
        /// </summary>
        /// <param name="strName"></param>
        public void SetItemName(string strName)
        {
            // Called by the presenter with the bound book's name.
            if (tvName)
            {
                tvName.text = strName;
            }
        }

        /// <summary>
        /// 切换管理状态toggle显示状态
        /// </summary>
        public void ShowToggle(bool isShow)
        {
            // Only shows or hides the check box; its check state is kept.
            if (togSelectState)
            {
                togSelectState.gameObject.SetActive(isShow);
            }
        }

        /// <summary>
        /// 切换选中状态
        /// </summary>
        /// <param name="isActive"></param>
        public void ChangeToggleState(bool isActive)
        {
            if (togSelectState)
            {
                // Unlike ShowToggle, hiding also clears isOn, so a cell leaving manage mode is not
                // later reported as selected by the list presenter.
                togSelectState.gameObject.SetActive(isActive);
                if (!isActive)
                {
                    togSelectState.isOn = false;
                }
            }
        }

        /// <summary>
        /// 选中按钮toggle状态
        /// </summary>
        /// <param name="isOn"></param>
        public void Select(bool isOn)
        {
            togSelectState.isOn = isOn;
        }

        /// <summary>
        /// 获取选中状态
        /// </summary>
        public bool GetSelectState()
        {
            // Read by FrontCategoryPresenter.JudgHaveSelect to collect the selected book ids.
            return togSelectState.isOn;
        }

        /// <summary>
        /// 滚动列表Item创建
        /// </summary>
        /// <param name="itemData"></param>
        public override void UpdateContent(BookItemInfo itemData)
        {
            // The !this test catches a cell whose Unity object was destroyed while still
            // referenced.
            if (itemData == null)
            {
                return;
            }
            if (!this)
            {
                return;
            }
            // Works on the MyBookItem found on this GameObject, adding one if none exists.
            MyBookItem item = this.gameObject.GetComponent<MyBookItem>();
            if (item == null)
            {
                item = this.gameObject.AddComponent<MyBookItem>();
            }
            if (item)
            {
                item.SetPresenterData(itemData);
                // The registry keeps the last cell added for each bookId; a recycled cell showing
                // another book is registered again under the new id.
                BookItemMgr.GetInstance().AddBookItem(itemData.bookId, item);
                // On desktop the check box follows the shared manage flag. On mobile it is forced
                // hidden below, and sentinel book ids pick the layout. Ebook_Mobile_EmptyBook
                // shows only the no-more group, and Ebook_Mobile_GroupBook shows only the
                // small-book group. Any other id shows the name and background.
                item.ShowToggle(BookItemMgr.GetInstance().IsManaged);

                // 移动端微光图书馆
                if (EBookUtils.isMobile)
                {
                    // 添加更多
                    item.SetActiveNoMoreGroup(itemData.bookId == "Ebook_Mobile_EmptyBook");
                    // name组
                    item.SetActiveNameGroup(itemData.bookId != "Ebook_Mobile_EmptyBook" && itemData.bookId != "Ebook_Mobile_GroupBook");
                    // 背景底图
                    item.SetActiveBgGroup(itemData.bookId != "Ebook_Mobile_EmptyBook" && itemData.bookId != "Ebook_Mobile_GroupBook");
                    // 收藏图书合集
                    item.SetActiveSmallBookGroup(itemData.bookId == "Ebook_Mobile_GroupBook");
                    if (itemData.bookId == "Ebook_Mobile_GroupBook" && mSmallBookGroup)
                    {
                        var dlg = FrameworkUIManager.GetInstance().GetPDType<DlgMyBookBag>();
                        if (dlg)
                        {
                            // The group cell asks DlgMyBookBag to fill its small-book area.
                            dlg.InitSmallBookContent(mSmallBookGroup.transform, false);
                        }
                    }
                    // 勾选按钮
                    item.ShowToggle(false);
                }
                else
                {
                    //桌面微光图书馆
                    item.ShowToggle(BookItemMgr.GetInstance().IsManaged);
                }
                
            }

            //选中状态设置
            if (Context != null && tvName && tvName.transform.parent && !EBookUtils.isMobile)
            {
                // Desktop only: the name area shows only on the cell at the selected index. For
                // example, with SelectedIndex 2, cells 0, 1 and 3 hide it.
                var isOpen = Context.SelectedIndex == DataIndex;
                tvName.transform.parent.gameObject.SetActive(isOpen);
            }
        }

        /// <summary>
        /// 滚动设置
        /// </summary>
        /// <param name="position"></param>
        public override void UpdatePosition(float position)
        {
            currentPosition = position;

            if (mAnimator)
            {
                if (EBookUtils.isMobile)
                {
                    // The position becomes the normalized time within the scroll animation state,
                    // and layer -1 lets the Animator find the state by hash; for example, 0.5
                    // jumps to the midpoint.
                    mAnimator.Play(MobileScrollTriggerHash, -1, position);
                }
                else
                {
                    mAnimator.Play(ScrollTriggerHash, -1, position);
                }

                // Speed 0 freezes the Animator on that frame, so the pose changes only when the
                // scroll view calls UpdatePosition again.
                mAnimator.speed = 0;
            }
        }

        /// <summary>
        /// 点击书籍
        /// </summary>
        void OnPressedCell()
        {
            // A press on the already selected cell opens its book; a press on any other cell is
            // passed to the context to handle.
            if(Context.SelectedIndex == DataIndex)
            {
                MyBookItemPresenter.OpenBook();
            }
            else
            {
                if (Context != null) Context.OnPressedCell(this);
            }
        }

        /// <summary>
        /// 修改阴影开关
        /// </summary>
        /// <param name="isActive"></param>
        public void SetActiveShadow(bool isActive)
        {
            // This and the following SetActive helpers do nothing when their part was not found.
            if (mShadow)
            {
                mShadow.SetActive(isActive);
            }
        }

        /// <summary>
        /// 修改已无更多界面开关
        /// </summary>
        /// <param name="isActive"></param>
        public void SetActiveNoMoreGroup(bool isActive)
        {
            if (mNoMoreGroup)
            {
                mNoMoreGroup.SetActive(isActive);
            }
        }

        /// <summary>
        /// 修改名称区域开关
        /// </summary>
        /// <param name="isActive"></param>
        public void SetActiveNameGroup(bool isActive)
        {
            // The name group is the name text's parent, the same object UpdateContent shows only
            // on the selected desktop cell.
            if (tvName && tvName.transform.parent)
            {
                tvName.transform.parent.gameObject.SetActive(isActive);
            }
            
        }

        /// <summary>
        /// 修改背景图组开关
        /// </summary>
        /// <param name="isActive"></param>
        public void SetActiveBgGroup(bool isActive)
        {
            if (mBgGroup)
            {
                mBgGroup.SetActive(isActive);
            }
        }

        /// <summary>
        /// 修改小图书区域开关
        /// </summary>
        /// <param name="isActive"></param>
        public void SetActiveSmallBookGroup(bool isActive)
        {
            if (mSmallBookGroup)
            {
                mSmallBookGroup.SetActive(isActive);
            }
        }
    }
}
