/*
 * Duplicates a blueprint node in three steps that must run in order: the constructor stores the
 * original and fills the shared attribute cache if it is empty. GetCopyNode then turns the
 * original into BPNodeData through the serializer for its type, and asks the manager for a fresh
 * node of the same type. SetBPNode replays that data through the same serializer. Because the
 * data's nodeID is rewritten to the new node's ID, the replay fills the copy and leaves the
 * original alone. A final pass refreshes the Data of gainer, setter and ID-gainer copies from
 * their referenced node.
 */
using CustomType;

namespace BluePrint
{
    public class BPNodeCopy
    {
        /// <summary>
        /// Node being copied; only GetCopyNode reads it.
        /// </summary>
        private CBaseBluePrintNode m_OriNode;
        private CBaseBluePrintNode m_CopyNode;
        /// <summary>
        /// Shared by GetCopyNode, which fills it, and SetBPNode, which reads it; calling SetBPNode
        /// first throws a NullReferenceException on m_NodeData.type.
        /// </summary>
        private BPNodeData m_NodeData;
        private BPManager manager;
        public BPNodeData CopyNodeData
        {
            get { return m_NodeData; }
            set { m_NodeData = value; }
        }

        public CBaseBluePrintNode CopyNode
        {
            get { return m_CopyNode; }
            set { m_CopyNode = value; }
        }


        /// <summary>
        /// The manager defaults to null, but Init dereferences it when the cache is empty and
        /// CreateCopyNode always does, so a copy can only be made with a manager.
        /// </summary>
        public BPNodeCopy(CBaseBluePrintNode node, BPManager manager = null)
        {
            m_OriNode = node;
            this.manager = manager;
            Init();
        }

        public void GetCopyNode()
        {
            // The data is taken before the new node exists, so the copy starts from the original's
            // values.
            CopyNodeData = GetNodeData(m_OriNode);
            CopyNode = CreateCopyNode(CopyNodeData);
        }

        public void SetBPNode()
        {
            // nodeID now names the copy, so each serializer's GetNode writes into the copy node;
            // the returned node is not needed here. A type not listed is left untouched.
            switch (m_NodeData.type)
            {
                case BluePrintType.ResEntry:
                    new ResEntryNodeSerializer(manager).GetNode(m_NodeData);
                    break;
                case BluePrintType.ResExtendEntry:
                    new ResExtendEntryNodeSerializer(manager).GetNode(m_NodeData);
                    break;
                case BluePrintType.Entry:
                    new EntryNodeSerializer(manager).GetNode(m_NodeData);
                    break;
                case BluePrintType.Action:
                    new ActionNodeSerializer(manager).GetNode(m_NodeData);
                    break;
                case BluePrintType.AsynAction:
                    new AsynActionNodeSerializer(manager).GetNode(m_NodeData);
                    break;
                case BluePrintType.DATA:
                    new DATANodeSerializer(manager).GetNode(m_NodeData);
                    break;
                case BluePrintType.Data_Gainer:
                    new DataNodeGainerSerializer(manager).GetNode(m_NodeData);
                    break;
                case BluePrintType.Data_Setter:
                    new DataNodeSetterSerializer(manager).GetNode(m_NodeData);
                    break;
                case BluePrintType.NodeID_Gainer:
                    new NodeIDGainerSerializer(manager).GetNode(m_NodeData);
                    break;
                case BluePrintType.Data_Control:
                    new DataControlSerializer(manager).GetNode(m_NodeData);
                    break;
                case BluePrintType.Control_IF:
                case BluePrintType.Control_WhileLoop:
                case BluePrintType.Control_ForLoop:
                case BluePrintType.Control_Switch:
                case BluePrintType.Control_Sequence:
                    new ControlNodeSerializer(manager).GetNode(m_NodeData);
                    break;
            }
            // Runs after the serializer pass. Gainer and setter copies take Data from their
            // Refence node, or null when Refence is null. The ID gainer writes the referenced
            // node's ID into its existing Data, so that Data must not be null.
            switch (m_NodeData.type)
            {
                case BluePrintType.Data_Gainer:
                    DataNodeGainer gainer = m_CopyNode as DataNodeGainer;
                    gainer.Data = gainer.Refence?.Data;
                    break;
                case BluePrintType.Data_Setter:
                    DataNodeSetter setter = m_CopyNode as DataNodeSetter;
                    setter.Data = setter.Refence?.Data;
                    break;
                case BluePrintType.NodeID_Gainer:
                    DataNodeIDGainer idSetter = m_CopyNode as DataNodeIDGainer;
                    idSetter.Data.ObjectProperty = idSetter.Refence?.NodeId;
                    break;
            }
        }

        /// <summary>
        /// Picks the serializer by node type; any type not listed yields null, which CreateCopyNode
        /// would then dereference.
        /// </summary>
        private BPNodeData GetNodeData(CBaseBluePrintNode node)
        {
            BPNodeData data = null;

            switch (node.type)
            {
                case BluePrintType.ResExtendEntry:
                    data = new ResExtendEntryNodeSerializer(manager).GetData(node);
                    break;
                case BluePrintType.ResEntry:
                    data = new ResEntryNodeSerializer(manager).GetData(node);
                    break;
                case BluePrintType.Entry:
                    data = new EntryNodeSerializer(manager).GetData(node);
                    break;
                case BluePrintType.Action:
                    data = new ActionNodeSerializer(manager).GetData(node);
                    break;
                case BluePrintType.AsynAction:
                    data = new AsynActionNodeSerializer(manager).GetData(node);
                    break;
                case BluePrintType.DATA:
                    data = new DATANodeSerializer(null).GetData(node);
                    break;
                case BluePrintType.Data_Gainer:
                    data = new DataNodeGainerSerializer(manager).GetData(node);
                    break;
                case BluePrintType.Data_Setter:
                    data = new DataNodeSetterSerializer(manager).GetData(node);
                    break;
                case BluePrintType.NodeID_Gainer:
                    data = new NodeIDGainerSerializer(manager).GetData(node);
                    break;
                case BluePrintType.Data_Control:
                    data = new DataControlSerializer(manager).GetData(node);
                    break;
                case BluePrintType.Control_IF:
                case BluePrintType.Control_WhileLoop:
                case BluePrintType.Control_ForLoop:
                case BluePrintType.Control_Switch:
                case BluePrintType.Control_Sequence:
                    data = new ControlNodeSerializer(manager).GetData(node);
                    break;
            }
            return data;
        }

        /// <summary>
        /// Makes a new node of the same type and method ID, then points data.nodeID at it. Because
        /// data is the same object kept in m_NodeData, this redirects the later SetBPNode pass.
        /// Context is copied by hand because CreateBPNode is given only the type and method ID.
        /// </summary>
        private CBaseBluePrintNode CreateCopyNode(BPNodeData data)
        {
            CBaseBluePrintNode node = manager.CreateBPNode(data.type, data.mehtodID);
            data.nodeID = node.NodeId;
            node.context = data.context;
            return node;
        }

        /// <summary>
        /// Fills the cache only while its node table is null. The first manager to reach this
        /// supplies the node table and the template dictionary, and later copies reuse them.
        /// </summary>
        private void Init()
        {
            if (BPAttributeCache.Instance.BPNodes == null)
            {
                BPAttributeCache.Instance.BPNodes = manager.BPNodes;
                BPAttributeCache.Instance.TemplateDic = BluePrintManagerPool.Instance.TemplateDic;
            }
        }
    }
}
