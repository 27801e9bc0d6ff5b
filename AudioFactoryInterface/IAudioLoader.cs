using System;
using UnityEngine;

namespace AudioFactory
{
    /// <summary>
    /// Reads audio for a target object: its length, or its clip (callbacks get an error text, empty on success, and
    /// the length or clip); Abort ends a pending load, Unload also frees the target's clip.
    /// </summary>
    public interface IAudioLoader
    {
        void GetLength(string url, Action<string, float> callback);
        void Load(GameObject target, string url, Action<string, object> callback);
        void Abort(GameObject target);
        void Unload(GameObject target, bool allowDestroyingAssets = false);
    }
}
