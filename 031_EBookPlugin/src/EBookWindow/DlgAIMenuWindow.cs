/*
 * Menu popup for the AI character: the user can toggle the character buttons, minimize or restore
 * the model, exit, or pick one of three characters. The static minState is also read by
 * DlgAICharacterWindow and DlgAISpeak and decides whether a choice shows the 3D model through
 * AICharacterManager or only changes DlgAIMinimum's sprite. The minimize, restore, exit and
 * character actions each end by closing this menu through CloseWindow. OnEnter also adds a
 * ClickOutsideClose component initialised with the panel rect, and SetCamera and
 * SetWindowPositionAtAIModel let other code aim and place the menu.
 */
using NDPluginsKit.UISystem;
using EBookWindow.Scripts;
using EBookPlugin.Scripts.AI;
using utils; // EBookUtils is 032's class in utils, not a namespace
using VL_CommonUITools.Scripts.UITextDot; // ClickOutsideClose, 091's
using UnityEngine;
using UnityEngine.UI;
using CameraType = EBookWindow.Scripts.CameraType;

namespace EBookWindow
{
    [UIResourceAttribute("EBook/AI/AIPrefabs", "DlgAIMenuWindow")]
    public class DlgAIMenuWindow : FrameworkBaseDlg
    {
        private Button switchBtn;
        private Button minBtn;
        private Button recoverBtn;
        private Button exitBtn;

        private Button maoZeDongBtn;
        private Button jiangJieShiBtn;
        private Button qiPaoNvBtn;

        /// <summary>
        /// Panel rect used both to initialise ClickOutsideClose and to place the menu beside the
        /// model.
        /// </summary>
        public Image AIMenuPanel;

        private Canvas canvas;

        /// <summary>
        /// Static, so the minimized or full state outlives this dialog and is shared with the other
        /// AI dialogs; true means the model is hidden and DlgAIMinimum stands in for it.
        /// </summary>
        public static bool minState = false;
        public override void OnEnter()
        {
            base.OnEnter();
            FrameworkUIBind mUIInfo = new FrameworkUIBind(this.transform);
            switchBtn = mUIInfo.GetComponent<Button>("SwitchBtn");
            minBtn = mUIInfo.GetComponent<Button>("MinBtn");
            recoverBtn = mUIInfo.GetComponent<Button>("RebackBtn");
            exitBtn = mUIInfo.GetComponent<Button>("ExitBtn");
            maoZeDongBtn = mUIInfo.GetComponent<Button>("MaoZeDongBtn");
            jiangJieShiBtn = mUIInfo.GetComponent<Button>("JiangJieShiBtn");
            qiPaoNvBtn = mUIInfo.GetComponent<Button>("QiPaoNvBtn");
            AIMenuPanel = mUIInfo.GetComponent<Image>("AIMenuPanel");
            // The parent canvas is cached for SetCamera and for positioning.
            canvas = this.GetComponentInParent<Canvas>();
            if (switchBtn) { switchBtn.onClick.AddListener(OnClickSwitchBtn); }
            if (minBtn) { minBtn.onClick.AddListener(OnClickMinBtn); }
            if (recoverBtn) { recoverBtn.onClick.AddListener(OnClickRecoverBtn); }
            // Only one of minimize and restore is visible, picked from minState so a reopened menu
            // matches the current state.
            SetActiveMinBtn(!minState);
            SetActiveRecoverBtn(minState);
            if (exitBtn) { exitBtn.onClick.AddListener(OnClickExitBtn); }
            if (maoZeDongBtn) { maoZeDongBtn.onClick.AddListener(OnClickMaoZeDongBtn); }
            if (jiangJieShiBtn) { jiangJieShiBtn.onClick.AddListener(OnClickJiangJieShiBtn); }
            if (qiPaoNvBtn) { qiPaoNvBtn.onClick.AddListener(OnClickQiPaoNvBtn); }

            if (AIMenuPanel)
            {
                this.transform.gameObject.AddComponent<ClickOutsideClose>().Init(AIMenuPanel.rectTransform, true, true);
            }
        }

        public void OnClickSwitchBtn()
        {
            if (maoZeDongBtn == null || jiangJieShiBtn == null || qiPaoNvBtn == null)
            {
                return; ;
            }
            // Each button flips its own visibility, so the three show or hide together only while
            // they start in the same state.
            maoZeDongBtn.gameObject.SetActive(!maoZeDongBtn.gameObject.activeInHierarchy);
            jiangJieShiBtn.gameObject.SetActive(!jiangJieShiBtn.gameObject.activeInHierarchy);
            qiPaoNvBtn.gameObject.SetActive(!qiPaoNvBtn.gameObject.activeInHierarchy);
        }

        /// <summary>
        /// Acts only when not yet minimized, in order: hide the model, close the speech dialog,
        /// open DlgAIMinimum with the current character's sprite, then swap which of minimize and
        /// restore is visible. The menu closes in either case.
        /// </summary>
        public void OnClickMinBtn()
        {
            if (minBtn == null)
            {
                return;
            }
            if (!minState)
            {
                minState = true;
                //隐藏模型
                AICharacterManager.Instance.DisableCurrentModel();
                //关闭对话框
                FrameworkUIManager.GetInstance().CloseWnd<DlgAISpeak>();
                //展示精简框
                var dlg = FrameworkUIManager.GetInstance().OpenWnd<DlgAIMinimum>(false) as DlgAIMinimum;
                if(dlg != null)
                {
                    dlg.ChangeSprite(AICharacterManager.Instance.curSelectType);
                }
                SetActiveMinBtn(false);
                SetActiveRecoverBtn(true);
            }
            CloseWindow();
        }

