/*
 * Registry of event objects. It creates them, binds them to GameObjects and finds them by
 * GameObject or integer id. It holds one common event object through a get and set pair, and
 * registers components for processing. Its per-frame entry points are Update, FixUpdate,
 * LateUpdate and Process.
 */
namespace SRInputEventSystemLib
{
    using UnityEngine;

    public interface ISREventObjManager
    {
        ISREventObject CreateEventObj();
        /// <summary>
        /// Returns an int, as GetEventObjectId does for a GameObject, and hands the event object
        /// back through the out parameter.
        /// </summary>
        int BindEventObject(UnityEngine.GameObject obj, out ISREventObject evObj);
        void CleanAllEventObjects();
        void DelProcess(ISREventComponent component);
        void DestroyEventObjectByGameObject(UnityEngine.GameObject obj);
        void DestroyEventObjectByID(int objId);
        void FixUpdate();
        int GetEventObjectId(UnityEngine.GameObject obj);
        ISREventObject GetEventObjectByGameObject(UnityEngine.GameObject obj);
        ISREventObject GetEventObjectByID(int objId);
        ISREventObject GetCommonEventObj();
        void LateUpdate();
        void Process();
        /// <summary>
        /// nIndex defaults to -1, the same default as ISREventComponent.StartUpdate's index.
        /// </summary>
        void RegistProcess(ISREventComponent component, int nIndex = -1);
        void SetCommonEventObj(ISREventObject evObj);
        void Update();
        void UnRegistProcess(ISREventComponent component);
    }
}
