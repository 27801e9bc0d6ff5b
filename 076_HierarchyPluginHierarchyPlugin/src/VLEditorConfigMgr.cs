/*
 * Keeps one shared tree view config, which it loads from a JSON file with LitJson and writes back.
 * LoadConfig reads the file and deserializes it through VLEditorConfigSerializer. It then
 * renumbers the root node indexes. SaveConfig and GetCurConfig serialize that same object.
 * PushConfig and PopConfig swap the current config in and out through a bounded list that works as
 * a stack. ClearConfig resets both the current config and the saved list.
 */
using UnityEngine;
using System;
using FrameworkCore.Serialize.LitJson;
using System.IO;
using System.Collections.Generic;
using Assets.HierarchyPlugin.HierarchyPlugin;
using FrameworkCore;
using HierarchyPlugin.Common;


#region 启动节点数据
/// <summary>
/// 配置管理
/// </summary>
namespace HierarchyPlugin.HierarchyPlugin
{
    public class VLEditorConfigMgr
    {
        /// <summary>
        /// Returns the single static instance, which is created when the type is first initialized.
        /// </summary>
        public static VLEditorConfigMgr Instance()
        {
            return instance;
        }

        /// <summary>
        /// Because PushConfig checks Count &gt; MAX_STACK_DEPTH - 1, the stack never holds more
        /// than seven saved configs.
        /// </summary>
        const int MAX_STACK_DEPTH = 8;
        
        static VLEditorConfigMgr instance = new VLEditorConfigMgr();

        List<VLEditorConfig> configStack = new List<VLEditorConfig>();

        //当前app的配置
        VLEditorConfig curtConfig;
        public VLEditorConfig Config
        {
            get
            {
                return curtConfig;
            }
        }            

        //加载配置文件
        public bool LoadConfig(string filePath)
        {
            // Cleared first so that a failed read leaves no config instead of the previous one.
            curtConfig = null;

            JsonData jsonData = ReadConfigFile(filePath);
            if (jsonData == null)
            {
                return false;
            }
            UnityEngine.Debug.Log("路径为："+ filePath);
            
            curtConfig = VLEditorConfigSerializer.DeserializeConfig(jsonData);
            // Only the root list is sorted and renumbered; child lists keep their file order.
            SortConfig(ref curtConfig.treeviewRootList);
            return true;
        }

        private void SortConfig(ref List<VLEditorTreeviewNode> nodeList)
        {
            // Sorts by the stored index and then rewrites the indexes as 0 to n-1, so stored
            // values 3, 7, 7 become 0, 1, 2. List.Sort is not stable, so nodes with equal indexes
            // may come out in either order.
            nodeList.Sort((a, b) => a.index.CompareTo(b.index));
            for (int i = 0; i < nodeList.Count; i++)
            {
                nodeList[i].index = i;
            }
        }

        //读取json文件
        private JsonData ReadConfigFile(string filePath)
        {
            JsonData jsonData = null;

            // A null or empty path, or a missing file, gives null, which LoadConfig treats as
            // failure.
            if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
            {
                jsonData = JsonData.ReadFromFile(filePath);
            }
            return jsonData;
        }
        /// <summary>
        /// Drops the current config and every saved one; ClearConfigStack only empties the stack.
        /// </summary>
        public void ClearConfig()
        {
            curtConfig = null;
            configStack.Clear();
        }
        public void SaveConfig(string filePath)
        {
            if (curtConfig == null)
            {
                UnityEngine.Debug.LogError("SaveConfig fail, curtConfig is null");
                return;
            }
            UnityEngine.Debug.Log("SaveConfig:" + filePath);
            JsonData jsonData = VLEditorConfigSerializer.SerializeConfig(curtConfig);
            WriteFile(jsonData, filePath);
        }
        //获取当前配置的json字符串
        public string GetCurConfig()
        {
            if (curtConfig == null)
            {
                UnityEngine.Debug.LogError("GetCurConfig fail, curtConfig is null");
            }
            return VLEditorConfigSerializer.SerializeConfig(curtConfig).ToJson();
        }

        //从json字符串设置当前配置
        public bool SetCurConfig(string cur)
        {
            if (string.IsNullOrEmpty(cur))
            {
                UnityEngine.Debug.LogError("SetCurConfig fail, curtConfig is null");
                return false;
            }
            // Unlike LoadConfig, this path does not sort or renumber the root indexes.
            curtConfig = JsonMapper.ToObject<VLEditorConfig>(cur);
            return true;
            
        }

        //把json数据存入文档
        private void WriteFile(JsonData jsonData, string filePath)
        {
            jsonData.WriteToFile(filePath);
        }


        //清除配置的lock属性
        private void DisableLockConfig(VLEditorConfig config)
        {
            if (config == null)
            {
                return;
            }
            if (config.treeviewRootList != null)
            {
                for (int i = 0; i < config.treeviewRootList.Count; i++)
                {
                    disableLockConfig(config.treeviewRootList[i]);
                }
            }
        }
        private void disableLockConfig(VLEditorTreeviewNode node)
        {
            node.isLock = false;

            if (node.childrenList != null)
            {
                for (int i = 0; i < node.childrenList.Count; i++)
                {
                    disableLockConfig(node.childrenList[i]);
                }
            }
        }

        #region 场景数据管理
        public void PushConfig(VLEditorConfig config)
        {
            if (config == null)
            {
                return;
            }
            // The current config is saved even when it is null, so a later pop can restore null.
            configStack.Add(curtConfig);

            // Example: with 7 saved, the next push makes 8, then the oldest entry at index 0 is
            // removed, leaving 7.
            if (configStack.Count > MAX_STACK_DEPTH - 1)
            {
                configStack.RemoveAt(0);
            }
            curtConfig = config;
        }
        public VLEditorConfig PopConfig()
        {
            // On an empty stack the current config stays as it is and is returned unchanged.
            if (configStack.Count > 0)
            {
                curtConfig = configStack[configStack.Count - 1];
                configStack.RemoveAt(configStack.Count - 1);
            }
            return curtConfig;
        }

        public void ClearConfigStack()
        {
            configStack.Clear();
        }
#endregion
    }
#endregion

#region 序列化模块
public static class VLEditorConfigSerializer
    {
        public static JsonData SerializeConfig(VLEditorConfig config)
        {
            // Converts the object to JSON text and parses that text into a JsonData tree.
            // DeserializeConfig reverses this the same way, going through text.
            return JsonMapper.ToObject(JsonMapper.ToJson(config));
        }

        public static VLEditorConfig DeserializeConfig(JsonData jd)
        {
            return JsonMapper.ToObject<VLEditorConfig>(jd.ToJson());
        }
    }
#endregion
}