        /// <summary>
        /// Reverse of minimize: clears minState, shows the selected model, closes DlgAIMinimum and
        /// swaps the buttons back; a click while already full-size only closes the menu.
        /// </summary>
        public void OnClickRecoverBtn()
        {
            if (recoverBtn == null)
            {
                return;
            }
            if (minState)
            {
                minState = false;
                //显示模型
                AICharacterManager.Instance.HideAndShowModel(AICharacterManager.Instance.curSelectType, true);
                //关闭精简框
                FrameworkUIManager.GetInstance().CloseWnd<DlgAIMinimum>();
                SetActiveMinBtn(true);
                SetActiveRecoverBtn(false);
            }
            CloseWindow();
        }

        public void SetActiveMinBtn(bool isActive)
        {
            if (minBtn)
            {
                minBtn.gameObject.SetActive(isActive);
            }

        }

        public void SetActiveRecoverBtn(bool isActive)
        {
            if (recoverBtn)
            {
                recoverBtn.gameObject.SetActive(isActive);
            }
        }

        /// <summary>
        /// Closes the minimized dialog and hides the current model whatever minState is; minState
        /// itself is not changed here.
        /// </summary>
        public void OnClickExitBtn()
        {
            FrameworkUIManager.GetInstance().CloseWnd<DlgAIMinimum>();
            AICharacterManager.Instance.DisableCurrentModel();
            CloseWindow();
        }
        /// <summary>
        /// The choice is recorded first because ChangeMinimumSprite reads curSelectType; full state
        /// shows the model, minimized state only updates the sprite.
        /// </summary>
        public void OnClickMaoZeDongBtn()
        {
            AICharacterManager.Instance.curSelectType = CharacterType.MaoZeDong;
            if (!minState)
            {
                AICharacterManager.Instance.HideAndShowModel(AICharacterManager.Instance.curSelectType, true);
            }
            else
            {
                ChangeMinimumSprite();
            }
            CloseWindow();
        }

        /// <summary>
        /// Same flow as OnClickMaoZeDongBtn for another character type.
        /// </summary>
        public void OnClickJiangJieShiBtn()
        {
            AICharacterManager.Instance.curSelectType = CharacterType.JiangJieShi;
            if (!minState)
            {
                AICharacterManager.Instance.HideAndShowModel(AICharacterManager.Instance.curSelectType, true);
            }
            else
            {
                ChangeMinimumSprite();
            }
            CloseWindow();
        }

        /// <summary>
        /// Same flow as OnClickMaoZeDongBtn for another character type.
        /// </summary>
        public void OnClickQiPaoNvBtn()
        {
            AICharacterManager.Instance.curSelectType = CharacterType.QiPaoNv;
            if (!minState)
            {
                AICharacterManager.Instance.HideAndShowModel(AICharacterManager.Instance.curSelectType, true);
            }
            else
            {
                ChangeMinimumSprite();
            }
            CloseWindow();
        }

        #region 位置调整

        public void SetCamera(Camera camera)
        {
            if (canvas)
            {
                canvas.worldCamera = camera;
            }
        }

        /// <summary>
        /// 设置窗口位置毗邻人物模型
        /// </summary>
        public void SetWindowPositionAtAIModel()
        {
            // The AI camera, the UI camera, the panel and the canvas must all exist, or the menu
            // keeps its current position.
            var aicamera = EBookCamera.Instance.Get(CameraType.AI);
            var uicamera = EBookCamera.Instance.Get(CameraType.UI);
            if (AIMenuPanel == null || uicamera == null || aicamera == null || canvas == null)
            {
                return;
            }
            AICharacterManager.Instance.SetUiFollowCenterRight(AIMenuPanel.rectTransform, aicamera, uicamera, canvas);
        }

        private Vector3 offset = new Vector3(0.1f, 0.25f, 0);


        private void CloseWindow()
        {
            // Closes this menu by type through the UI manager.
            FrameworkUIManager.GetInstance().CloseWnd<DlgAIMenuWindow>();
        }
        #endregion

        private void ChangeMinimumSprite()
        {
            // The sprite changes only while DlgAIMinimum is open; otherwise nothing happens.
            var dlg = FrameworkUIManager.GetInstance().GetPDType<DlgAIMinimum>();
            if (dlg)
            {
                dlg.ChangeSprite(AICharacterManager.Instance.curSelectType);
            }
        }
        /// <summary>
        /// 是否选择的是界面
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        private bool IsCurrentChild(Transform target)
        {
            // Walks up the parent chain and returns true as soon as the target or any ancestor
            // carries DlgAIMenuWindow; reaching the root without one gives false. The target must
            // not be null.
            if (target.GetComponent<DlgAIMenuWindow>() != null)
            {
                return true;
            }
            if (target.parent != null)
            {
                return IsCurrentChild(target.parent);
            }
            return false;
        }
    }
}
