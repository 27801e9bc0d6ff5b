using System;
using RichTextControl.Editor.Interface;

namespace RichTextControl.Editor.ApplyInfo
{
    /// <summary>
    /// What a toolbar section (BaseBehavior) applies its edits to: the control, the editor's input field and its
    /// selection, handed over by SetEditInfo.
    /// </summary>
    public abstract class ApplyInfo
    {
        public IEditInfo EditInfo { get; private set; }

        public void SetEditInfo(IEditInfo editInfo)
        {
            if (editInfo == null) throw new ArgumentNullException("editInfo");
            EditInfo = editInfo;
        }
    }
}
