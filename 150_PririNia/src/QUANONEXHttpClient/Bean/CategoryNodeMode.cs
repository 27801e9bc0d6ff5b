//节点操作模式(0-未做修改 1-addDel删除 2-addEdit编辑)
namespace PririNia.QUANONEXHttpClient.Bean
{
    /// <summary>
    /// Values match the numeric mode sent or stored, so keep them fixed.
    /// </summary>
    public enum CategoryNodeMode
    {
        Normal = 0,
        Del = 1, // 添加删除
        Edit = 2, // 添加修改
    }
}
