/*
 * A plain panel control that carries only base UIControlData and marks it with the "BasePanel"
 * prefab name.
 */
namespace UIFramework
{
    public class UIPanel : UIControlBase
    {
        public UIPanel():base()
        {
            // Both constructors create the data, so SetPrefabName finds it non-null.
            ControlData = new UIControlData();
        }

        public UIPanel(int id):base(id)
        {
            ControlData = new UIControlData();
        }

        public override void SetPrefabName()
        {
            if(ControlData != null)
            {
                ControlData.prefabName = "BasePanel";
            }
        }
    }
}
