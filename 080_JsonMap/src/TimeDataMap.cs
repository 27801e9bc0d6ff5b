/*
 * Copies time fields from a JSON object onto an existing TimeData. Unlike the control maps, it
 * implements IMap directly, so there is no base pass and no OnDeserialized call. Only the keys
 * present change the object.
 */
using Autofac;
using MeldeLor.UI.TimePicker;
using SimpleJSON;

namespace JsonMap
{
    [Register(typeof (IMap), typeof (TimeData))]
    public class TimeDataMap : IMap
    {
        public const string Hour = "Hour";
        public const string Minute = "Minute";
        public const string Second = "Second";
        public const string Style = "Style";
        public const string Format = "Format";
        public const string IsAm = "IsAm";
        public const string IsEmpty = "IsEmpty";

        /// <summary>
        /// Virtual, so a derived map can override it. A non-object node or a null target returns
        /// the target as is.
        /// </summary>
        public virtual object PopulateObject(object obj, JSONNode jsonNode)
        {
            if (jsonNode.Tag != JSONNodeType.Object || obj == null)
                return obj;
            TimeData item = obj as TimeData;

            var jsonObj = (JSONObject) jsonNode;
            // Hour, Minute and Second are copied as read, and this method checks no ranges, so a
            // value such as 25 reaches the Hour setter unchanged.
            if (jsonObj.HasKey(Hour)) item.Hour = jsonObj[Hour].AsInt;
            if (jsonObj.HasKey(Minute)) item.Minute = jsonObj[Minute].AsInt;
            if (jsonObj.HasKey(Second)) item.Second = jsonObj[Second].AsInt;
            if (jsonObj.HasKey(Style)) item.Style = (MeldeLor.UI.TimePicker.Style) System.Enum.Parse(typeof (MeldeLor.UI.TimePicker.Style), jsonObj[Style].Value);
            if (jsonObj.HasKey(Format)) item.Format = (MeldeLor.UI.TimePicker.Format) System.Enum.Parse(typeof (MeldeLor.UI.TimePicker.Format), jsonObj[Format].Value);
            if (jsonObj.HasKey(IsAm)) item.IsAm = jsonObj[IsAm].AsBool;
            if (jsonObj.HasKey(IsEmpty)) item.IsEmpty = jsonObj[IsEmpty].AsBool;
            return obj;
        }
    }
}
