/*
 * Holds one callback for window copy-data events and forwards each Excute call's id and value to
 * it. Registering replaces any earlier callback, and after Release, Excute does nothing.
 */
namespace RallaTor.UnityWnd
{
    using System;
    using UnityEngine;

    public class WndCopyDataDefaultHandler : IWndCopyDataHandler
    {
        public int ExUserID { get; set; }
        public Action<int, object> WndCopyDataCallback{ get; set; }
        
        public void Excute(int id, object val)
        {
            if (this.WndCopyDataCallback != null)
            {
                this.WndCopyDataCallback(id, val);
            }
        }

        public void Release()
        {
            this.WndCopyDataCallback = null;
        }

        public void RegisterCopyDataEvent(Action<int, object> callback)
        {
            this.WndCopyDataCallback = callback.Invoke;
        }
    }
}
