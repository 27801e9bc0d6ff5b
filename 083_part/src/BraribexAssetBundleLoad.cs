/*
 * Helpers for locating asset bundle files, marked obsolete with a warning that points to
 * GarleTra.AssetBoundleLoader. GetAssetName strips a trailing .assetbundle extension, and
 * IsAssetboundleResExist checks whether a file exists on disk.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

[Obsolete("using GarleTra.AssetBoundleLoader",false)]
public class BraribexAssetBundleLoad
{
   private const string Headstr = "file:///";

    /// <summary>
    /// Keeps every dot-separated part but the last, so "ui.menu.assetbundle" gives "ui.menu" and
    /// "menu.assetbundle" gives "menu". The extension match is case-sensitive, and any other name
    /// is logged as an error and yields null.
    /// </summary>
    static string GetAssetName(string name)
    {
        if (name.Contains(".")&&name.Split('.')[name.Split('.').Length-1].Equals("assetbundle"))
        {
            string[] strs = name.Split('.');
            if (strs.Length == 2)
            {
                 return strs[0];
            }
            else if (strs.Length > 2)
            {
                string realname = "";
                for (int i = 0; i < strs.Length-1; i++)
                {
                    if (i < strs.Length-2)
                    {
                        realname += strs[i] + ".";
                    }
                    else
                    {
                        realname += strs[i];
                    }
                }
                return realname;
            }
        }
        else
        {
            Debug.LogError(string.Format("Error: Wrong asset name: \"{0}\".", name));
        }
        return null;
    }

    static bool IsAssetboundleResExist(string path)
    {
        return File.Exists(path);
    }
}
