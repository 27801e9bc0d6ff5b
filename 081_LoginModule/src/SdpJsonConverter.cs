/*
 * Converts objects to and from JSON with one shared Newtonsoft settings object. Property names
 * become lower-case words joined by underscores, and dates use ISO 8601 with up to three fraction
 * digits and a zone suffix. Both directions use the same resolver, so C# property names must map
 * onto the snake_case keys in the JSON.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Text;

namespace LoginModule
{
    /// <summary>
    /// Json转换器
    /// </summary>
    internal class SdpJsonConverter
    {
        static readonly JsonSerializerSettings settings;

        static SdpJsonConverter()
        {
            // FFF drops trailing zeros, so a time of 12:30:05.500 is written with the fraction .5.
            // K writes the offset, or Z, according to the DateTime kind.
            settings = new JsonSerializerSettings
            {
                ContractResolver = new SdpDefaultContractResolver(),
                Converters = new JsonConverter[] { new Newtonsoft.Json.Converters.IsoDateTimeConverter { DateTimeFormat = "yyyy'-'MM'-'dd'T'HH':'mm':'ss.FFFK" } },
            };
        }
        /// <summary>
        /// 将对象转换成json字符串
        /// </summary>
        /// <param name="value">对象</param>
        /// <returns>json字符串</returns>
        public static string ToJson(object value)
        {
            return JsonConvert.SerializeObject(value, Formatting.None, settings);
        }
        /// <summary>
        /// 将json字符串转成T类型对象
        /// </summary>
        /// <typeparam name="T">T类型</typeparam>
        /// <param name="json">json字符串</param>
        /// <returns>T类型对象</returns>
        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, settings);
        }

        #region SDP大小写转换
        internal class SdpDefaultContractResolver : DefaultContractResolver
        {
            protected override string ResolvePropertyName(string propertyName)
            {
                return ToLowerCaseWithUnderscores(propertyName);
            }

            /// <summary>
            /// An underscore goes before an upper-case letter only when the previous letter was not
            /// upper case and the output does not already end in one, so runs of capitals stay
            /// together. For example, NickNameFull gives nick_name_full, HTTPCode gives httpcode
            /// and User_Name gives user_name.
            /// </summary>
            string ToLowerCaseWithUnderscores(string input)
            {
                if (input == null)
                    return null;

                int length = input.Length;
                StringBuilder stringBuilder = new StringBuilder(length * 2);
                int writtenCount = 0;
                bool previousWasUpper = false;

                for (int index = 0; index < length; ++index)
                {
                    char c = input[index];
                    // Only an underscore at the very start is skipped, so _Name gives name.
                    if (index > 0 || c != '_')
                    {
                        if (char.IsUpper(c))
                        {
                            if (!previousWasUpper && writtenCount > 0 && stringBuilder[writtenCount - 1] != '_')
                            {
                                stringBuilder.Append('_');
                                ++writtenCount;
                            }
                            c = char.ToLower(c);
                            previousWasUpper = true;
                        }
                        else
                        {
                            previousWasUpper = false;
                        }
                        stringBuilder.Append(c);
                        ++writtenCount;
                    }
                }
                // Nothing is written only for an empty string or a single underscore, and then the
                // input is returned unchanged.
                if (writtenCount <= 0)
                    return input;
                return stringBuilder.ToString();
            }

        }
        #endregion
    }
}
