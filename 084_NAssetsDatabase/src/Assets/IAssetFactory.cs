/*
 * Creation contract for NAsset wrappers, built from a relative and absolute path or from a
 * description.
 */
namespace NAssetsDatabase.Assets
{
    /// <summary>
    /// 封装：书写资源描述时，不依赖具体实现类。而是依赖具体的工厂类。
    /// 依赖方式：Dependency Injection
    /// 继续封装：之后继续添加新的相关性模块，工厂类的使用不会改变，工厂类所以依赖的转换关系得以复用
    /// </summary>
    internal interface IAssetFactory
    {
        NAsset Create<T>(string relactivePath, string absolutePath);
        NAsset Create<T>(IAssetDescription description);
    }
}
