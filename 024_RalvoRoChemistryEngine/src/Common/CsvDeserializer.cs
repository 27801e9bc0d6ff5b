/*
 * Turns one CSV data row into an object of type T, using a header row whose cells name T's fields.
 * Deserialize creates T through its parameterless constructor and looks up each header name as a
 * public or non-public instance field. It stores the matching data cell after ParseRecordValue
 * converts the text to the field's type. A header with no such field throws, and so does a field
 * whose type is not bool, byte, short, int, long, float, double or string, so one bad column
 * aborts the whole row.
 */
using System;
using System.Reflection;


namespace RalvoRo.ChemistryEngine.Common
{
    internal class CsvDeserializer
    {
        private static readonly Type TYPE_BOOL = typeof(bool);
        private static readonly Type TYPE_BYTE = typeof(byte);
        private static readonly Type TYPE_SHORT = typeof(short);
        private static readonly Type TYPE_INT = typeof(int);
        private static readonly Type TYPE_LONG = typeof(long);
        private static readonly Type TYPE_FLOAT = typeof(float);
        private static readonly Type TYPE_DOUBLE = typeof(double);
        private static readonly Type TYPE_STRING = typeof(string);

        public static T Deserialize<T>(CsvRow titleRow, CsvRow dataRow) where T : class
        {
            Type type = typeof(T);
            object instance = Activator.CreateInstance(type);

            // The header decides the column count: data cells beyond it are ignored, and a data
            // row shorter than the header throws from the list indexer.
            for (int col = 0; col < titleRow.Length; ++col)
            {
                string fieldName = titleRow.Columns[col];
                string fieldValue = dataRow.Columns[col];

                // Only fields match, so a header that names a property throws below.
                FieldInfo fieldInfo = type.GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (fieldInfo != null)
                {
                    fieldInfo.SetValue(instance, ParseRecordValue(fieldInfo.FieldType, fieldValue));
                }
                else
                {
                    throw new Exception(string.Format("[CsvDeserializer] not correspond field/property: {0}.", fieldName));
                }
            }

            return instance as T;
        }

        private static object ParseRecordValue(Type itemType, string recordStr)
        {
            // An empty cell stays as it is for strings and otherwise parses as "0", so an empty
            // int gives 0 and an empty bool gives false.
            if (string.IsNullOrEmpty(recordStr))
            {
                if (itemType == TYPE_STRING)
                {
                    return recordStr;
                }

                recordStr = "0";
            }

            recordStr = recordStr.Trim();

            if (itemType == TYPE_BOOL)
            {
                // Accepts "true" or "false" in any case, else an integer where any nonzero value
                // is true: "2" gives true, and "yes" throws FormatException.
                if (recordStr.ToLower() == "true")
                {
                    return true;
                }

                if (recordStr.ToLower() == "false")
                {
                    return false;
                }

                return int.Parse(recordStr) != 0;
            }

            if (itemType == TYPE_BYTE)
            {
                return byte.Parse(recordStr);
            }

            if (itemType == TYPE_SHORT)
            {
                return short.Parse(recordStr);
            }

            if (itemType == TYPE_INT)
            {
                return int.Parse(recordStr);
            }

            if (itemType == TYPE_LONG)
            {
                return long.Parse(recordStr);
            }

            if (itemType == TYPE_FLOAT)
            {
                return float.Parse(recordStr);
            }

            if (itemType == TYPE_DOUBLE)
            {
                return double.Parse(recordStr);
            }

            if (itemType == TYPE_STRING)
            {
                return recordStr;
            }

            throw new Exception(string.Format("[CsvDeserializer] unknown record item type: {0}, str: {1}", itemType, recordStr));
        }
    }
}
