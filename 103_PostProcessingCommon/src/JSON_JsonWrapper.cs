using LitJson;

namespace PostProcessing.Common
{
    /// <summary>
    /// JSON包装工厂
    /// </summary>
    /// <returns></returns>
    public delegate IJsonWrapper WrapperFactory();
}
