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
    /// Loads the units listed in StreamingAssets/LabObjUnit.xml; further units come through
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
