/*
 * Contract for turning one blueprint node into BPNodeData and back.
 */
namespace BluePrint
{
    interface IBPNodeSerializer
    {
        BPNodeData GetData(CBaseBluePrintNode node);
        CBaseBluePrintNode GetNode(BPNodeData data);
    }
}
