using System;
using System.Globalization;

namespace LitJson
{
    /// <summary>
    /// The typed readers the part's JSON code calls on a record (its LitJson build had them on JsonData); here they
    /// are extension methods over the LitJson package's JsonData. A reader takes any scalar the JSON holds (a number
    /// written as text, a whole number where a float is asked...), as config files are written by hand.
    /// </summary>
    public static class JsonDataExtensions
    {
        /// <summary>True for no record, an empty object or array, or an empty string.</summary>
        public static bool IsNullOrEmpty(this JsonData json)
        {
            if (json == null)
                return true;
            if (json.IsObject || json.IsArray)
                return json.Count == 0;
            if (json.IsString)
                return string.IsNullOrEmpty((string)json);
            return false;
        }

        public static string AsString(this JsonData json)
        {
            if (json == null)
                return null;
            if (json.IsString)
                return (string)json;
            if (json.IsObject || json.IsArray)
                return json.ToJson();
            if (json.IsBoolean)
                return (bool)json ? "true" : "false";
            if (json.IsDouble)
                return ((double)json).ToString(CultureInfo.InvariantCulture);
            return json.ToString();
        }

        public static bool AsBool(this JsonData json)
        {
            if (json == null)
                return false;
            if (json.IsBoolean)
                return (bool)json;
            if (json.IsString)
            {
                string text = (string)json;
                bool value;
                if (bool.TryParse(text, out value))
                    return value;
                return AsDouble(json) != 0;
            }
            return AsDouble(json) != 0;
        }

        public static int AsInt(this JsonData json)
        {
            return (int)AsDouble(json);
        }

        public static long AsLong(this JsonData json)
        {
            if (json != null && json.IsLong)
                return (long)json;
            return (long)AsDouble(json);
        }

        public static uint AsUint(this JsonData json)
        {
            return (uint)AsLong(json);
        }

        public static float AsFloat(this JsonData json)
        {
            return (float)AsDouble(json);
        }

        private static double AsDouble(JsonData json)
        {
            if (json == null)
                return 0;
            if (json.IsDouble)
                return (double)json;
            if (json.IsInt)
                return (int)json;
            if (json.IsLong)
                return (long)json;
            if (json.IsBoolean)
                return (bool)json ? 1 : 0;
            if (json.IsString)
            {
                double value;
                return double.TryParse((string)json, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
            }
            return 0;
        }
    }
}
