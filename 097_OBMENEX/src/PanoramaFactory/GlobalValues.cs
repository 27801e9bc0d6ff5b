/*
 * Static paths shared across the module. AssetPath, under the streaming assets folder, is the
 * prefix that AssetBundleLoader.GetGameObjectByName puts before bundle names.
 */
using System;
using UnityEngine;

namespace PanoramaFactory
{
    public static class GlobalValues
    {
        //Assetbundle路径
        public static String ModulePath = "";
        public static String AssetPath = Application.streamingAssetsPath + "/PanoramaFactory/";
        //VLC动态库路径
        public static String DllPath = Application.streamingAssetsPath+ "/PanoramaFactory/vlc";
        //资源路径，视频
        public static String TargetPath = "";
        public static String ExtString = "";
    }
}
