/*
 * Small string utilities: shortening text with an ellipsis and splitting a delimited string into
 * strings, ints or doubles. The numeric splitters go through SplitStrings, so they return null for
 * the same empty input and otherwise produce one number for each piece.
 */
using System;
using UnityEngine;

namespace RalvoRo
{
    public class StringHelper
    {
        /// <summary>
        /// Cuts only when str is longer than index + 1, keeping index characters and adding "...":
        /// "abcdef" with 3 gives "abc...", while "abcd" stays whole. For a non-empty string index
        /// must not be negative, or Substring throws.
        /// </summary>
        public static string CutString(string str, int index)
        {
            if (!string.IsNullOrEmpty(str))
            {
                if (str.Length > index + 1)
                {
                    str = str.Substring(0, index) + "...";
                }
            }
            return str;
        }

        public static int[] SplitInts(string str, string seperator)
        {
            string[] ss = SplitStrings(str, seperator);
            if (ss == null)
                return null;

            int[] iss = new int[ss.Length];
            for (int i = 0; i < ss.Length; i++)
            {
                // A piece that fails to parse, including an empty one from adjacent separators, is
                // logged and stored as 0, so positions stay aligned with the input.
                int temp = 0;
                if (!Int32.TryParse(ss[i], out temp))
                {
                    Debug.LogErrorFormat("[StringHelper] unrecognized int string:{0}", ss[i]);
                }
                iss[i] = temp;
            }

            return iss;
        }
        
        public static double[] SplitDoubles(string str, string seperator)
        {
            string[] ss = SplitStrings(str, seperator);
            if (ss == null)
                return null;

            double[] iss = new double[ss.Length];
            for (int i = 0; i < ss.Length; i++)
            {
                double temp = 0;
                // Parsing uses the current culture, so the accepted decimal separator depends on
                // the system locale.
                if (!Double.TryParse(ss[i], out temp))
                {
                    Debug.LogErrorFormat("[StringHelper] unrecognized double string:{0}", ss[i]);
                }
                iss[i] = temp;
            }

            return iss;
        }

        public static string[] SplitStrings(string str, string seperator)
        {
            if (string.IsNullOrEmpty(str) || string.IsNullOrEmpty(seperator))
            {
                return null;
            }

            // Each character of seperator is its own delimiter, not part of one token: "a, b" with
            // ", " yields "a", "" and "b".
            string[] result = str.Split(seperator.ToCharArray());
            if (result == null || result.Length < 1)
            {
                return null;
            }
            
            return result;
        }

        public static string[] SplitStrings(string str, char[] seperator)
        {
            if (string.IsNullOrEmpty(str) || seperator == null || seperator.Length < 1)
            {
                return null;
            }

            string[] result = str.Split(seperator);
            if (result == null || result.Length < 1)
            {
                return null;
            }
            
            return result;
        }
    }
}
