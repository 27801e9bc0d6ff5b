/*
 * A button control that keeps its selectable base data and, when data exists, tags it with the
 * "BaseButton" prefab name.
 */
using UnityEngine;

namespace UIFramework
{
    public class UIButton : UISelectable
    {
        public UIButton():base()
        {

        }

        public UIButton(int id):base(id)
        {

        }

        public override void SetPrefabName()
        {
            if(ControlData != null)
            {
                ControlData.prefabName = "BaseButton";
            }
        }
    }
}
