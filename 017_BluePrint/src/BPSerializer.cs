/*
 * Converts a blueprint between live node objects and saved text, in both directions. On save,
 * Node2Data turns each node in BPnodes into a BPNodeData through a per-type serializer and fills a
 * client list and a server list; each list is then written as JSON, and SaveTo3DP stores both
 * strings as info on the default scene. On load, JSON or older XML text is parsed into
 * BPnodeDatas, and Data2Node rebuilds BPnodes in three passes: it creates the nodes, then restores
 * their parameters and links, then copies referenced data into gainer and setter nodes. Before
 * either direction, BPAttributeCache.Instance is pointed at this object's node list and template
 * dictionary, because the per-type serializers look nodes and methods up through it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using AssemblyManager;
using InteractComponents;
using GUISceneManager; // SceneMgr (112): its scene manager stands in 073
using UnityEngine;
using BluePrintSaver;
using Debug = UnityEngine.Debug;

namespace BluePrint
{
    /// <summary>
    /// Callback that may rewrite or filter the client node data list just before it is turned into
    /// JSON. It receives the manager name and the live list.
    /// </summary>
    // second copy of BPDefine.cs's ModifyBPNodeDatasDelegate (built there)
    // public delegate void ModifyBPNodeDatasDelegate(string mngName, List<BPNodeData> serializerList);

    public class BPSerializer
    {
        /// <summary>
        /// Path to an XML file in the current user's desktop folder, computed once when the type is
        /// first used.
        /// </summary>
        public static string path = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) + "//BluePrintSerialization.xml";

        /// <summary>
        /// Name of the owning manager, or null when there is none; it is passed to
        /// modifyBPNodeDatas on each save.
        /// </summary>
        public string BPMngName;
        /// <summary>
        /// Live node objects: the source on save, while on load Data2Node clears this list and
        /// refills it.
        /// </summary>
        public List<CBaseBluePrintNode> BPnodes = new List<CBaseBluePrintNode>();
        /// <summary>
        /// Client-side records: every node's data after Node2Data, or the parsed records that
        /// Data2Node rebuilds nodes from.
        /// </summary>
        public List<BPNodeData> BPnodeDatas = new List<BPNodeData>();
        /// <summary>
        /// Records of nodes whose context is not Client. Only Node2Data fills this list and
        /// Data2Node clears it, so after a load it stays empty until the next save.
        /// </summary>
        public List<BPNodeData> BPnodeDatas_Server = new List<BPNodeData>();

        /// <summary>
        /// Attribute-to-type map, handed to BPFactory and to BPAttributeCache so nodes can be
        /// created from their saved records.
        /// </summary>
        Dictionary<BluePrintAttribute, Type> templateDic = new Dictionary<BluePrintAttribute, Type>();

        /// <summary>
        /// Replacing the map affects only the later calls that hand it to the cache and the
        /// factory.
        /// </summary>
        public Dictionary<BluePrintAttribute, Type> TemplateDic
        {
            get { return templateDic; }
            set { templateDic = value; }
        }

        /// <summary>
        /// Optional hook run on each save after Node2Data and before the client list is copied for
        /// JSON. Adding or removing entries changes only the client JSON, because the server list
        /// was filled beforehand.
        /// </summary>
        public ModifyBPNodeDatasDelegate modifyBPNodeDatas;

        /// <summary>
        /// Extra types the XmlSerializer must know about, since the declared element type of the
        /// list is object and each element is written with its concrete type.
        /// </summary>
        private Type[] baseTypes = new Type[]
        {
            typeof (double), typeof (int), typeof (float), typeof (Vector3), typeof (Vector2), typeof (Quaternion),
            typeof (Color), typeof (BPNodeData), typeof (ArrayList), typeof (object[])
        };

        /// <summary>
        /// Manager handed to every per-type serializer and factory call. It may be null, in which
        /// case created nodes get no delete callback.
        /// </summary>
        private BPManager manager;

        public BPSerializer(BPManager bPManager = null)
        {
            manager = bPManager;
            // Both fields stay null when no manager is given.
            BPMngName = bPManager?.Name;

        }

        #region 专用保存方法

        /// <summary>
        /// 保存当前蓝图为字符串并保存至3DP
        /// </summary>
        /// <param name="clientKey"></param>
        /// <param name="serverKey"></param>
        public void SaveTo3DP(string clientKey = "BluePrint", string serverKey = "BluePrint_Server")
        {
            // Index 0 is the client JSON and index 1 the server JSON, in the order GetNodeListJson
            // adds them.
            List<string> serList = GetNodeListJson();
            string clientData = serList[0];
            string serverData = serList[1];

            // 保存至场景
            SceneManager.Instance.DefaultScene.SetInfo(clientKey, clientData);
            // LoadFrom3DP reads back only the value stored under clientKey.
            SceneManager.Instance.DefaultScene.SetInfo(serverKey, serverData);
        }

        public List<string> GetNodeListJson()
        {
            List<string> strList = new List<string>();

            // The per-type serializers resolve nodes and methods through this cache, so it must
            // point at this blueprint before serializing.
            BPAttributeCache.Instance.BPNodes = BPnodes;
            BPAttributeCache.Instance.TemplateDic = templateDic;
            // Must run before the server call: it runs Node2Data, and that is what fills
            // BPnodeDatas_Server.
            string serializerStr = GetJsonFromBPNode();
            string serializerStr_server = GetJsonFromBPNode_Server();

            strList.Add(serializerStr);
            strList.Add(serializerStr_server);

            return strList;
        }

        /// <summary>
        /// 反编译字符串并从3DP加载
        /// </summary>
        /// <param name="clientKey"></param>
        /// <param name="serverKey"></param>
        public void LoadFrom3DP(string clientKey = "BluePrint", string serverKey = "BluePrint_Server")
        {
            // Looks for the server platform part first, because GetBPNodeFromJson drops
            // server-context records when none was found.
            GetPlatformPart();
            // When there is no default scene or no value under clientKey, the current nodes are
            // left untouched.
            if (SceneManager.Instance.DefaultScene == null ||
                SceneManager.Instance.DefaultScene.Root.GetInfo(clientKey) == null)
            {
            }
            else
            {
                // The stored text may be JSON or XML; the deserializer decides which.
                string serializerStr = SceneManager.Instance.DefaultScene.Root.GetInfo(clientKey);

                DeserializerNodeListJosn(serializerStr);
            }
        }

        /// <summary>
        /// 反编译经过节点管理器序列化的Josn
        /// </summary>
        /// <param name="stream"></param>
        public void DeserializerNodeListJosn(string stream)
        {
            // Points the cache at this blueprint before any record is rebuilt, since the node
            // serializers look nodes up by ID through it.
            BPAttributeCache.Instance.BPNodes = BPnodes;
            BPAttributeCache.Instance.TemplateDic = templateDic;

            // Null or empty input only logs an error and keeps the existing nodes.
            if (string.IsNullOrEmpty(stream))
            {
                Debug.LogError("get Root data is none");
            }
            else if (JsonValidate.IsJsonStart(stream))
            {
                // Text that starts like JSON goes to the JSON reader, and anything else is treated
                // as XML.
                GetBPNodeFromJson(stream);
            }
            else
            {
                Debug.Log("旧版本XML数据不兼容");
                // XML is first read expecting one root element name. If that throws for any
                // reason, the message is logged and the second reader tries a different root name;
                // its exceptions are not caught here.
                try
                {
                    ReadXMLSteam(stream);
                }
                catch (Exception e)
                {
                    Debug.Log(e.Message);
                    ReadXMLSteam2(stream);
                }
            }
        }

        #endregion

        void ReadXMLSteam(string xmlStream)
        {
            // Both lists are emptied before parsing, so a parse failure leaves the blueprint with
            // no nodes.
            BPnodeDatas.Clear();
            BPnodes.Clear();

            // The root element name must match the text exactly, and baseTypes lets untyped
            // elements be read as those types.
            XmlSerializer deSerializer = new XmlSerializer(typeof(List<object>),
                  new XmlAttributeOverrides(),
                  baseTypes,
                  new XmlRootAttribute(
                  "ArrayOfAnyType1"), "");

            UTF8Encoding encoding = new UTF8Encoding();
            byte[] bytes = encoding.GetBytes(xmlStream);
            // The reader below reads from the start of this stream.
            MemoryStream ms = new MemoryStream(bytes);
            XmlTextWriter xmlTextWriter = new XmlTextWriter(ms, System.Text.Encoding.UTF8);

            // 反序列化 object xmlTextWriter
            XmlReaderSettings readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
            // DTDs are refused and no external resolver is used while reading.
            List<object> newPower = (List<object>)deSerializer.Deserialize(XmlReader.Create(ms, readerSettings));


            for (int i = 0; i < newPower.Count; i++)
            {
                // Every element is cast to BPNodeData, so an element of any other type throws and
                // ends the read.
                BPnodeDatas.Add((BPNodeData)newPower[i]);
            }

            // Rebuilds node objects from the parsed records.
            Data2Node();
        }
        void ReadXMLSteam2(string xmlStream)
        {
            BPnodeDatas.Clear();
            BPnodes.Clear();

            // Same steps as ReadXMLSteam; only the expected root element name differs.
            XmlSerializer deSerializer = new XmlSerializer(typeof(List<object>),
                  new XmlAttributeOverrides(),
                  baseTypes,
                  new XmlRootAttribute(
                  "ArrayOfAnyType2"), "");

            UTF8Encoding encoding = new UTF8Encoding();
            byte[] bytes = encoding.GetBytes(xmlStream);
            MemoryStream ms = new MemoryStream(bytes);
            XmlTextWriter xmlTextWriter = new XmlTextWriter(ms, System.Text.Encoding.UTF8);

            // 反序列化 object xmlTextWriter
            XmlReaderSettings readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
            List<object> newPower = (List<object>)deSerializer.Deserialize(XmlReader.Create(ms, readerSettings));


            // The same cast rule applies: any non-BPNodeData element throws.
            foreach (object t in newPower)
            {
                BPnodeDatas.Add((BPNodeData)t);
            }

            Data2Node();
        }
        /// <summary>
        /// 获取带ContextType的Json数据
        /// </summary>
        /// <returns></returns>
        string GetJsonFromBPNode()
        {
            string str = "";
            List<object> ListObj = new List<object>();
            // Rebuilds BPnodeDatas and BPnodeDatas_Server from the live nodes.
            Node2Data();

            if (modifyBPNodeDatas != null)
            {
                // The hook gets the live client list and may change it before it is copied below.
                modifyBPNodeDatas(BPMngName, BPnodeDatas);
            }

            for (int i = 0; i < BPnodeDatas.Count; i++)
            {
                ListObj.Add(BPnodeDatas[i]);
            }

            // Records are serialized as a List<object>.
            str = BPJsonTool.ToJson(ListObj);

            // Logs the full client JSON on each save.
            Debug.Log(str);
            return str;
        }

        /// <summary>
        /// Writes BPnodeDatas_Server as it stands, so the result reflects the latest Node2Data run
        /// and is an empty list after a load.
        /// </summary>
        string GetJsonFromBPNode_Server()
        {
            string str = "";
            List<object> ListObj = new List<object>();

            for (int i = 0; i < BPnodeDatas_Server.Count; i++)
            {
                ListObj.Add(BPnodeDatas_Server[i]);
            }
            str = BPJsonTool.ToJson(ListObj);

            return str;
        }

        void GetBPNodeFromJson(string jsonData)
        {
            // Lists are cleared first, so unreadable or null JSON leaves the blueprint with no
            // nodes.
            BPnodeDatas.Clear();
            BPnodes.Clear();
            List<BPNodeData> list = null;

            try
            {
                // A parse error is logged together with the full text and leaves list null.
                list = BPJsonTool.FromJson<List<BPNodeData>>(jsonData);


            }
            catch (Exception ex)
            {
                Debug.LogError("Json Reader " + ex.Message + ", Json Content:[[[" + jsonData + "]]]");
            }

            if (list == null)
            {
                Debug.Log("加载的缓存节点为空！！！");
                return;
            }

            // Server-context records are kept only when GetPlatformPart found a server
            // implementation.
            for (int i = 0; i < list.Count; i++)
            {
                //none server context but load server from json file
                if ((_serverPart == null) && list[i].context == BPContextType.Server)
                {
                    // do nothing
                }
                else
                {
                    // Values parsed from JSON are converted to their proper types before the
                    // record is stored.
                    BPTypeConverter.ConvertDataValue(list[i]);
                    //把解析Json得到的数据转换为正确类型
                    BPnodeDatas.Add(list[i]);

                }
            }

            // 从数据转为实际对象
            Data2Node();
        }

        /// <summary>
        /// 这里保存的就是只带节点ID
        /// </summary>
        void Node2Data()
        {
            // Both lists are rebuilt from scratch on each call.
            BPnodeDatas.Clear();
            BPnodeDatas_Server.Clear();

            for (int i = 0; i < BPnodes.Count; i++)
            {
                CBaseBluePrintNode node = BPnodes[i];

                // A node type with no case below keeps this empty record, which still receives the
                // node's context.
                BPNodeData bpData = new BPNodeData();
                // Each type goes to its matching serializer. Data_Control, Math and Convert share
                // one serializer, and so do the five control-flow types.
                switch (node.type)
                {
                    case BluePrintType.ResExtendEntry:
                        bpData = new ResExtendEntryNodeSerializer(manager).GetData(node);
                        break;
                    case BluePrintType.Entry:
                        bpData = new EntryNodeSerializer(manager).GetData(node);
                        break;
                    case BluePrintType.ResEntry:
                        bpData = new ResEntryNodeSerializer(manager).GetData(node);
                        break;
                    case BluePrintType.Action:
                        bpData = new ActionNodeSerializer(manager).GetData(node);
                        break;
                    case BluePrintType.AsynAction:
                        bpData = new AsynActionNodeSerializer(manager).GetData(node);
                        break;
                    case BluePrintType.DATA:
                        bpData = new DATANodeSerializer(manager).GetData(node);
                        break;
                    case BluePrintType.Data_Gainer:
                        bpData = new DataNodeGainerSerializer(manager).GetData(node);
                        break;
                    case BluePrintType.Data_Setter:
                        bpData = new DataNodeSetterSerializer(manager).GetData(node);
                        break;
                    case BluePrintType.NodeID_Gainer:
                        bpData = new NodeIDGainerSerializer(manager).GetData(node);
                        break;
                    case BluePrintType.Data_Control:
                    case BluePrintType.Math:
                    case BluePrintType.Convert:
                        bpData = new DataControlSerializer(manager).GetData(node);
                        break;
                    case BluePrintType.Control_IF:
                    case BluePrintType.Control_WhileLoop:
                    case BluePrintType.Control_ForLoop:
                    case BluePrintType.Control_Switch:
                    case BluePrintType.Control_Sequence:
                        bpData = new ControlNodeSerializer(manager).GetData(node);
                        break;
                }

                // Context is copied here rather than by the serializers.
                bpData.context = node.context;

                BPnodeDatas.Add(bpData);
                // Each node whose context is not Client also goes to the server list, and the same
                // record object is shared by both lists.
                if (node.context != BPContextType.Client)
                {
                    BPnodeDatas_Server.Add(bpData);
                }
            }
        }

        /// <summary>
        /// 这一步读出来的再转为实际对象
        /// </summary>
        void Data2Node()
        {
            BPnodes.Clear();
            // The server list is cleared here and only rebuilt by the next Node2Data.
            BPnodeDatas_Server.Clear();
            BPFactory factory = new BPFactory();
            // The factory uses the same template map so it can build nodes for registered methods.
            factory.TemplateDic = templateDic;

            // The first pass creates the nodes before any link is restored, because records refer
            // to other nodes by ID, including ones later in the list.
            for (int i = 0; i < BPnodeDatas.Count; i++)
            {
                CBaseBluePrintNode node = factory.CreateBPNode(BPnodeDatas[i].nodeID, BPnodeDatas[i].mehtodID, BPnodeDatas[i].type,
                    null, manager);
                // Records the factory cannot build produce no node and are not added.
                if (node != null)
                {
                    BPnodes.Add(node);
                    if (manager != null)
                    {
                        // Lets a node remove itself through the manager's DeleteBPNode.
                        node.DestoryDelegate = new SelfDestoryDelegate(manager.DeleteBPNode);
                    }
                    // Context comes from the record, because the factory is not given it.
                    node.context = BPnodeDatas[i].context;
                }
            }

            //还原参数
            for (int i = 0; i < BPnodeDatas.Count; i++)
            {
                // In the second pass, each serializer finds the node made above by its ID and
                // restores its parameters and links.
                BPNodeData bpData = BPnodeDatas[i];

                // Records whose method ID is unknown to the cache are skipped, unless their type
                // is a data or control-flow type, which are restored without a method lookup.
                if ((BPAttributeCache.Instance.GetBPAttributeBymethodID(bpData.mehtodID) == null) &&
                    !(bpData.type == BluePrintType.DATA ||
                    bpData.type == BluePrintType.Data_Gainer ||
                    bpData.type == BluePrintType.Data_Setter ||
                    bpData.type == BluePrintType.NodeID_Gainer ||
                    bpData.type == BluePrintType.Control_ForLoop ||
                    bpData.type == BluePrintType.Control_IF ||
                    bpData.type == BluePrintType.Control_Switch||
                    bpData.type == BluePrintType.Control_WhileLoop ||
                    bpData.type == BluePrintType.Control_Sequence))
                {
                    continue;
                }

                switch (bpData?.type)
                {
                    case BluePrintType.ResExtendEntry:
                        new ResExtendEntryNodeSerializer(manager).GetNode(bpData);
                        break;
                    case BluePrintType.Entry:
                        new EntryNodeSerializer(manager).GetNode(bpData);
                        break;
                    case BluePrintType.ResEntry:
                        new ResEntryNodeSerializer(manager).GetNode(bpData);
                        break;
                    case BluePrintType.Action:
                        new ActionNodeSerializer(manager).GetNode(bpData);
                        break;
                    case BluePrintType.AsynAction:
                        new AsynActionNodeSerializer(manager).GetNode(bpData);
                        break;
                    case BluePrintType.DATA:
                        new DATANodeSerializer(manager).GetNode(bpData);
                        break;
                    case BluePrintType.Data_Gainer:
                        new DataNodeGainerSerializer(manager).GetNode(bpData);
                        break;
                    case BluePrintType.Data_Setter:
                        new DataNodeSetterSerializer(manager).GetNode(bpData);
                        break;
                    case BluePrintType.NodeID_Gainer:
                        new NodeIDGainerSerializer(manager).GetNode(bpData);
                        break;
                    case BluePrintType.Data_Control:
                    case BluePrintType.Math:
                    case BluePrintType.Convert:
                        new DataControlSerializer(manager).GetNode(bpData);
                        break;
                    case BluePrintType.Control_IF:
                    case BluePrintType.Control_WhileLoop:
                    case BluePrintType.Control_ForLoop:
                    case BluePrintType.Control_Switch:
                    case BluePrintType.Control_Sequence:
                        new ControlNodeSerializer(manager).GetNode(bpData);
                        break;

                    default:
                        break;

                }
            }

            // The third pass runs last so that nodes referenced by gainers and setters already
            // have their data restored.
            for (int i = 0; i < BPnodeDatas.Count; i++)
            {
                // A node or Refence missing after the previous pass (skipped on load or failed to
                // build) is left as it is.
                CBaseBluePrintNode node = BPAttributeCache.Instance.GetNodeByNodeID(BPnodeDatas[i].nodeID);

                switch (BPnodeDatas[i].type)
                {
                    case BluePrintType.Data_Gainer:
                        {
                            DataNodeGainer gainer = node as DataNodeGainer;
                            if (gainer != null && gainer.Refence != null)
                            {
                                // Gainers and setters take over the referenced node's Data.
                                gainer.Data = gainer.Refence.Data;
                            }
                        }

                        break;
                    case BluePrintType.Data_Setter:
                        {
                            DataNodeSetter setter = node as DataNodeSetter;
                            if (setter != null && setter.Refence != null)
                            {
                                setter.Data = setter.Refence.Data;
                            }
                        }

                        break;
                    case BluePrintType.NodeID_Gainer:
                        {
                            DataNodeIDGainer gainer = node as DataNodeIDGainer;
                            if (gainer != null && gainer.Refence != null)
                            {
                                // An ID gainer instead stores the referenced node's ID as its data
                                // value.
                                gainer.Data.ObjectProperty = gainer.Refence.NodeId;
                            }
                        }

                        break;
                }
            }
        }

        void ReCoverProperties<T>(T input, T output) where T : CBaseProperty
        {
            if (input != null && output != null)
            {
                input = output;
            }
        }

        /// <summary>
        /// Set by GetPlatformPart and never cleared, so a server part found once stays for later
        /// loads.
        /// </summary>
        IPlatformPart _serverPart;
        /// <summary>
        /// 获取dll中的平台一部分实现
        /// </summary>
        private void GetPlatformPart()
        {
            // Registers the interface with the assembly manager before asking it for implementing
            // classes.
            AssemblyMgr.Instance.AddFilterType(typeof(IPlatformPart));
            List<Type> types = AssemblyMgr.Instance.GetClassTypeList<IPlatformPart>();

            foreach (Type type in types)
            {
                // Interfaces are skipped.
                if (type.IsInterface)
                    continue;

                // Each remaining type is created with its parameterless constructor, and its
                // PlantformType property is read by reflection.
                object instance = Activator.CreateInstance(type);
                PlantformType plantformType = (PlantformType)type.GetProperty("PlantformType").GetValue(instance, null);
                // When several server implementations exist, the last one in the list wins.
                if (plantformType == PlantformType.Server)
                {
                    _serverPart = (IPlatformPart)instance;
                }
            }
            if (_serverPart == null)
            {
                // Logged as red rich text when no server implementation was found.
                Debug.Log("<color=red>没有服务端相关方法</color>");
            }
        }
    }
}
