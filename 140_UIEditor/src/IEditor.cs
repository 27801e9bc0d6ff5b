/*
 * Declares the editor lifecycle. Initialize places the attribute inspector, toolbar and control
 * panel, and StartPlay and EndPlay enter and leave play mode with a failure callback. The
 * StartEdit overloads begin editing in general or for one resource id. Members marked Obsolete
 * stay declared, so calls to them still compile, with a warning.
 */
using UnityEngine;

namespace UIEditor
{
    public interface IEditor
    {
        void Initialize(Vector3 attributeInspectorPosition, Vector3 toolbarPosition, Vector3 controlPanelPosition);
        /// <summary>
        /// 该接口已经废弃
        /// </summary>
        /// <param name="rootGameObject"></param>
        [System.Obsolete("该接口已经废弃")]
        void SetRootGameObject(GameObject rootGameObject);
        [System.Obsolete("该接口已经废弃")]
        void SetCamera(Camera camera);
        [System.Obsolete("该接口已经废弃")]
        void Create();
        [System.Obsolete("该接口已经废弃")]
        void Load(string resourceId, bool editable, System.Action<string> success, System.Action<string> fail);
        [System.Obsolete("该接口已经废弃")]
        void Save(string resourceId, System.Action<string> success, System.Action<string> fail);
        void StartPlay(System.Action<string> fail);
        void EndPlay();
        //开始编辑
        void StartEdit();
        //开始编辑窗口
        void StartEdit(string resourceId);
        [System.Obsolete("Unload函数已经过期, 请调用新函数Unload(string resourceId)")]
        void Unload();
        [System.Obsolete("该接口已经废弃")]
        void Unload(string resourceId);
    }
}
