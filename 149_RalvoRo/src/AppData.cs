using Autofac;
using RalvoRo.LabFramework;

public class AppData
{
    private static LabObjUnitManager _labObjUnitManager = new LabObjUnitManager();
    public static LabObjUnitManager LabObjUnitManager
    {
        get { return _labObjUnitManager; }
    }

    /// <summary>
    /// The call has an empty body, so no items are loaded here; the registry fills only through
    /// AddObjUnit.
    /// </summary>
    public static void LoadLabObjData()
    {
        _labObjUnitManager.InitObjDataDictionary();
    }

    public static void UnLoadLabObjData()
    {
    }
}
