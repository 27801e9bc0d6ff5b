/*
 * Color field: WColor holds a callback that runs with the widget's property when the main swatch
 * is clicked. UIColor builds the color UI in OnStart and keeps the swatch and Value in step with
 * the color picker.
 */
using System;
using Inspector.Layout;
using Inspector.UI;
using MeldeLor.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Inspector.UI
{
    [WidgetDrawer(typeof(UIColor))]
    class WColor : Widget
    {
        public Action<IInspectorProperty> OnColorSelect { get; set; }
        
        public WColor()
        {
            Layout = new LayoutEntry();
        }
    }
    
    class UIColor : UIWidget
    {
        /// <summary>
        /// The cast throws if the bound widget is not a WColor.
        /// </summary>
        public WColor color => (WColor)widget;

        private MainColorTape mainColorTape;
        
        protected override void OnStart()
        {
            base.OnStart();
            GameObject go = Factory.CreateColor();
            go.transform.SetParent(transform, false);
            
            mainColorTape = go.GetComponentInChildren<MainColorTape>();
            mainColorTape.OuelineWidth = -1;
            
            UnityEngine.UI.Button button = mainColorTape.GetComponent<UnityEngine.UI.Button>();
            button.onClick.AddListener(()=>
            {
                color.OnColorSelect?.Invoke(color.InspectorProperty);
            });
            
            ColorSucker colorSucker = go.GetComponentInChildren<ColorSucker>();
            colorSucker.OnColorValueChanged.AddListener((c)=>
            {
                mainColorTape.Color = c;
                // The swatch is updated directly and then Value is set, so a picker change reaches
                // both the display and the property.
                Value = c;
            });
        }

        protected override void OnValueChanged(object value)
        {
            // The value must be a boxed Color.
            mainColorTape.Color = (Color) value;
        }
    }
}
