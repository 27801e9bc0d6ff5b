/*
 * Runs one blueprint graph. The constructor creates a GameObject that survives scene loads and a
 * serializer bound to this manager, then runs Init to take the pool's template table and hook
 * scene-load events. Nodes come from a factory, go into BPNodes, and are given DeleteBPNode so
 * they can remove themselves. Play, Pause and Stop move a small state field and forward the call
 * to every node, and Stop also destroys the nodes. When a scene finishes loading, Deserialization
 * runs, and for a default manager it replaces BPNodes with the list the serializer loaded from
 * fixed file names.
 */
using System.Collections.Generic;
using UnityEngine;
using Welrazo.MessageHelper;
using System;

namespace BluePrint
{
    public class BPManager
    {
        /// <summary>
        /// 管理器名字(唯一ID 用作3dp的文件名)
        /// </summary>
        private string name;
        /// <summary>
        /// 蓝图节点存放池
        /// </summary>
        public List<CBaseBluePrintNode> BPNodes= new List<CBaseBluePrintNode>();
        /// <summary>
        /// 管理器存放垃圾的地方
        /// </summary>
        public List<GameObject> GarbageCollection = new List<GameObject>();
        /// <summary>
        /// 管理器GameObject
        /// </summary>
        public GameObject InstanceGO;
        /// <summary>
        /// 管理器的序列化器/反序列化器
        /// </summary>
        public BPSerializer Serializer;

        /// <summary>
        /// 蓝图节点状态
        /// </summary>
        private BPState state = BPState.BP_Stop;
        /// <summary>
        /// 类型与单实例组件绑定
        /// </summary>
        public Dictionary<Type, IPermanentCom> SingleInstanceList = new Dictionary<Type, IPermanentCom>();


        /// <summary>
        /// 蓝图自描述数据，在不同的蓝图平台中，需要使用自己的特殊的描述用于在不同平台中加载描述
        /// </summary>
        public Dictionary<string, string> AssembleInfo = new Dictionary<string, string>();

        //是否是默认蓝图环境
        private bool isDefault = false;



        /// <summary>
        /// 蓝图连接类型
        /// </summary>
        public IBlueAgent BlueAgent { get; set; }
        /// <summary>
        /// 节点管理器
        /// </summary>
        public INodeManager NodeMng { get; set; }
        /// <summary>
        /// 管理器名字
        /// </summary>
        public string Name { get { return name; } set { name = value; Serializer.BPMngName = Name; InstanceGO.name = name; } }

        /// <summary>
        /// 创建BP组件管理器
        /// </summary>
        /// <param name="guid">管理器唯一ID</param>
        /// <param name="isDefault">是否作为默认管理器（与场景绑定生命周期）</param>
        public BPManager(string guid, bool isDefault = false)
        {
            // The order matters here: the Name setter writes to both Serializer and InstanceGO,
            // and Init reads Serializer, so both must exist before those calls.
            this.isDefault = isDefault;

            //创建蓝图管理器游戏对象 蓝图管理器直接继承Mono 但是序列化反序列化会出现问题 因此将蓝图管理器的GameObject作为它的成员
            InstanceGO = new GameObject(guid);
            //设置不被场景清除
            GameObject.DontDestroyOnLoad(InstanceGO);

            //创建蓝图管理器序列化器
            Serializer = new BPSerializer(this);

            //设置管理器名称
            Name = guid;

            //启动初始化
            Init();
        }
        /// <summary>
        /// This constructor leaves InstanceGO and Serializer null, so setting Name or calling Init
        /// on such an instance throws.
        /// </summary>
        public BPManager()
        {

        }


        /// <summary>
        /// 通过BP模板类型和BP模板的方法ID创建一个BP节点（加入到BP节点池子中）
        /// </summary>
        public CBaseBluePrintNode CreateBPNode(BluePrintType type, string methodID = null, DataNode dataNode = null)
        {
            //获取蓝图节点工厂
            BPFactory factory = new BPFactory();
            // Every node is built against the pool's shared template table, not a table owned by
            // this manager.
            factory.TemplateDic = BluePrintManagerPool.Instance.TemplateDic;
            CBaseBluePrintNode bpNode = factory.CreateBPNode(null, methodID, type, dataNode, this);
            // When the factory cannot build a node, nothing is added to the pool.
            if (bpNode == null)
                return null;

            //添加到节点池中
            BPNodes.Add(bpNode);

            // If assigning the delete callback throws, the error is only logged; the node stays in
            // BPNodes and is still returned.
            try
            {
                //节点添加自毁方法
                bpNode.DestoryDelegate = DeleteBPNode;
            }
            catch (Exception)
            {
                Debug.LogError("无法创建节点，节点信息有误");
            }
            return bpNode;
        }

