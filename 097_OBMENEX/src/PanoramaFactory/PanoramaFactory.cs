/*
 * Plugs the panorama player into a custom-type packer through ICustomTypeFactory. At build time it
 * returns a fixed parameter string and a fixed one-item dependency list. At run time, Load makes a
 * GameObject named "PanoramaPlayer" whose MediaCenter receives the build parameter and both
 * callbacks.
 */
using UnityEngine;
using CustomTypeInterface;
using System;
using System.Collections.Generic;

namespace PanoramaFactory
{
    public class PanoramaFactory : ICustomTypeFactory
    {
        // 打包时将会调用如下函数，并返回MetaData数据
        public string GetBuildParam(GameObject obj)
        {
            string m_MetaDataString = "PanoramaFactory Test Param";

            return m_MetaDataString;
        }

        // 打包时将会调用如下函数，并返回该自定义对象依赖的其他GTFile ID列表。根据此列表打包器将会自动打包相关依赖对象
        public List<string> GetDependResourceIDs(GameObject go)
        {
            List<string> outResIDs = new List<string>();

            outResIDs.Add("PanoramaFactory GetDependResourceIDs test");

            return outResIDs;
        }

        // 当运行游戏调用Load并将GetBuildParam产生的值作为参数传入。
        public void Load(string buildParam, System.Action<bool, GameObject> loadFinished, System.Action<float> loadProgress)
        {
            GameObject player = new GameObject();
            player.name = "PanoramaPlayer";
            player.AddComponent<MediaCenter>().SetMediaInfo(buildParam, loadFinished, loadProgress);
        }

        public void Load(string buildParam, System.Action<bool, GameObject> loadFinished, System.Action<float> loadProgress, System.Object data = null)
        {
            // This does the same as the three-argument Load; data is not used.
            GameObject player = new GameObject();
            player.name = "PanoramaPlayer";
            player.AddComponent<MediaCenter>().SetMediaInfo(buildParam, loadFinished, loadProgress);
        }
    }
}
