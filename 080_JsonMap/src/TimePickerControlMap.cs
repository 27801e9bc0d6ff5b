/*
 * Populates a TimePickerControl from JSON. After the base ControlMap pass, each key names a nested
 * part and passes its JSON to the map for that part's type. These parts are the input field, the
 * clean button, the panels, the three scroll views for hour, minute and second, and the AM and PM
 * toggles. The Time key fills the picker's TimeData through TimeDataMap, and CurrentStyle is
 * parsed from an enum name. OnDeserialized runs last unless the control is flagged Is3dpControl.
 */
using Autofac;
using MeldeLor.UI;
using SimpleJSON;
using TimePickerControl;

namespace JsonMap
{
    [Register(typeof (IMap), typeof (TimePickerControl.TimePickerControl))]
    public class TimePickerControlMap : ControlMap
    {
        public const string InputField = "InputField";
        public const string CleanButton = "CleanButton";
        public const string Icon = "Icon";
        public const string PickerPanel = "PickerPanel";
        public const string HourView = "HourView";
        public const string MinuteView = "MinuteView";
        public const string SecondView = "SecondView";
        public const string ExtendPanel = "ExtendPanel";
        public const string AmToggle = "AmToggle";
        public const string PmToggle = "PmToggle";
        public const string Time = "Time";
        public const string CurrentStyle = "CurrentStyle";

        public override object PopulateObject(object obj, JSONNode jsonNode)
        {
            base.PopulateObject(obj, jsonNode);
            if (jsonNode.Tag != JSONNodeType.Object || obj == null)
                return obj;
            TimePickerControl.TimePickerControl item = obj as TimePickerControl.TimePickerControl;

            var jsonObj = (JSONObject) jsonNode;
            if (jsonObj.HasKey(InputField)) new UnityInputFieldMap().PopulateObject(item.InputField, jsonObj[InputField]);
            if (jsonObj.HasKey(CleanButton)) new UnityButtonMap().PopulateObject(item.CleanButton, jsonObj[CleanButton]);
            if (jsonObj.HasKey(Icon)) new UnityImageMap().PopulateObject(item.Icon, jsonObj[Icon]);
            if (jsonObj.HasKey(PickerPanel)) new UnityImageMap().PopulateObject(item.PickerPanel, jsonObj[PickerPanel]);
            // The hour, minute and second views each get their own ScrollviewControlMap call, so
            // one view's JSON never feeds another.
            if (jsonObj.HasKey(HourView)) new ScrollviewControlMap().PopulateObject(item.HourView, jsonObj[HourView]);
            if (jsonObj.HasKey(MinuteView)) new ScrollviewControlMap().PopulateObject(item.MinuteView, jsonObj[MinuteView]);
            if (jsonObj.HasKey(SecondView)) new ScrollviewControlMap().PopulateObject(item.SecondView, jsonObj[SecondView]);
            if (jsonObj.HasKey(ExtendPanel)) new UnityImageMap().PopulateObject(item.ExtendPanel, jsonObj[ExtendPanel]);
            if (jsonObj.HasKey(AmToggle)) new UnityToggleMap().PopulateObject(item.AmToggle, jsonObj[AmToggle]);
            if (jsonObj.HasKey(PmToggle)) new UnityToggleMap().PopulateObject(item.PmToggle, jsonObj[PmToggle]);
            // TimeDataMap writes into the existing Time object and runs no deserialization hook of
            // its own; the picker's hook below is the only one that follows the time values.
            if (jsonObj.HasKey(Time)) new TimeDataMap().PopulateObject(item.Time, jsonObj[Time]);
            // CurrentStyle uses the same TimePicker Style enum as TimeData.Style; Enum.Parse
            // throws ArgumentException on an undefined name.
            if (jsonObj.HasKey(CurrentStyle)) item.CurrentStyle = (MeldeLor.UI.TimePicker.Style) System.Enum.Parse(typeof (MeldeLor.UI.TimePicker.Style), jsonObj[CurrentStyle].Value);


            var deserializable = obj as Common._3dpControl.Control;
            if (deserializable != null && !deserializable.Is3dpControl)
                deserializable.OnDeserialized();
            return obj;
        }
    }
}
