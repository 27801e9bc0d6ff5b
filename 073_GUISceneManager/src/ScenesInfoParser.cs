/*
 * Turns an index node's key/value entries into a list of SceneInfo, keeping only single-segment
 * keys and splitting each value into resource ID, load mode and scene name.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace GUISceneManager
{
    /// <summary>
    /// 解析Pacakge的信息，将所有Scene的信息存储下来
    /// </summary>
    public class ScenesInfoParser
    {

        public List<SceneInfo> Parse(IDictionaryEnumerator enumerator)
        {

            List<SceneInfo> _ScenesInfo = new List<SceneInfo>();

            while (enumerator.MoveNext())
            {
                string[] split = (enumerator.Key as string).Split(new char[]{ '/' }, System.StringSplitOptions.RemoveEmptyEntries);
                // Keys such as "parent/<guid>" split into two parts and are skipped here;
                // SetSceneRootParent reads them as hierarchy links.
                if (split.Length == 1) 
                {
                    SceneInfo info = parseInfo(enumerator.Key.ToString(), enumerator.Value.ToString());
                    _ScenesInfo.Add(info);
                }
            }

            return _ScenesInfo;
        }

        private SceneInfo parseInfo(string sceneID, string value)
        {
            // The limit of 3 keeps commas inside the name: "a.ui,Default,x,y" gives name "x,y". A
            // one-part value leaves Mode at Default and SceneName null.
            string[] infos = value.Split(new char[]{ ',' }, 3);
            SceneInfo info = new SceneInfo();

            info.SceneID = sceneID;
            info.ResourceID = infos[0];

            if (infos.Length == 3) //这样是对之前的兼容，在加载时infos得到的长度为1
            {
                // Enum.Parse throws if the middle part is not a LoadMode name.
                info.Mode = (LoadMode)System.Enum.Parse(typeof(LoadMode), infos[1]);
                info.SceneName = infos[2];
            }
            return info;
        }
    }
}
