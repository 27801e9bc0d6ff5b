using System;
using System.Globalization;

namespace LitJson
{
    /// <summary>
    /// The typed readers the terrain parts' LitJson build had on JsonData (AsFloat, AsBool...), as extension
    /// methods over the LitJson package's JsonData. A reader takes any scalar the JSON holds (a number written as
    /// text, a whole number where a float is asked), as the config files are written by hand.
    /// </summary>
    public static class JsonDataReaders
    {
        /// <summary>An empty JSON object.</summary>
        public static JsonData CreateEmptyObj()
        {
            var json = new JsonData();
            json.SetJsonType(JsonType.Object);
            return json;
        }

        /// <summary>Sets a member of an object record (the build's Add(key, value)); a record nothing was put in is written as {}.</summary>
        public static void Add(this JsonData json, string key, object value)
        {
            var record = value as JsonData ?? new JsonData(value);
            if (record.GetJsonType() == JsonType.None) record.SetJsonType(JsonType.Object);
            json[key] = record;
        }

        /// <summary>True for no record, an empty object or array, or an empty string.</summary>
        public static bool IsEmpty(this JsonData json)
        {
            if (json == null) return true;
            if (json.IsObject || json.IsArray) return json.Count == 0;
            if (json.IsString) return string.IsNullOrEmpty((string)json);
            return false;
        }

        public static string AsString(this JsonData json)
        {
            if (json == null) return null;
            if (json.IsString) return (string)json;
            if (json.IsDouble) return ((double)json).ToString(CultureInfo.InvariantCulture);
            return json.ToString();
        }

        public static double AsDouble(this JsonData json)
        {
            if (json == null) return 0;
            if (json.IsDouble) return (double)json;
            if (json.IsInt) return (int)json;
            if (json.IsLong) return (long)json;
            if (json.IsBoolean) return (bool)json ? 1 : 0;
            double d;
            return json.IsString && double.TryParse((string)json, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
        }

        public static float AsFloat(this JsonData json) { return (float)AsDouble(json); }
        public static int AsInt(this JsonData json) { return (int)AsDouble(json); }
        public static uint AsUint(this JsonData json) { return (uint)AsDouble(json); }

        public static bool AsBool(this JsonData json)
        {
            if (json == null) return false;
            if (json.IsBoolean) return (bool)json;
            if (json.IsString) return string.Equals((string)json, "true", StringComparison.OrdinalIgnoreCase) || (string)json == "1";
            return AsDouble(json) != 0;
        }
    }
}
