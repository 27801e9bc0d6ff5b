/*
 * Saves and restores the value of a blueprint data node. GetData writes GameObject references as
 * scene GUIDs or tagged names, and marks plain strings that happen to equal a live GUID. GetNode
 * reverses this against the current default scene, binding objects by GUID. For names saved with
 * GameObjectTag it creates empty GameObjects and registers them with the manager's
 * GarbageCollection.
 */
using System;
using System.Collections;
using UnityEngine;

namespace BluePrint
{
    class DATANodeSerializer : BaseBPNodeSerializer
    {

        public DATANodeSerializer(BPManager manager = null) : base(manager)
        {
        }
        public override BPNodeData GetData(CBaseBluePrintNode node)
        {
            BPNodeData data = new BPNodeData();
            data.nodeID = node.NodeId;
            data.type = node.type;
            DataNode dataNode = node as DataNode;
            data.valueName = dataNode.DataName;
            ArrayList objs = new ArrayList();

            // Only the list branch below reads this; for a non-list value it stays an empty list.
            if(dataNode.Data.ObjectProperty is ArrayList) objs = dataNode.Data.ObjectProperty as ArrayList;
            if (dataNode.Data.ObjectProperty != null && dataNode.Data.ObjectProperty is GameObject)
            {
                GameObject go = dataNode.Data.ObjectProperty as GameObject;
                data.value = BPUtils.FindGuiByGo(go);
            }
            else if (dataNode.Data.ObjectProperty != null && dataNode.Data.ObjectProperty is ArrayList && objs.Count > 0 && objs[0] is GameObject)
            {
                // A list whose first element is a GameObject is written as a list of GUIDs or
                // tagged names, one per element.
                ArrayList array = new ArrayList();
                foreach(var ob in objs)
                {
                    GameObject go = ob as GameObject;
                    array.Add(BPUtils.FindGuiByGo(go));
                }
                data.value = array;
            }
            else if (dataNode.Data.ObjectProperty != null && dataNode.Data.ObjectProperty is string
                && BPUtils.FindGoByGuid(dataNode.Data.ObjectProperty.ToString()) != null)
            {
                // A string equal to a live scene GUID gets GameObjectGUITag appended, so GetNode
                // restores the string instead of binding the object.
                data.value = dataNode.Data.ObjectProperty.ToString() + BPUtils.GameObjectGUITag;
            }
            else
            {
                // Any other value, null included, is stored as it is.
                data.value = dataNode.Data.ObjectProperty;
            }
            return data;
        }

        public override CBaseBluePrintNode GetNode(BPNodeData data)
        {
            // The node instance comes from the attribute cache by ID; only its name, context and
            // value are filled in here.
            CBaseBluePrintNode node = BPAttributeCache.Instance.GetNodeByNodeID(data.nodeID);
            DataNode dataNode = node as DataNode;
            dataNode.DataName = data.valueName;
            // Only the BothSides context is copied, and it also registers attribute
            // synchronisation; any other saved context leaves the node's own setting.
            if (data.context == BPContextType.BothSides)
            {
                dataNode.context = BPContextType.BothSides;
                dataNode.RegisteAttributeSynchronization();
            }
            ArrayList objs = new ArrayList();

            if (data.value is ArrayList) objs = data.value as ArrayList;

            // This check runs first: a value that is itself a live GUID is bound to that scene
            // GameObject.
            if (data.value != null && BPUtils.FindGoByGuid(data.value.ToString()) != null)
            {
                //之所以需要绑定GUID是为了可以重新绑定GameObject
                dataNode.goGuid = data.value.ToString();
                dataNode.Data.ObjectProperty = BPUtils.FindGoByGuid(data.value.ToString());
            }
            else if (data.value != null && data.value is ArrayList && objs.Count > 0 && objs[0] != null && (objs[0].ToString().Contains(BPUtils.GameObjectTag) || BPUtils.FindGoByGuid(objs[0].ToString()) != null))
            {
                // The list branch is chosen by its first element alone. Each element is then
                // mapped on its own: a tagged name becomes a new empty GameObject, a live GUID
                // becomes its object, and anything else is kept.
                ArrayList arrayobjst = new ArrayList();
                foreach(var ob in objs)
                {
                    string obj = ob as string;
                    if (obj.Contains(BPUtils.GameObjectTag))
                    {
                        GameObject gameObject = new GameObject();
                        arrayobjst.Add(gameObject);
                        bpManager.GarbageCollection.Add(gameObject);
                    }
                    else if (BPUtils.FindGoByGuid(obj) != null)
                    {
                        arrayobjst.Add(BPUtils.FindGoByGuid(obj));
                    }
                    else
                    {
                        arrayobjst.Add(ob);
                    }
                }
                dataNode.Data.ObjectProperty = arrayobjst;
            }

            else if (data.value != null && (data.value.ToString().Contains(BPUtils.GameObjectGUITag) && BPUtils.FindGoByGuid(data.value.ToString().Replace(BPUtils.GameObjectGUITag, "")) != null))
            {
                // The GUITag suffix is stripped and the bare GUID string restored, but only while
                // that GUID still resolves. Otherwise the tagged text falls through to the last
                // branch and is kept with its suffix.
                dataNode.Data.ObjectProperty = data.value.ToString().Replace(BPUtils.GameObjectGUITag, ""); ;
            }
            else
            {
                var val = data.value as string;
                if (data.value is string && val.Contains(BPUtils.GameObjectTag))
                {
                    // A tagged name yields a fresh empty GameObject, not the saved object; the
                    // manager's GarbageCollection keeps track of it.
                    GameObject go = new GameObject();
                    dataNode.Data.ObjectProperty = go;
                    bpManager.GarbageCollection.Add(go);
                }
                else
                {
                    dataNode.Data.ObjectProperty = data.value;
                }
            }
            return dataNode;
        }
    }
}
