/*
 * Declares the cursor operations that CursorManager implements by delegating to CursorUtility.
 * Cursors are registered, queried and changed by string name, and the optional int type on
 * currentCursor and RemoveCursor defaults to 0.
 */
namespace ASEInteractive
{
    using System;
    using SRInputInteractiveLib;
    using UnityEngine;

    public interface ICursorMgr
    {
        void Init(string cursorConfigPath);
        void AddCursor(string name, string texPath, Vector2 hotspot, string leftModel, string rightModel, Vector3 offset, uint level);
        string currentCursor(int type = 0);
        void DisactiveCursor(string name);
        int GetCount();
        CursorInfo GetCursorInfo(string name);
        int GetCursorLevel(string name);
        void SetCursorLevel(string name, uint nlevel);
        void SetActiveCursor(string name);
        void OnChangeAction(Action<string, string> action);
        void RemoveCursor(string name, int type = 0);
        void SetPCCursorInfo(string name, string texPath, Vector2 hotspot);
        void SetVRCursorInfo(string name, string leftModel, string rightmodel, Vector3 offset);
    }
}
