/*
 * Binds a 3D TextMesh to a blueprint data node. Create3dText builds the text object, shows the
 * node's current value and subscribes flashText, which rewrites the text whenever the node's data
 * raises GetNodeIdDelegate.
 */
using BluePrint;
using UnityEngine;

public class BPText: IResBluePrintCom
{
    TextMesh temp;
    public string Info { get; set; } = "BPText";

    public BPManager BPMgr { get; set; }

    [BluePrintAttribute("Create3dText", "create3dtext","示例/绑定蓝图变量/Create3dText","当蓝图变量发生改变，3dtext会同步改变")]
    public void Create3dText(string 蓝图变量ID)
    {
        GameObject go = new GameObject();
        // The object is added to the manager's GarbageCollection list only when BPMgr is set.
        BPMgr?.GarbageCollection.Add(go);
        go.transform.position = new Vector3(10.0f, 0f);
        go.transform.Rotate( new Vector3(0, 180.0f, 0));
        temp = go.AddComponent<TextMesh>();
        go.GetComponent<TextMesh>().offsetZ = 4;
        CBaseBluePrintNode node = BPMgr.GetBPNode(蓝图变量ID);
        if (node!=null)
        {
            DataNode dn = node as DataNode;
            temp.text = (dn.Data.ObjectProperty).ToString();
            dn.Data.GetNodeIdDelegate += flashText;
        }
        
    }

    /// <summary>
    /// Writes to temp, which holds the TextMesh from the latest Create3dText call, so every
    /// subscription made by this instance updates that one object.
    /// </summary>
    void flashText(object value)
    {
        temp.text = value.ToString();
        Debug.Log("节点值发生变化,temp.text同步改变为：" + value.ToString());
    }
}
