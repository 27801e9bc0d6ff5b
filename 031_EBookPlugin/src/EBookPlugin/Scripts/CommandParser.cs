/*
 * Finds a book file path in the process command-line arguments. Only the second argument is
 * checked, then the third. It returns the first one whose lowercase form ends in .epub, .pdf, .ui
 * or .3dp, or an empty string. Instance is one shared object.
 */
using System;
using UnityEngine;

namespace EBookPlugin.Scripts
{
    public class CommandParser
    {
        public static readonly CommandParser Instance = new CommandParser();

        public string GetBookPath()
        {
            var args = Environment.GetCommandLineArgs();
            // The first argument is the executable itself, so fewer than two means no path was
            // passed.
            if (args == null || args.Length < 2)
            {
                return string.Empty;
            }
            var tmp = args[1];
            // The path is lowercased only for the check, and the original casing is returned.
            if (IsSupportFormat(tmp.ToLower()))
            {
                Debug.Log("CommandParser.GetBookPath: " + tmp);
                return tmp;
            }
            if (args.Length > 2)
            {
                var tmp2 = args[2];
                if (IsSupportFormat(tmp2.ToLower()))
                {
                    Debug.Log("CommandParser.GetBookPath: " + tmp2);
                    return tmp2;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// EndsWith here is case-sensitive, so callers pass lowercase text. A null path throws.
        /// </summary>
        public static bool IsSupportFormat(string path)
        {
            if (path.EndsWith(".epub") || path.EndsWith(".pdf") || path.EndsWith(".ui") || path.EndsWith(".3dp"))
            {
                return true;
            }
            return false;
        }
    }
}
