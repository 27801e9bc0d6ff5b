/*
 * Interface only, with no behavior: it exposes a LabObjUnitManager, an ILabNode and a standalone
 * type, and offers three Clear methods. Methods whose names end in ByLua take object ids, type
 * names and JSON text to create, fetch, update or delete lab objects, with one delete overload
 * taking an id array and one create method reporting through a string callback.
 */
namespace RalvoRo
{
    public interface IApplicationImpl
    {
        LabObjUnitManager LabObjUnitManager { get; }
        ILabNode LabNode { get; }
        StandaLone.StandaLoneType UnityStandaloneType { get; }
        void ClearLabData();
        void ClearWithOutLabStep();
        void ClearGameStageData();
        #region Json
        void LabObjectCreateByLua(string id, string type, string JsonValue);
        void LabObjectAndSlaveObjCreateByLua(string id,string type,string JsonValue, System.Action<string> CreateCallBack);
        string LabObjectGetElementJsonByLua(string id);
        void LoadAllElementFinish();
        void LabObjectUpdatelByLua(string id);
        void LabObjectDelByLua(string[] ids);
        void LabObjectDelByLua(string id);
        void LabObjectUpdateByLua(string id, string type, string JsonValue);
        void InitLoadScene(bool IsPlayer);
        void SaveLocalLabObjUnitFromEleFile();
        void LoadScene();
        #endregion
    }
}
