/*
 * Loads files from the streaming assets folder synchronously, returning either the raw request or
 * its text.
 */
using UnityEngine;


namespace VoxelTerrainCore
{
    public class AssetUtils
    {
        public static string LoadTextSync(string path)
        {
            WWW www = LoadAssetSync(path);
            if (string.IsNullOrEmpty(www.error))
            {
                return www.text;
            }
            else
            {
                Debug.LogError(www.error);
                return null;
            }
        }

        // Load from Asset
        public static WWW LoadAssetSync(string path)
        {
            // The path is appended directly to the streaming assets path, so it must begin with a
            // separator. The empty loop calls MoveNext until it reports false, which blocks the
            // calling thread until the request finishes.
            WWW www = new WWW(Application.streamingAssetsPath + path);
            while (www.MoveNext())
            {}
            return www;
        }
    }
}
