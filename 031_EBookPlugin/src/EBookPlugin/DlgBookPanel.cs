/*
 * Runs the book panel dialog that is loaded from the BookPanel prefab path. OnEnter finds the
 * Loading and Progress objects and the Reset button, and wires the close and reset buttons to the
 * two events. Callers then drive the panel with SetLoadingActive, SetProgressActive and SetText,
 * and each of these does nothing for a part the prefab lacks.
 */
using UnityEngine;
using UnityEngine.UI;
using NDPluginsKit.UISystem;
using EBookPlugin.Scripts.ApplicationManager;
using EBookWindow;
using EBookPlugin.Scripts.PackageConfig;
using EBookWindow.Scripts.ReadingGlass;
using EBookPlugin.Scripts.PageViewController;
using EBookPlugin.Scripts.BookController;
using EBookPlugin.Scripts.WebPlayer;
using EBookPlugin.Scripts.Language;
using System;
using PriviZo.Statistic;

namespace EBookPlugin
{
    [UIResourceAttribute("EBook/Home/HomePrefabs/BookPanel")]
    public class DlgBookPanel : FrameworkBaseDlg
    {
        private GameObject mLoading;
        private GameObject mProgress;
        private Button btn_Reset;
        Text mText;

        /// <summary>
        /// 本地电子书关闭按钮委托
        /// </summary>
        public event Action clickBtnClose;

        public event Action clickBtnReset;

        /// <summary>
        /// OnEnter must run before the setters below. Until it does, every cached part is null and
        /// those calls return without effect.
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();
            FrameworkUIBind bind = new FrameworkUIBind(this.transform);
            UIAddListener.AddButtonListener(this.transform, "Background/Btn_Close", OnBtnClose);
            UIAddListener.AddButtonListener(this.transform, "Background/Btn_Reset", OnBtnReset);

            mLoading = bind.GetGameObject("Loading");
            mProgress = bind.GetGameObject("Progress");
            btn_Reset = bind.GetComponent<Button>("Btn_Reset");
            if(mLoading)
            {
                // SetText writes into the first Text found under Loading, so the loading message
                // lives on that object.
                mText = mLoading.GetComponentInChildren<Text>();
            }
        }

        public override bool IsPointerOverDlg(Vector2 screenPos, Camera camera)
        {
            return IsPointerOverUINode(this.transform, screenPos, camera);
        }

        void OnBtnClose()
        {
            // The window is closed before the handler runs, so subscribers see it already closed.
            FrameworkUIManager.GetInstance().CloseWnd<DlgBookPanel>();
            if (clickBtnClose != null)
            {
                clickBtnClose();
            }
        }

        void OnBtnReset()
        {
            if (clickBtnReset != null)
            {
                clickBtnReset();
            }
        }

        public void SetLoadingActive(bool value)
        {
            if (mLoading)
            {
                mLoading.SetActive(value);
            }
            if(btn_Reset)
            {
                // Reset cannot be clicked while loading is shown, and becomes clickable again when
                // loading is hidden.
                btn_Reset.interactable = !value;
            }
        }

        public void SetProgressActive(bool value)
        {
            if(mProgress)
            {
                mProgress.SetActive(value);
            }
        }

        public void SetText(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return;
            }

            if (mText == null)
            {
                return;
            }

            // The key is looked up in the language table. An empty or missing translation leaves
            // the current text in place instead of blanking it.
            string content = EBookLanguageManager.GetInstance().Get(key);
            if (string.IsNullOrEmpty(content))
            {
                return;
            }
            mText.text = content;
        }
    }
}
