using System;
using LabModel_2_0_0;
using LitJson;

namespace LabDataConvert
{
    /// <summary>
    /// Version checks and conversion of lab documents between model versions.
    /// </summary>
    public static class CompatibilityUtility
    {
        /// <summary>
        /// True when the two versions are the same (compared by their dotted numbers, so "2.0" equals "2.0.0");
        /// an empty or unreadable version equals none.
        /// </summary>
        public static bool CompareVersion(string version1, string version2)
        {
            Version v1, v2;
            if (!TryParse(version1, out v1) || !TryParse(version2, out v2)) return false;
            return v1.Equals(v2);
        }

        private static bool TryParse(string text, out Version version)
        {
            version = null;
            if (string.IsNullOrEmpty(text)) return false;
            var parts = text.Trim().TrimStart('v', 'V').Split('.');
            var numbers = new int[4];
            if (parts.Length > 4) return false;
            for (int i = 0; i < parts.Length; i++)
            {
                if (!int.TryParse(parts[i], out numbers[i]) || numbers[i] < 0) return false;
            }
            version = new Version(numbers[0], numbers[1], numbers[2], numbers[3]);
            return true;
        }

        /// <summary>
        /// Brings data (a JsonData document or a LabModel) of srcVersion to dstVersion. Only 2.0.0 documents are known:
        /// JSON becomes a LabModel (an older or version-less document is read as far as its keys match), a LabModel
        /// becomes JsonData. Another target version gives null.
        /// </summary>
        public static object ConvertData(string dstVersion, string srcVersion, object data)
        {
            if (!CompareVersion(dstVersion, "2.0.0") || data == null) return null;
            var json = data as JsonData;
            if (json != null)
            {
                var model = JsonMapper.ToObject<LabModel>(json.ToJson());
                model.version = dstVersion;
                return model;
            }
            var labModel = data as LabModel;
            if (labModel != null)
            {
                labModel.version = dstVersion;
                return JsonMapper.ToObject(JsonMapper.ToJson(labModel));
            }
            return null;
        }
    }
}
