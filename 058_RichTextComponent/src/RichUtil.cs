/*
 * Turns a tag body such as "a href=x" into a key/value dictionary, splitting first on spaces and
 * then on a separator, "=" by default.
 */
using System;
using System.Collections.Generic;

namespace RichTextComponent
{
    public static class RichUtil
    {
        /// <summary>
        /// First rebuilds a flat token list in which each separator is its own entry, then pairs
        /// the entries on either side of every separator; the first value seen for a key wins. "a
        /// href=x", "href =x", "href= x" and "href = x" all give href→x, and a word becomes a key
        /// only when a separator follows it.
        /// </summary>
        public static Dictionary<string, string> GetTagData(string headString, string splitStr = "=")
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            string[] firstSplitStrings = headString.Split(new string[] { " "}, StringSplitOptions.RemoveEmptyEntries);
            List<string> secondSplitStrings = new List<string>();

            if (firstSplitStrings.Length > 0)
            {
                for (int i = 0; i < firstSplitStrings.Length; i++)
                {
                    // Splits into at most two parts, so a value keeps any later separators:
                    // "k=a=b" gives k→"a=b".
                    string[] splitStrs = firstSplitStrings[i].Split(new string[] { splitStr }, 2, StringSplitOptions.RemoveEmptyEntries);
                    if (splitStrs.Length > 1)
                    {
                        for (int j = 0; j < splitStrs.Length; j++)
                        {
                            if (j != 0)
                            {
                                secondSplitStrings.Add(splitStr);
                            }
                            secondSplitStrings.Add(splitStrs[j]);
                        }
                    }
                    else if(splitStrs.Length == 1)
                    {
                        // A lone part means the separator sat at an edge or was absent. It is
                        // re-added where it was, so "k=" and "=v" still link to their neighbouring
                        // tokens.
                        if (firstSplitStrings[i].Length > 1 && firstSplitStrings[i].StartsWith(splitStr))
                        {
                            secondSplitStrings.Add(splitStr);
                        }
                        secondSplitStrings.Add(splitStrs[0]);
                        if (firstSplitStrings[i].Length > 1 && firstSplitStrings[i].EndsWith(splitStr))
                        {
                            secondSplitStrings.Add(splitStr);
                        }
                    }
                    else
                    {
                        // The token is only the separator.
                        secondSplitStrings.Add(splitStr);
                    }

                }

                for (int i = 0; i < secondSplitStrings.Count; i++)
                {
                    if (secondSplitStrings[i] == splitStr)
                    {
                        // A separator at either end of the list has no partner and is ignored.
                        if (i > 0 && i < secondSplitStrings.Count - 1)
                        {
                            if (!dic.ContainsKey(secondSplitStrings[i - 1]))
                            {
                                dic.Add(secondSplitStrings[i - 1], secondSplitStrings[i + 1]);
                            }
                        }
                    }
                }
            }

            return dic;

        }
    }
}
