using System;
using System.Collections.Generic;

namespace note
{
    // 笔记信息
    [Serializable]
    public class NoteInfo
    {
        /// <summary>
        /// Key into NoteInfoMgr's note table; page lists refer to notes by this guid.
        /// </summary>
        public string guidNote;

        // 当前笔记（鼠标选中的文字）对应的信息
        public List<UITextInfo> listUITextInfo;

        public string noteContent;
    }
}
