using UnityEngine;
using NDPluginsKit.UISystem;
using UnityEngine.UI;
using NotePlugin.BaseScripts.UITextDot;
using PelmeNo.UI.DragItem;
using System;
using VL_CommonUITools.Scripts.UITextDot;

namespace note
{
    /// <summary>
    /// 编辑笔记界面
    /// </summary>
    [UIResource("EBook/Note/NotePrefabs/DlgEditNote")]
    public class DlgEditNote : FrameworkBaseDlg
    {
        /// <summary>
        /// Draggable note editor: shows the selected passage, edits the note text and reports save,
        /// delete or cancel through events.
        /// </summary>
        private FrameworkUIBind uiBind;

        // 选中的文本
        private Text mTxtSelected;
        // 保存按钮文字
        private Text mTxtSave;
        private InputField mInputField;
        // 保存按钮
        private Button mBtnSave;
        // 删除按钮（默认是隐藏的，使用原有的笔记时显示）
        private GameObject mBtnDelete;
        // 编辑笔记
        private Transform m_editNote;
        // 画布节点
        private GameObject mGoCanvas;

        public override void OnEnter()
        {
            base.OnEnter();
            uiBind = new FrameworkUIBind(transform);
            mTxtSelected = uiBind.GetComponent<Text>("TxtSelected");
            mTxtSave = uiBind.GetComponent<Text>("BtnSaveText");
            mInputField = uiBind.GetComponent<InputField>("InputField");
            mBtnSave = uiBind.GetComponent<Button>("BtnSave");
            mBtnDelete = uiBind.GetGameObject("BtnDelete");
            UIAddListener.AddButtonListener(transform, "EditNote/BtnGroup/BtnCancel", OnClickCancel);
            UIAddListener.AddButtonListener(transform, "EditNote/BtnGroup/BtnDelete", OnClickDelete);
            UIAddListener.AddButtonListener(transform, "EditNote/BtnGroup/BtnSave", OnClickSave);
            m_editNote = uiBind.GetComponent<Transform>("EditNote");
            // Found by name; the drag and click-outside setup below is skipped entirely when it is
            // missing.
            mGoCanvas = GameObject.Find("MainCanvas");
            mInputField.onValueChanged.AddListener(OnContentChanged);
            // Save starts disabled until non-blank text is typed or an existing note is loaded.
            SetBtnSaveState(false);

            // 添加UITextDot脚本
            if (mTxtSelected != null)
            {
                mTxtSelected.gameObject.AddComponent<UITextDot>();
            }
            if (m_editNote != null && mGoCanvas != null)
            {
                // Clicks outside the EditNote panel close the dialog.
                gameObject.AddComponent<ClickOutsideClose>().Init(m_editNote.GetComponent<RectTransform>(), true, true);

                var drag = m_editNote.gameObject.AddComponent<VL_DragItem>();
                if (drag == null)
                {
                    return;
                }
                drag.canvasNode = mGoCanvas;
                // The panel itself is dragged, not a copy, and stays inside the canvas.
                drag.uiInstance = m_editNote.gameObject;
                drag.isDropSelf = true;
                drag.isNeedArea = true;
            }
        }

        /// <summary>
        /// Hit testing covers only the EditNote panel, not the whole dialog object.
        /// </summary>
        public override bool IsPointerOverDlg(Vector2 screenPos, Camera camera)
        {
            return IsPointerOverUINode(m_editNote, screenPos, camera, false, false);
        }

        /// <summary>
        /// 设置界面上方选中的文字
        /// </summary>
        /// <param name="content"></param>
        public void SetSelectedContent(string content)
        {
            // Empty content is ignored, so the previous text stays.
            if (string.IsNullOrEmpty(content))
            {
                return;
            }
            if (mTxtSelected == null)
            {
                return;
            }
            mTxtSelected.text = content;
        }

        ///<summary>
        ///设置笔记内容
        ///</summary>
        ///<param name="content"></param>
        public void SetNoteContent(string content)
        {
            // Empty content means a new note: the delete button stays hidden and the field is not
            // overwritten.
            if (string.IsNullOrEmpty(content))
            {
                return;
            }
            if (mInputField)
            {
                mInputField.text = content;
            }
            if (mBtnDelete == null)
            {
                return;
            }
            mBtnDelete.SetActive(true);
            // Assigning text raises OnContentChanged and enables Save; it is disabled again so an
            // unchanged note cannot be re-saved.
            SetBtnSaveState(false);
        }

        /// <summary>
        /// 笔记内容修改
        /// </summary>
        /// <param name="mContent"></param>
        private void OnContentChanged(string mContent)
        {
            // Only leading whitespace is ignored, so text made only of spaces or newlines keeps
            // Save disabled.
            mContent = mContent.TrimStart();
            if (mBtnSave == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(mContent))
            {
                SetBtnSaveState(false);
                return;
            }
            SetBtnSaveState(true);
        }

        /// <summary>
        /// 设置保存按钮的状态
        /// </summary>
        /// <param name="flag"></param>
        private void SetBtnSaveState(bool flag)
        {
            if (mBtnSave == null || mTxtSave == null)
            {
                return;
            }
            if (flag)
            {
                mBtnSave.interactable = true;
                mTxtSave.color = new Color32(53, 50, 46, 204);
            }
            else
            {
                mBtnSave.interactable = false;
                mTxtSave.color = new Color32(153, 148, 142, 255);
            }
        }

        // 保存按钮点击
        void OnClickSave()
        {
            if (OnNoteSave != null && mInputField != null)
            {
                // Passes the untrimmed text; the dialog closes even when nobody listens.
                OnNoteSave(mInputField.text);
            }
            FrameworkUIManager.GetInstance().CloseWnd<DlgEditNote>();
        }

        // 删除按钮点击
        void OnClickDelete()
        {
            // 删除说明：直接删除
            if (OnNoteDelete != null)
            {
                OnNoteDelete();
            }
        }

        // 取消按钮点击
        void OnClickCancel()
        {
            if (clickNoteCancel != null)
            {
                clickNoteCancel();
            }
            FrameworkUIManager.GetInstance().CloseWnd<DlgEditNote>();
        }

        /// <summary>
        /// 外部使用保存的委托（也就是点击保存时执行的委托）
        /// </summary>
        public event Action<string> OnNoteSave;

        /// <summary>
        /// 删除
        /// </summary>
        public event Action OnNoteDelete;

        /// <summary>
        /// 关闭
        /// </summary>
        public event Action clickNoteCancel;
    }
}
