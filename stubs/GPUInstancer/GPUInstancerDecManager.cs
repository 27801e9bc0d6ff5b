// Stand-in for the GPU Instancer asset (a third-party render asset) as the terrain editor (155, 135) calls it: the
// instanced decorations' settings by decoration, kept as data; nothing is drawn on the GPU.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GPUInstancer
{
    /// <summary>The instancing settings of one decoration kind.</summary>
    public class GPUInstancerDecInfo
    {
        public string guid;
        public List<Matrix4x4> transforms = new List<Matrix4x4>();
    }

    public class GPUInstancerDecManager : MonoBehaviour
    {
        private static GPUInstancerDecManager _instance;
        public readonly Dictionary<string, GPUInstancerDecInfo> infos = new Dictionary<string, GPUInstancerDecInfo>();
        public readonly HashSet<string> loaded = new HashSet<string>();

        public static GPUInstancerDecManager GetInstance()
        {
            if (_instance == null) _instance = new GameObject("GPUInstancerDecManager").AddComponent<GPUInstancerDecManager>();
            return _instance;
        }

        public void ChangeGPUInstancerInfo(GPUInstancerDecInfo info)
        {
            if (info != null && info.guid != null) infos[info.guid] = info;
        }

        /// <summary>The places whose instanced decorations were last refreshed after a terrain change.</summary>
        public readonly List<Vector3> modifiedPositions = new List<Vector3>();

        /// <summary>Refreshes the instanced decorations at the changed places (kept as data; nothing is drawn).</summary>
        public void ModifyDecoration(List<Vector3> positions)
        {
            modifiedPositions.Clear();
            if (positions != null) modifiedPositions.AddRange(positions);
        }

        /// <summary>The same, spread over a frame.</summary>
        public IEnumerator ModifyDecorationInCoroutine(List<Vector3> positions)
        {
            yield return null;
            ModifyDecoration(positions);
        }

        /// <summary>Marks the decoration kind as instanced.</summary>
        public void LoadGPUInstanceDec(string jsonGuid, Action<bool> callback)
        {
            loaded.Add(jsonGuid);
            callback?.Invoke(true);
        }
    }
}
