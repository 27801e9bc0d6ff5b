using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 记录蓝图所需要用到的代理
/// </summary>
namespace BluePrint
{
    public delegate void SelfDestoryDelegate(string nodeId);

    public delegate void ModifyBPNodeDatasDelegate(string bpMngName, List<BPNodeData> dataList);

    /// <summary>
    /// 蓝图刷新数据请求回调
    /// </summary>
    /// <param name="nodeID"></param>
    /// <param name="value"></param>
    public delegate void DataNodeValueChanageHandler(string nodeID, System.Object value);

    //定义数据变量改变的事件，在客户端用于刷新界面
    public delegate void GetValueChangeEventHandler(System.Object value);

    /// <summary>
    /// 资源加载完，主线程的回调
    /// </summary>
    /// <param name="list"></param>
    public delegate void CustomFinished(List<System.Object> list);

    /// <summary>
    /// 蓝图节点类型
    /// </summary>
    public enum BluePrintType
    {
        /// <summary>
        /// These values are written into saved data, so existing numbers must not change.
        /// </summary>
        Unknown = 0,
        Entry = 1,    //入口节点
        Action = 2,     //反射执行函数节点
        AsynAction = 3, //异步加载函数节点
        Control_IF = 4,
        Control_WhileLoop = 5,
        Control_ForLoop = 6,
        DATA = 7,      //数据参数节点    

        Control_Switch = 8,
        Data_Setter = 9, //数据修改节点
        Data_Gainer = 10,//数据获取节点
        NodeID_Gainer = 11,//通过NODEID获取节点
        Util_ArrayListGainer = 12,//List添加数据
        Util_HashTableGainer = 13,//Hash添加数据
        Data_Control = 14,//数据控制节点
        ResEntry = 15,
        ResExtendEntry = 16,
        Control_Sequence = 17,
        Math = 18,//算术运算
        Convert = 19,//转换
    }
    /// <summary>
    /// 蓝图节点环境类型
    /// </summary>
    public enum BPContextType
    {
        /// <summary>
        /// Saved as data.context, and DATANodeSerializer only acts on BothSides.
        /// </summary>
        Client = 0,
        Server = 1,
        BothSides = 2,
        // The names 018's nodes give the contexts; math and plain nodes run on the client.
        ClientType = Client,
        ServerType = Server,
        CT_Normal = Client,
        CT_Math = Client,
    }
    /// <summary>
    /// 蓝图数据类型
    /// </summary>
    public enum DataVariableType
    {
        Variable_int = 0,            //int
        Variable_string = 1,           //string
        Variable_float = 2,          //float
        Variable_bool = 3,           //bool
        Variable_Vector3 = 4,        //Vector3
        Variable_Struct = 5,          //Struct
        Variable_InterFace = 6,
    }
    /// <summary>
    /// 数据存储类型
    /// </summary>
    public enum DataContainerType
    {
        Container_Single = 0,         //单一
        Container_Arry = 1,
        Container_Hash = 2,
        Container_Set = 3,
        Container_Dic = 4,
    }

    public enum PlantformType
    {
        Client = 0,
        Server = 1,
        ResClient = 2
    }

    public interface INodeManager
    {
        BPManager BpManager { get; set; }
    }

    public interface INextNode
    {
        CBaseBluePrintNode nextNode { get; set; }
    }

    public interface IBluePrintData
    {
        COutputProperty Data { get; set; }
    }

    public interface IBluePrintAsyn
    {
        CustomFinished FinishedDelegate { get; set; }
    }

    public interface IPlatformPart
    {
        PlantformType PlantformType { get; set; }
    }
    public interface IPermanentCom
    {
        IPermanentProperty data { get; set; }
    }
    public interface IResBluePrintCom : IBluePrintCom
    {
        BPManager BPMgr { get; set; }
        string Info { get; set; }

    }
}
