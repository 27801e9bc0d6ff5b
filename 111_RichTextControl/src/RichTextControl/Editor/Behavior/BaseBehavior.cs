/*
 * Abstract MonoBehaviour base for the editor toolbars. Awake creates the subclass's ApplyInfo
 * before calling OnAwake, so _applyInfo exists before controls are wired. After SetEditInfo links
 * an edit info, the current character formatting is read through ParagraphHelper and pushed to the
 * subclasses' OnUpdateUi and OnUpdateAlignUi overrides.
 */
using System;

using UnityEngine;
using RichTextControl.Editor.ApplyInfo;
using RichTextControl.Editor.Interface;

namespace RichTextControl.Editor.Behavior
{
    public abstract class BaseBehavior : MonoBehaviour
    {
        protected ApplyInfo.ApplyInfo _applyInfo;

        protected abstract void ApplyInfoInitialize();

        protected abstract void OnAwake();

        protected void Awake()
        {
            ApplyInfoInitialize();
            OnAwake();
        }

        /// <summary>
        /// Requires Awake to have run, since it uses _applyInfo.
        /// </summary>
        public virtual void SetEditInfo(IEditInfo editInfo)
        {
            if(editInfo == null)
            {
                throw new ArgumentNullException("editInfo");
            }

            _applyInfo.SetEditInfo(editInfo);
            // Refreshes the UI from the caret at the end of the input, using the input length as
            // the caret index.
            OnCaretPositionChange(editInfo.InputField.Length);
        }

        private void OnCaretPositionChange(int index)
        {
            var richInfo = ParagraphHelper.GetCaretCharInfo(_applyInfo.EditInfo, index);
            if (richInfo != null)
            {
                OnUpdateUi(richInfo);
                OnUpdateAlignUi(richInfo.Alignment);
            }
        }

        /// <summary>
        /// Combines the formatting of a selected range: &amp;= clears a flag as soon as any
        /// character lacks it, and an empty range leaves the values as constructed.
        /// </summary>
        void OnSelectedChanged(int startIndex, int endIndex)
        {
            var richInfoList = ParagraphHelper.GetRangeCharInfos(_applyInfo.EditInfo, startIndex, endIndex);
            var richInfo = new RichTextInfoBrige();
            foreach (var item in richInfoList)
            {
                richInfo.IsBold &= item.IsBold;
                richInfo.IsItalic &= item.IsItalic;
                richInfo.IsStrike &= item.IsStrike;
                richInfo.IsSubMark &= item.IsSubMark;
                richInfo.IsSupMark &= item.IsSupMark;
                richInfo.IsUnderline &= item.IsUnderline;
            }

            OnUpdateUi(richInfo);
            OnUpdateAlignUi(richInfo.Alignment);
        }

        protected virtual void OnUpdateUi(RichTextInfoBrige richTextInfoBrige) { }

        protected virtual void OnUpdateAlignUi(TextAnchor anchor) { }
    }
}
