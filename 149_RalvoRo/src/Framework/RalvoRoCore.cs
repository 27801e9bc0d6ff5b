using System;
using System.Collections.Generic;
using LitJson;
using NSLog;
using UnityEngine;

namespace RalvoRo
{
    /// <summary>The app's log and JSON helpers.</summary>
    public static class U3DUtil
    {
        public static void LogAppInfo(string msg) { AppLog.Info(msg); }
        public static void LogAppWarn(string msg) { AppLog.Warn(msg); }
        public static void LogAppError(string msg) { AppLog.Error(msg); }

        /// <summary>An object of type from its JSON text.</summary>
        public static object JsonToObject(Type type, string json)
        {
            return JsonMapper.ToObject(json, type);
        }
    }

    /// <summary>The kinds of program the lab runs as.</summary>
    public class StandaLone
    {
        public enum StandaLoneType
        {
            /// <summary>The lab editor.</summary>
            Editor,
            /// <summary>The lab player (LabPlayer.exe).</summary>
            Player,
        }
    }

    /// <summary>
    /// The lab's plug-in assemblies (the VLab*.dll code packages): looks a type up by its full name in them.
    /// </summary>
    public class VLabAssemblyMgr
    {
        public Type GetType(string typeName)
        {
            if (string.IsNullOrEmpty(typeName)) return null;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (!assembly.GetName().Name.StartsWith("VLab", StringComparison.Ordinal)) continue;
                var type = assembly.GetType(typeName);
                if (type != null) return type;
            }
            return null;
        }
    }

    public static partial class BoundsHelper
    {
        /// <summary>
        /// The box around the root's visible renderers (GetBoundRenderers) less those whose transform is in ignoreList;
        /// a zero-size box at the root when there are none.
        /// </summary>
        public static Bounds GetRenderBounds(Transform root, List<Transform> ignoreList)
        {
            if (null == root) return new Bounds();
            bool found = false;
            Bounds bounds = new Bounds(root.position, Vector3.zero);
            foreach (var renderer in GetBoundRenderers(root))
            {
                if (ignoreList != null && ignoreList.Contains(renderer.transform)) continue;
                if (!found)
                {
                    bounds = renderer.bounds;
                    found = true;
                }
                else
                {
                    bounds.Encapsulate(renderer.bounds);
                }
            }
            return bounds;
        }

        /// <summary>The radius of the sphere around GetRenderBounds.</summary>
        public static float GetRenderSphereBounds(Transform root, List<Transform> ignoreList)
        {
            return GetRenderBounds(root, ignoreList).extents.magnitude;
        }
    }
}