        /// <summary>
        /// 通过NODEID删除蓝图
        /// </summary>
        public void DeleteBPNode(string nodeID)
        {
            // If no node matches, node stays null and List.Remove(null) finds nothing and leaves
            // the list unchanged. Only the first match is removed, and the node itself is not
            // destroyed here.
            CBaseBluePrintNode node = null;

            foreach (var item in BPNodes)
            {
                if(nodeID== item.NodeId)
                {
                    node = item;
                    break;
                }
            }

            BPNodes.Remove(node);
            node = null;
        }

        /// <summary>
        /// 通过节点ID获取节点对象
        /// </summary>
        public CBaseBluePrintNode GetBPNode(string nodeID)
        {
            // Same lookup as in the shared cache, with the first node whose ID matches winning.
            foreach (var item in BPNodes)
            {
                if (nodeID == item.NodeId)
                {
                    return item;
                }
            }
            return null;
        }


        /// <summary>
        /// 添加方法自描述
        /// </summary>
        public void AddMethodAssembleInfo(string key,string vlaue)
        {
            // The first value stored for a key is kept, and later calls with the same key are
            // ignored.
            if (!AssembleInfo.ContainsKey(key))
            {
                AssembleInfo.Add(key, vlaue);
            }
        }

        /// <summary>
        /// 清空管理器中保存的所有BP节点.
        /// </summary>
        public void Clear()
        {
            //处理AddNodeBP在遍历时候的问题B1
            List<CBaseBluePrintNode> tempList = new List<CBaseBluePrintNode>();
            // The nodes are copied first because Destory can remove a node from BPNodes through
            // DeleteBPNode, and changing a List while a foreach walks it throws
            // InvalidOperationException.
            foreach (var item in BPNodes)
            {
                tempList.Add(item);
            }

            //处理AddNodeBP在遍历时候的问题B2
            foreach (var item in tempList)
            {
                item.Destory();
            }

            // This empties the pool even for nodes that did not remove themselves when destroyed.
            BPNodes.Clear();

            //清除BP过程对象（Coroutine）
            foreach (var item in GarbageCollection)
            {
                // Unity's null check is also true for objects already destroyed, so those are
                // skipped.
                if (item != null)
                {
                    GameObject.Destroy(item);
                }
            }
            GarbageCollection.Clear();
        }


        /// <summary>
        /// 初始化方法
        /// </summary>
        public void Init()
        {
            //初始化反序列化器的BP模板反射表
            Serializer.TemplateDic = BluePrintManagerPool.Instance.TemplateDic;

            //初始化状态设置
            state = BPState.BP_Stop;

            //监听场景加载事件
            Registe3DPEvent();
        }

        /// <summary>
        /// 管理器序列化
        /// </summary>
        public void Serilization(string filename=null)
        {
            // Only the default manager persists. Other managers return without saving, and the
            // filename argument is not read.
            if(isDefault==false)
            {
            }
            else
            {
                // The serializer gets the live list itself before saving, not a copy.
                Serializer.BPnodes = BPNodes;
                Serializer.SaveTo3DP("BluePrint", "BluePrint_Server");
            }
        }


        /// <summary>
        /// 管理器反序列化
        /// </summary>
        public void Deserialization(string filename = null)
        {
            if (isDefault == false)
            {
            }
            else
            {
                //清空节点池
                Clear();

                // Clear runs first, so the old nodes are destroyed before the stored graph is
                // loaded.
                Serializer.LoadFrom3DP("BluePrint", "BluePrint_Server");

                // After this, BPNodes and the serializer's list are the same object.
                BPNodes = Serializer.BPnodes;
            }
        }

