/*
 * Builds blueprint nodes by type and binds each method-based node to a template instance.
 * TemplateDic maps template attributes to their implementing types, and every lookup scans it for
 * the first attribute whose MethodId matches. Entry-style builders attach the template type as a
 * component on the GameObject in the node's first input slot. Action, async action and
 * data-control builders create a plain instance instead, with IPermanentCom types shared per
 * manager. Components implementing IResBluePrintCom get the manager and register their Info with
 * it, and unhandled types and failed lookups in most builders give null.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using BluePrint;

namespace BluePrint
{
    class BPFactory
    {
        /// <summary>
        /// Must be filled before any Create call; lookups compare keys by MethodId rather than by
        /// dictionary hashing, so two attributes sharing a MethodId resolve to whichever the
        /// enumeration meets first.
        /// </summary>
        public Dictionary<BluePrintAttribute, Type> TemplateDic = new Dictionary<BluePrintAttribute, Type>();

        /// <summary>
        /// methodID selects the template for the method-based types; dataNode is used only by the
        /// three data-accessor types. The Entry builder reads manager.BPNodes, so Entry needs a
        /// non-null manager.
        /// </summary>
        public CBaseBluePrintNode CreateBPNode(string nodeID,string methodID ,BluePrintType type, DataNode dataNode=null, BPManager manager = null)
        {
            CBaseBluePrintNode node = null;
            switch (type)
            {
                case BluePrintType.Entry:
                    node= CreateEntryNode(nodeID,methodID,manager);
                    break;
                case BluePrintType.ResExtendEntry:
                    node=CreateResExtendEntryNode(nodeID,methodID, manager);
                    break;
                case BluePrintType.ResEntry:
                    node= CreateResEntryNode(nodeID,methodID, manager);
                    break;
                case BluePrintType.Action:
                    node= CreateActionNode(nodeID, methodID,manager);
                    break;
                case BluePrintType.AsynAction:
                    node= CreateAsyncActionNode(nodeID, methodID, manager);
                    break;
                case BluePrintType.DATA:
                    node=  new DataNode(nodeID, manager);
                    break;
                case BluePrintType.Data_Gainer:
                    // The data-accessor nodes wrap the given dataNode, which is null when the
                    // caller omits it.
                    node=new DataNodeGainer(dataNode, nodeID, manager);
                    break;
                case BluePrintType.Data_Setter:
                    node=new DataNodeSetter(dataNode, nodeID, manager);
                    break;
                case BluePrintType.NodeID_Gainer:
                    node=new DataNodeIDGainer(dataNode, nodeID, manager);
                    break;
                case BluePrintType.Control_IF:
                    // Control and utility nodes take only the id and get no manager or template.
                    node=new IfNode(nodeID);
                    break;
                case BluePrintType.Control_Switch:
                    node=new SwitchNode(nodeID);
                    break;
                case BluePrintType.Control_Sequence:
                    node=new SequenceNode(nodeID);
                    break;
                case BluePrintType.Control_WhileLoop:
                    node=new WhileLoopNode(nodeID);
                    break;
                case BluePrintType.Control_ForLoop:
                    node=new ForLoopNode(nodeID);
                    break;
                case BluePrintType.Util_ArrayListGainer:
                    node= new ArrayListValueGainer( nodeID);
                    break;
                case BluePrintType.Util_HashTableGainer:
                    node= new HashTableValueGainer( nodeID);
                    break;
                // Data_Control, Math and Convert all build a DataControlNode; they differ only in
                // the template that methodID selects.
                case BluePrintType.Data_Control:
                    node = CreateDataControlNode(nodeID, methodID, manager);
                    break;
                case BluePrintType.Math:
                    node= CreateDataControlNode(nodeID, methodID, manager);
                    break;
                case BluePrintType.Convert:
                    node = CreateDataControlNode(nodeID, methodID, manager);
                    break;
                // Types with no case leave node null, so the caller receives null.
                default:
                    break;
            }
            return node;
        }
        private ResEntryNode CreateResEntryNode(string nodeID,string methodID, BPManager manager = null)
        {
            // The incoming methodID is replaced, so this builder binds the template registered
            // under "onupdate" whatever id was passed.
            methodID = "onupdate";
            ResEntryNode node = new ResEntryNode(nodeID, manager);
            BluePrintAttribute bluePrintAttribute = FindBPAttributeByMethodID(methodID);
            if (bluePrintAttribute == null)
            {
                Debug.Log(string.Format("Can`t find method by method:{0}", methodID));
            }

            Type T = FindBPATypeBymethodID(methodID);
            // Takes the GameObject from input slot 0 and adds the template type to it;
            // AddComponent(Type) returns the new component, which becomes BindObject.
            var gameobj = node.InputParameters[0].ObjectProperty as GameObject;
            var com = gameobj.AddComponent(T);
            node.Method = bluePrintAttribute.MethodInfoCache;
            node.BindObject = com;
            return node;
        }
        private CEntryNode CreateEntryNode(string nodeID, string methodID, BPManager manager = null)
        {
            
            CEntryNode node = new CEntryNode(nodeID, manager);
            BluePrintAttribute bluePrintAttribute = FindBPAttributeByMethodID(methodID);
            if (bluePrintAttribute == null)
            {
                Debug.Log(string.Format("Can`t find method by method:{0}", methodID));
                return null;
            }
          // Scans existing plain entry nodes, excluding resource-extension entries, for one bound
          // to the same method name. If that name is OnUpdate or OnExit, the new entry is refused
          // with null; other names may repeat, e.g. two OnStart entries are both built.
          for (int i=0;i<manager.BPNodes.Count;i++)
            {
                if (manager.BPNodes[i] is CEntryNode && !(manager.BPNodes[i] is CResExtendEntryNode))
                {
                    if (((CEntryNode)manager.BPNodes[i]).Method.Name.Equals(bluePrintAttribute.MethodInfoCache.Name))
                    {
                        if (bluePrintAttribute.MethodInfoCache.Name.Equals("OnUpdate")||bluePrintAttribute.MethodInfoCache.Name.Equals("OnExit"))
                        return null;
                    }
                }
                  
            }
            node.context = bluePrintAttribute.context;
            Type T = FindBPATypeBymethodID( methodID);
            // The CEntryNode constructor seeds slot 0 with the manager's InstanceGO, so the
            // template component is added to that object.
            var gameobj = node.InputParameters[0].ObjectProperty as GameObject;
            var com = gameobj.AddComponent(T);
            // Such components are given the manager, and their Info is registered with it under
            // this methodID.
            if (com is IResBluePrintCom)
            {
                (com as IResBluePrintCom).BPMgr = manager;
                manager.AddMethodAssembleInfo(methodID, (com as IResBluePrintCom).Info);
            }
            // Method is set after the component exists; the setter rebuilds the input slots and
            // puts InstanceGO back into slot 0.
            node.Method = bluePrintAttribute.MethodInfoCache;
            node.BindObject = com;
            return node;

        }

        /// <summary>
        /// Builds like CreateEntryNode but skips the duplicate-method check.
        /// </summary>
        private CResExtendEntryNode CreateResExtendEntryNode(string nodeID, string methodID, BPManager manager = null)
        {
            
            CResExtendEntryNode node = new CResExtendEntryNode(nodeID, manager);
            BluePrintAttribute bluePrintAttribute = FindBPAttributeByMethodID( methodID);
            if (bluePrintAttribute == null)
            {
                Debug.Log(string.Format("Can`t find method by method:{0}", methodID));
                return null;
            }
            node.context = bluePrintAttribute.context;
            Type T = FindBPATypeBymethodID(methodID);
            var gameobj = node.InputParameters[0].ObjectProperty as GameObject;
            var com = gameobj.AddComponent(T);
            if (com is IResBluePrintCom)
            {
                (com as IResBluePrintCom).BPMgr = manager;
                manager.AddMethodAssembleInfo(methodID, (com as IResBluePrintCom).Info);
            }
            node.Method = bluePrintAttribute.MethodInfoCache;
            node.BindObject = com;
            return node;
        }

        private ActionNode CreateActionNode(string nodeID, string methodID, BPManager manager = null)
        {
           
            ActionNode node = new ActionNode(nodeID);
            // Only the type is checked for null; both lookups stop at the same first matching
            // entry, so the attribute is null exactly when the type is.
            BluePrintAttribute bluePrintAttribute = FindBPAttributeByMethodID(methodID);
            Type T = FindBPATypeBymethodID( methodID);
            if (T == null)
            {
                Debug.Log("Can't Find Template By:" + methodID);
                return null;
            }
            node.context= bluePrintAttribute.context;
            object com= null;
            Type[] types = T.GetInterfaces();
         // Types implementing IPermanentCom get one instance per manager, kept in
         // SingleInstanceList and reused by every later action node of that type; this branch does
         // not register IResBluePrintCom info.
         if (T.GetInterface("BluePrint.IPermanentCom") !=null && T.IsClass)
         {
            if (manager.SingleInstanceList.ContainsKey(T))
                {
                    com = manager.SingleInstanceList[T];
                }
                else
                {
                    com = Activator.CreateInstance(T);
                    manager.SingleInstanceList.Add(T,(IPermanentCom)com);
                }
                Debug.Log(string.Format("type.Name:{0},type.com:{1}",T.Name,com));
            }
            else
            {
                // Other types get a new instance per node through the parameterless constructor; a
                // type without one makes Activator throw.
                com = System.Activator.CreateInstance(T);
                if (com is IResBluePrintCom)
                {
                    (com as IResBluePrintCom).BPMgr = manager;
                    manager.AddMethodAssembleInfo(methodID, (com as IResBluePrintCom).Info);
                }
            }
           
            node.BindObject = com;
            // BindObject is set first; the Method setter only reads the method's parameters and
            // rebuilds the slots.
            node.Method = bluePrintAttribute.MethodInfoCache;
            return node;
        }
        private AsynActionNode CreateAsyncActionNode(string nodeId, string methodId, BPManager manager = null)
        {
            AsynActionNode node = new AsynActionNode(nodeId);
         
            BluePrintAttribute bluePrintAttribute = FindBPAttributeByMethodID(methodId);
            Type T = FindBPATypeBymethodID( methodId);
            if (T == null)
            {
                Debug.Log("Can't Find Template By:" + methodId);
                return null;
            }
            node.context = bluePrintAttribute.context;
            // Async templates get a fresh instance per node, so each node has its own finished
            // delegate to hook in Play.
            object com= System.Activator.CreateInstance(T);
            if (com is IResBluePrintCom)
            {
                (com as IResBluePrintCom).BPMgr = manager;
                manager.AddMethodAssembleInfo(methodId, (com as IResBluePrintCom).Info);
            }
          
            node.BindObject = com;
            node.Method = bluePrintAttribute.MethodInfoCache;
            return node;
        }
        private DataControlNode CreateDataControlNode(string nodeId, string methodId, BPManager manager = null)
        {
            
            DataControlNode node = new DataControlNode(nodeId, manager);
            BluePrintAttribute bluePrintAttribute = FindBPAttributeByMethodID(methodId);
            Type T = FindBPATypeBymethodID(methodId);
          

            if (T == null)
            {
                Debug.Log("Can't Find Template By:" + methodId);
                return null;
            }
            node.context = bluePrintAttribute.context;
            // Data-control templates also get a fresh instance per node and are never shared.
            object com = System.Activator.CreateInstance(T);
            if (com is IResBluePrintCom)
            {
                (com as IResBluePrintCom).BPMgr = manager;
                manager.AddMethodAssembleInfo(methodId, (com as IResBluePrintCom).Info);
            }

            node.BindObject = com;
            node.Method = bluePrintAttribute.MethodInfoCache;
            return node;
        
        }
        /// <summary>
        /// Linear scan of TemplateDic; == on strings is ordinal and case-sensitive, so "OnUpdate"
        /// does not match "onupdate". Returns null when nothing matches.
        /// </summary>
        private BluePrintAttribute FindBPAttributeByMethodID(string methodID)
        {
            foreach (KeyValuePair<BluePrintAttribute, Type> pair in TemplateDic)
            {
                if (pair.Key.MethodId == methodID)
                {
                    return pair.Key;
                }
            }
            return null;
        }
        /// <summary>
        /// Uses the same match as FindBPAttributeByMethodID, so the two return the key and value of
        /// the same entry.
        /// </summary>
        private Type FindBPATypeBymethodID(string methodID)
        {
            foreach (KeyValuePair<BluePrintAttribute, Type> pair in TemplateDic)
            {
                if (pair.Key.MethodId == methodID)
                {
                    return pair.Value;
                }
            }
            return null;
        }
    }
}
