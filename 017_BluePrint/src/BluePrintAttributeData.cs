/*
 * JSON pair of a node key and one stored value.
 */
using Newtonsoft.Json;
using UnityEngine;

public class BluePrintAttributeData
{
    [JsonProperty("NodeId")]
    public string NodeId;//存储反射的类型方法名称
    [JsonProperty("value")]
    public object value;
}
