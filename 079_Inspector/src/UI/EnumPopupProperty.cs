/*
 * Draws any Enum-typed property as a popup with its default label, after the base drawing.
 */
using System;
using Inspector.Layout;

namespace Inspector.UI
{
    [PropertyDrawer(typeof(Enum))]
    class EnumPopupProperty : Property
    {
        protected override void OnInspectorGUI()
        {
            base.OnInspectorGUI();
            InspectorLayout.EnumPopup(InspectorProperty, DefaultLabel);   
        }
    }
}
