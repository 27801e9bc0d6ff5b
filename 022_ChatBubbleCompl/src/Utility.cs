/*
 * Parses an offset string such as "(1,2,3,4)" into offsetMin (1,2) and offsetMax (3,4) by
 * stripping the parentheses and splitting on commas.
 */
using System;
using UnityEngine;
using HtmlAgilityPack;
using UnityEngine.UI;
using UnityEngine.Events;
using UIFramework;
using ViewComponent;
using ResourceComponent;
using Common;

namespace ChatBubbleCompl
{
    public class Utility
    {
        /// <summary>
        /// Both outputs stay zero unless there are exactly four non-empty parts. A part that fails
        /// to parse becomes 0, because float.TryParse sets its output to zero on failure.
        /// </summary>
        public static void ParseOffset(string res, out Vector2 offsetMin, out Vector2 offsetMax)
        {
            offsetMin = Vector2.zero;
            offsetMax = Vector2.zero;
            if (!string.IsNullOrEmpty(res))
            {
                string source = res.Replace("(", "").Replace(")", "");
                string[] array = source.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
                if (array != null && array.Length == 4)
                {
                    float.TryParse(array[0], out offsetMin.x);
                    float.TryParse(array[1], out offsetMin.y);
                    float.TryParse(array[2], out offsetMax.x);
                    float.TryParse(array[3], out offsetMax.y);
                }
            }
        }
    }
}
