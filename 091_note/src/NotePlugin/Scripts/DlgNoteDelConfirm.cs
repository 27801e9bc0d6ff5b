using System;
using UnityEngine;
using NDPluginsKit.UISystem;
using UnityEngine.UI;

namespace NotePlugin.Scripts
{
    /// <summary>
    /// Small confirm dialog; it closes itself before running the callback, so the callback may
    /// safely open another window.
    /// </summary>
    [UIResource("EBook/Note/NotePrefabs/DlgNoteDelConfirm")]
    public class DlgNoteDelConfirm : FrameworkBaseDlg
    {
        public override void OnEnter()
        {
            base.OnEnter();
            // The button paths must match the prefab hierarchy, otherwise the buttons are not
            // wired.
            UIAddListener.AddButtonListener(transform, "background/BtnOk", OnClickOk);
            UIAddListener.AddButtonListener(transform, "background/BtnCancel", OnClickCancel);
        }

        void OnClickOk()
        {
            FrameworkUIManager.GetInstance().CloseWnd<DlgNoteDelConfirm>();
            if (clickOnDelete != null)
            {
                clickOnDelete();
            }
        }

        void OnClickCancel()
        {
            FrameworkUIManager.GetInstance().CloseWnd<DlgNoteDelConfirm>();
            if (clickOnCancel != null)
            {
                clickOnCancel();
            }
        }

        // 删除按钮点击（委托存储地）
        public Action clickOnDelete;

        // 取消按钮点击（委托存储地
        public Action clickOnCancel;
    }
}
