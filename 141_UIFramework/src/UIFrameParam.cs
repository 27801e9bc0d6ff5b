/*
 * Groups a file path with an asset bundle directory and name.
 */
using ResourceComponent;
using UnityEngine;

namespace UIFramework
{
    public struct UIFrameParam
    {
        public string filePath;
        public string resAbDir;
        public string resAbName;
    }
}
