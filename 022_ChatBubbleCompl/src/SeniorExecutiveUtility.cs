/*
 * Handles custom <textbg> markers in bubble text. It splits mixed text into marker-wrapped
 * segments and plain lines, classifies and strips a single wrapped segment, and appends an enum
 * type's tag to a string. ParseBubbleContent recognises the wrapped segments that SplitContent
 * produces.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChatBubbleCompl
{
    public class SeniorExecutiveUtility
    {
        /// <summary>
        /// Formats a single name into an opening tag; with TextBgLabel it gives &lt;textbg&gt;, and
        /// CMDEndTemplate gives &lt;/textbg&gt;.
        /// </summary>
        static string CMDTemplate = "<{0}>";
        static string CMDEndTemplate = "</{0}>";

        private const string TextBgLabel = "textbg";

        /// <summary>
        /// Looks in targetValue for a tag built from CMDTemplate and the enum's type name. On a
        /// match, enumSource is set to the parsed value and the tag is removed from targetValue. A
        /// non-enum source is returned unchanged, cast to T.
        /// </summary>
        [Obsolete]
        public static T ParseBubbleStyle<T>(object enumSource, ref string targetValue)
        {
            Type type = enumSource.GetType();
            if (type.BaseType == typeof(Enum))
            {
                Array enumVals = Enum.GetValues(type);
                foreach (var item in enumVals)
                {
                    string tempName = string.Format(CMDTemplate, type.Name, item.ToString());
                    if (targetValue.Contains(tempName))
                    {
                        enumSource = Enum.Parse(type, item.ToString());
                        targetValue = targetValue.Replace(tempName, string.Empty);
                    }
                }
            }
            return (T)enumSource;
        }


        /// <summary>
        /// 解析自定义标记内容类型
        /// </summary>
        public static SeniorContentNodeType ParseBubbleContent(ref string content)
        {
            SeniorContentNodeType bubbleCotentType = SeniorContentNodeType.None;
            string textbgFlag = string.Format(CMDTemplate, TextBgLabel);
            string textbgEndFlag = string.Format(CMDEndTemplate, TextBgLabel);
            // Only a string that both starts with <textbg> and ends with </textbg> counts, and
            // then every occurrence of both tags is removed, so "<textbg>hi</textbg>" becomes "hi"
            // as TextBackground. Anything else, empty strings included, is TextOnly and left as
            // is.
            if (content.StartsWith(textbgFlag) && content.EndsWith(textbgEndFlag))
            {
                bubbleCotentType = SeniorContentNodeType.TextBackground;
                content = content.Replace(textbgFlag, string.Empty).Replace(textbgEndFlag, string.Empty);
            }
            else
            {
                bubbleCotentType = SeniorContentNodeType.TextOnly;
            }
            return bubbleCotentType;
        }
        /// <summary>
        /// Example: "a", newline, "b&lt;textbg&gt;x&lt;/textbg&gt;c" yields "a", "b",
        /// "&lt;textbg&gt;x&lt;/textbg&gt;", "c", keeping the source order.
        /// </summary>
        public static string[] SplitContent(string content)
        {
            var result = new List<string>();

            string textbgFlag = string.Format(CMDTemplate, TextBgLabel);
            string textbgEndFlag = string.Format(CMDEndTemplate, TextBgLabel);

            string textbgTempFlag = string.Format("<tempflag:{0}>", TextBgLabel);
            string textbgTempEndFlag = string.Format("</tempflag:{0}>", TextBgLabel);

            // Each opening tag gets a temporary twin right after it and each closing tag one right
            // before it. After splitting on the real tags, a wrapped segment still starts and ends
            // with the temporary pair, so it can be told apart from plain text and restored to
            // <textbg>...</textbg>.
            content = content
                .Replace(textbgFlag, string.Format("{0}{1}", textbgFlag, textbgTempFlag))
                .Replace(textbgEndFlag, string.Format("{0}{1}", textbgTempEndFlag, textbgEndFlag));

            string[] textArr = content.Split(new string[] { textbgFlag, textbgEndFlag }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < textArr.Length; i++)
            {
                if (textArr[i].StartsWith(textbgTempFlag) && textArr[i].EndsWith(textbgTempEndFlag))
                {
                    string temp = textArr[i].Replace(textbgTempFlag, textbgFlag).Replace(textbgTempEndFlag, textbgEndFlag);
                    result.Add(temp);
                }
                else
                {
                    // Plain text is split into lines on CRLF or LF. Whitespace-only lines are
                    // dropped, and kept lines are not trimmed.
                    string[] each = textArr[i].Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                    var tempStr = new List<string>();
                    for (int j = 0; j < each.Length; j++)
                    {
                        if(!string.IsNullOrEmpty(each[j].Trim()))
                        {
                            tempStr.Add(each[j]);
                        }
                    }
                    result.AddRange(tempStr);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Appends the opening tag built from the enum's type name unless the string already
        /// contains it; a null setting returns the string unchanged.
        /// </summary>
        public static string AddSettingToContent(string resource, Enum setting)
        {
            string result = resource;
            if (setting != null)
            {
                var settingType = setting.GetType();
                string tempName = string.Format(CMDTemplate, settingType.Name, setting.ToString());
                if (!resource.Contains(tempName))
                {
                    result += tempName;
                }
            }
            return result;
        }
    }
}
