/*
 * Root of a node tree, which reports its ParentNodeType and its own INodeInfo.
 */
namespace PririNia.QUANONEXHttpClient.Bean
{
    public interface IRootNode
    {
        // 根节点类型
        ParentNodeType GetNodeType();

        // 获取根节点本身节点信息
        INodeInfo GetNodeInfo();
    }
}
