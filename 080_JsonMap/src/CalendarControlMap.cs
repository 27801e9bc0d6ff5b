/*
 * Applies a JSON object to an existing CalendarControl after the shared ControlMap pass. Image,
 * dropdown and button maps fill the panels, dropdowns and navigation buttons in place. The year
 * range is set from integers, and the style and shown-date mode from enum names of the Calendar
 * type. A non-3dp Control then gets OnDeserialized with all values in place.
 */
using Common._3dpControl;
using SimpleJSON;
using System;
using Autofac;
using CalendarControl;
using MeldeLor.UI.Calendar;

namespace JsonMap
{
    [RegisterAttribute(typeof(IMap), typeof(CalendarControl.CalendarControl))]
    public class CalendarControlMap : ControlMap
    {
        #region IMap

        public const string NavigationPanel = "NavigationPanel";
        public const string DateTimePanel = "DateTimePanel";
        public const string YearDropDown = "YearDropDown";
        public const string MonthDropDown = "MonthDropDown";
        public const string PreMonth = "PreMonth";
        public const string NextMonth = "NextMonth";
        public const string ReturnToday = "ReturnToday";
        public const string MaxYear = "MaxYear";
        public const string MinYear = "MinYear";
        public const string CurrentStyle = "CurrentStyle";
        public const string CurrentDateOfShow = "CurrentDateOfShow";

        public override object PopulateObject(object obj, JSONNode jsonNode)
        {
            base.PopulateObject(obj, jsonNode);

            // Only a JSON object with a non-null target gets past this check; any other node
            // returns after the base pass alone.
            if (jsonNode.Tag != JSONNodeType.Object || obj == null) return obj;
            CalendarControl.CalendarControl calendarControl = obj as CalendarControl.CalendarControl;
            JSONObject jO = (JSONObject)jsonNode;
            if (jO.HasKey(NavigationPanel)) new UnityImageMap().PopulateObject(calendarControl.NavigationPanel, jO[NavigationPanel]);
            if (jO.HasKey(DateTimePanel)) new UnityImageMap().PopulateObject(calendarControl.DateTimePanel, jO[DateTimePanel]);
            if (jO.HasKey(YearDropDown)) new UnityDropdownMap().PopulateObject(calendarControl.YearDropDown, jO[YearDropDown]);
            if (jO.HasKey(MonthDropDown)) new UnityDropdownMap().PopulateObject(calendarControl.MonthDropDown, jO[MonthDropDown]);
            if (jO.HasKey(PreMonth)) new UnityButtonMap().PopulateObject(calendarControl.PreMonth, jO[PreMonth]);
            if (jO.HasKey(NextMonth)) new UnityButtonMap().PopulateObject(calendarControl.NextMonth, jO[NextMonth]);
            if (jO.HasKey(ReturnToday)) new UnityButtonMap().PopulateObject(calendarControl.ReturnToday, jO[ReturnToday]);
            // MaxYear is assigned before MinYear, each only when its key is present, so a document
            // may set one and keep the other's current value.
            if (jO.HasKey(MaxYear)) calendarControl.MaxYear = jO[MaxYear].AsInt;
            if (jO.HasKey(MinYear)) calendarControl.MinYear = jO[MinYear].AsInt;
            // Style and DateOfShow are nested in the Calendar type; the JSON string must name a
            // member exactly, case included, or Enum.Parse throws before OnDeserialized is
            // reached.
            if (jO.HasKey(CurrentStyle)) calendarControl.CurrentStyle = (Calendar.Style)Enum.Parse(typeof(Calendar.Style), jO[CurrentStyle].Value);
            if (jO.HasKey(CurrentDateOfShow)) calendarControl.CurrentDateOfShow = (Calendar.DateOfShow)Enum.Parse(typeof(Calendar.DateOfShow), jO[CurrentDateOfShow].Value);

            Common._3dpControl.Control control =  obj as Common._3dpControl.Control;
            if (control != null && !control.Is3dpControl) control.OnDeserialized();
            return obj;
        }

        #endregion
    }
}
