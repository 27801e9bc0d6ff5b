/*
 * Minimal node contract for getting and setting a name and an image path.
 */
namespace PririNia.QUANONEXHttpClient.Bean
{
    // 每个节点的父节点不是node而是nodeInfo，为了node定义的简洁性，更新父节点的node时需要更新nodeInfo.node
    public interface INode
    {
        string GetName();

        void SetName(string name);

        string GetImgPath();

        void SetImgPath(string path);
    }
}
