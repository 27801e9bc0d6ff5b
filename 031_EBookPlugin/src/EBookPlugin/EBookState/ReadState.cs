/*
 * Reading state: entering opens the book named by the shared global id, name and author fields,
 * and exiting clears the last book id, then tells the window manager reading ended.
 */
using EBookPlugin.Scripts;
using EBookPlugin.Scripts.EBookUI;
using UnityEngine;
using utils;

namespace EBookPlugin.EBookState
{
    public class ReadState : IState
    {
        public virtual bool EnterState()
        {
            if (string.IsNullOrEmpty(EBookGlobal.bookResId))
            {
                Debug.LogError("ReadState.EnterState error: BookResId is empty.");
                // Returns true even with no id, so entering is not reported as failed; only an
                // error is logged.
                return true;
            }
            EBookMain.Instance.OpenBookById(EBookGlobal.bookResId, EBookGlobal.bookName, EBookGlobal.bookAuthor);
            return true;
        }

        public void Process()
        {
        }

        public virtual bool ExitState()
        {
            EBookUtils.lastBookResId = string.Empty;
            DlgWindowMgr.GetInstance().OnExitRead();
            return true;
        }
    }
}
