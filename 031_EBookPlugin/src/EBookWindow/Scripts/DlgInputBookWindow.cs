/*
 * A dialog where the user types a book resource id. Confirm closes the window, stores the typed
 * text as the current book id and enters the reading state; the close button only closes the
 * window.
 */
using EBookPlugin.EBookState;
using NDPluginsKit.UISystem;
using UnityEngine;
using UnityEngine.UI;
using utils;

namespace EBookWindow.Scripts
{
    [UIResource("EBook/Home/HomePrefabs", "DlgInputBookWindow")]
    public class DlgInputBookWindow : FrameworkBaseDlg
    {
        private Button confirmBtn;
        private InputField resIdInputField;
        private Button closeButton;

        public override void OnEnter()
        {
            base.OnEnter();
            FrameworkUIBind bind = new FrameworkUIBind(transform);

            confirmBtn = bind.GetComponent<Button>("Button");
            resIdInputField = bind.GetComponent<InputField>("InputField");
            closeButton = bind.GetComponent<Button>("CloseButton");

            if (confirmBtn != null)
            {
                confirmBtn.onClick.AddListener(OnClickConfirm);
            }

            if(closeButton)
            {
                closeButton.onClick.AddListener(CloseWindow);
            }
        }

        /// <summary>
        /// The window is closed first, then the typed text is stored as is, even when empty, and
        /// the reading state is entered.
        /// </summary>
        private void OnClickConfirm()
        {
            if (resIdInputField == null)
            {
                return;
            }

            string resId = resIdInputField.text;
            FrameworkUIManager.GetInstance().CloseWnd<DlgInputBookWindow>();
            EBookGlobal.bookResId = resId;
            StateMgr.Instance.EnterState<ReadState>();
        }

        private void CloseWindow()
        {
            FrameworkUIManager.GetInstance().CloseWnd<DlgInputBookWindow>();
        }
    }
}