        /// <summary>
        /// 从Json字符串反序列化管理器.
        /// </summary>
        public void DeserializationByJson(string json)
        {
            //清空节点池
            Clear();
            //从Json字符串反序列化蓝图节点.
            Serializer.DeserializerNodeListJosn(json);

            // As with file loading, the pool becomes the serializer's own list.
            BPNodes = Serializer.BPnodes;
        }

        /// <summary>
        /// 开始一组BP节点
        /// </summary>
        public void Play()
        {
            // Calling Play again while playing does nothing. Calling it while paused calls Play on
            // every node, not a resume.
            if(state == BPState.BP_Play)
                return;

            state = BPState.BP_Play;

            foreach (var item in BPNodes)
            {
                item.Play();
            }
        }

        public bool GetState()
        {
            if (state == BPState.BP_Play)
                return true;
            else
                return false;
        }
        /// <summary>
        /// 停止一组BP节点
        /// </summary>
        public void Stop()
        {
            if(state == BPState.BP_Stop)
                return;

            // When BPNodes is null, the lifted comparison i < null is false and the loop body
            // never runs.
            for (int i = 0; i < BPNodes?.Count; i++)
            {
                BPNodes[i].Stop();
            }
            state = BPState.BP_Stop;
            // Stopping also destroys all nodes, so a later Play has nothing to run unless the
            // graph is loaded again.
            Clear();
        }
        /// <summary>
        /// 暂停一组BP节点
        /// </summary>
        public void Pause()
        {
            // Pause only acts from the playing state, so pausing a stopped or paused manager does
            // nothing.
            if(state != BPState.BP_Play)
                return;

            foreach (var item in BPNodes)
            {
                item.Pause();
            }

            state = BPState.BP_Pause;
        }
        /// <summary>
        /// 继续一组BP节点
        /// </summary>
        public void Resume()
        {

        }

        /// <summary>
        /// 销毁物体
        /// </summary>
        public void Destory()
        {
            // The nodes are cleared first. Unity defers the GameObject's actual destruction to the
            // end of the frame.
            Clear();
            GameObject.Destroy(InstanceGO);
        }

        /// <summary>
        /// 通过属性获得单实例实体
        /// </summary>
        public IPermanentCom GetIPermanentComNode(Type type)
        {
            // A type with no registered component gives null rather than throwing.
            if (SingleInstanceList.ContainsKey(type))
            {
                return SingleInstanceList[type];
            }

            return null;
        }


        /// <summary>
        /// 监听场景事件
        /// </summary>
        private void Registe3DPEvent()
        {
            // If there is no default scene yet, the manager waits for scene creation. Removing the
            // handler before adding it keeps a repeated Init from subscribing twice.
            if (GUISceneManager.SceneManager.Instance.DefaultScene == null)
            {
                //监听场景添加消息
                GUISceneManager.SceneManager.Instance.SceneCreatedEvent -= OnSceneCreatedEvent;
                GUISceneManager.SceneManager.Instance.SceneCreatedEvent += OnSceneCreatedEvent;
            }
            else
            {
                GUISceneManager.SceneManager.Instance.DefaultScene.LoadSceneFinishedEvent -= OnLoadSceneFinishedEvent;
                GUISceneManager.SceneManager.Instance.DefaultScene.LoadSceneFinishedEvent += OnLoadSceneFinishedEvent;
            }
        }

        private void OnSceneCreatedEvent(string guid)
        {
            // The scene's load event is hooked as soon as the scene is created, and this handler
            // never unhooks it.
            GUISceneManager.Scene scene = GUISceneManager.SceneManager.Instance.GetScene(guid);
            if (scene == null)
                return;
            else
                scene.LoadSceneFinishedEvent += OnLoadSceneFinishedEvent;
        }

        private void OnLoadSceneFinishedEvent(GUISceneManager.Scene scene,bool isSuccess)
        {
            // isSuccess is ignored, so even a failed load triggers Deserialization. For a
            // non-default manager that call does nothing.
            Deserialization();
        }

        /// <summary>
        /// Stop is the initial state. Play is entered only from Pause or Stop, and Pause only from
        /// Play.
        /// </summary>
        private enum BPState
        {
            BP_Play,
            BP_Pause,
            BP_Stop
        }
    }

    
}
