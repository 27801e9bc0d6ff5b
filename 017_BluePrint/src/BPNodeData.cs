/*
 * Plain record that Newtonsoft.Json reads and writes for one blueprint node. The JsonProperty
 * strings fix the JSON keys, so a key such as mehtodID must stay as spelled for saved data to
 * load.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

namespace BluePrint
{
    /// <summary>
    /// 保存蓝图节点数据类
    /// </summary>
    public class BPNodeData
    {
        //节点ID
        [JsonProperty("nodeID")]
        public string nodeID;
        //节点类型
        [JsonProperty("type")]
        public BluePrintType type;
        //节点方法ID
        [JsonProperty("mehtodID")]
        public string mehtodID;
        //该节点的输入属性
        [JsonProperty("inputParams")]
        public object[] inputParams;
        //该节点的输出属性
        [JsonProperty("outputParams")]
        public object[] outputParams;
        //当类型为data时的值
        [JsonProperty("value")]
        public object value;
        [JsonProperty("valueName")]
        public string valueName;
        //下个节点ID
        [JsonProperty("nextNodeID")]
        public string nextNodeID;
        //UI的位置
        [JsonProperty("anchoredPosition")]
        public Vector2 anchoredPosition;
        [JsonProperty("FoldName")]
        public string FoldName;
        [JsonProperty("ChildNodeID")]
        public List<string> ChildNodeID;
        [JsonProperty("ChildOffsPos")]
        public List<Vector2> ChildOffsPos;
        /// <summary>
        /// 蓝图节点在服务器还是客户端运行
        /// </summary>
        [JsonProperty("context")]
        public BPContextType context;
        /// <summary>
        /// Newtonsoft.Json calls this empty constructor and then sets each field by its key; any
        /// key absent from the JSON leaves its field at the default, for example null lists.
        /// </summary>
        [JsonConstructor]
        public BPNodeData()
        {

        }
    }
}
