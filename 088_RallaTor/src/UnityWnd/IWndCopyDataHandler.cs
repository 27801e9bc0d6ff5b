using System;

namespace RallaTor.UnityWnd
{
    /// <summary>Hands copy-data messages (their type and value) on to one registered callback.</summary>
    public interface IWndCopyDataHandler
    {
        int ExUserID { get; set; }
        void Excute(int id, object val);
        void Release();
        void RegisterCopyDataEvent(Action<int, object> callback);
    }
}
