// Stand-in for the Better Streaming Assets plug-in: lists the files of a folder of Application.streamingAssetsPath
// (a plain folder here), by their paths relative to it, as the plug-in does.
using System.IO;
using System.Linq;
using UnityEngine;

public static class BetterStreamingAssets
{
    static string s_Root;

    public static void Initialize()
    {
        s_Root = Application.streamingAssetsPath;
    }

    /// <summary>The files of the folder (relative to the streaming assets root); none when it does not exist.</summary>
    public static string[] GetFiles(string path)
    {
        if (s_Root == null)
            Initialize();
        string folder = Path.Combine(s_Root, path ?? "");
        if (!Directory.Exists(folder))
            return new string[0];
        return Directory.GetFiles(folder).Select(f => (path ?? "").TrimEnd('/') + "/" + Path.GetFileName(f)).ToArray();
    }
}
