/*
 * Static helpers: a check for colon or slash characters that mark a path, a bounding box that
 * covers every renderer under a GameObject, and a Base64 encoder that falls back to the input
 * text.
 */
using UnityEngine;

public class BaseCode
{
    public static bool IsPath(string strPath)
    {
        char[] c = { ':', '/', '\\' };
        if (strPath.IndexOfAny(c) >= 0)
        {
            return true;
        }

        return false;
    }

    public static Bounds CalcRendererBounds(GameObject gameobject)
    {
        Vector3 v3Center = Vector3.zero;
        var renderers = gameobject.GetComponentsInChildren<Renderer>();

        foreach (Renderer render in renderers)
        {
            v3Center += render.bounds.center;
        }

        if (renderers.Length > 0)
        {
            v3Center /= renderers.Length;
        }

        // The box starts at the averaged centre with zero size and grows only as far as the
        // renderer bounds require; with no renderers it stays a zero box at the origin.
        Bounds bound = new Bounds(v3Center, Vector3.zero);
        foreach (Renderer render in renderers)
        {
            bound.Encapsulate(render.bounds);
        }

        return bound;
    }

    public static string EncodeBase64(System.Text.Encoding encode, string source)
    {
        string strOut = "";
        byte[] bytes = encode.GetBytes(source);

        try
        {
            strOut = System.Convert.ToBase64String(bytes);
        }
        catch
        {
            // GetBytes runs before the try, so only a failing conversion falls back to returning
            // source unencoded.
            strOut = source;
        }

        return strOut;
    }
}
