using System;
using LitJson;

namespace PostProcessing.Common
{
    #region 数据转换生成器
    /// <summary>
    /// Object转换Json中间类型的Importer
    /// </summary>
    /// <param name="input">Object</param>
    /// <returns></returns>
    internal delegate object ImporterFunc(object input);
    /// <summary>
    /// Object转换Json中间类型的Importer
    /// </summary>
    /// <typeparam name="TJson">输入类型class</typeparam>
    /// <typeparam name="TValue">输出类型class</typeparam>
    /// <param name="input">输入数据类型</param>
    /// <returns></returns>
    public delegate TValue ImporterFunc<TJson,TValue>(TJson input);
    /// <summary>
    /// 导出生成器
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="writer"></param>
    internal delegate void ExporterFunc(object obj, JsonWriter writer);
    /// <summary>
    /// 导出生成器
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="obj"></param>
    /// <param name="writer"></param>
    public delegate void ExporterFunc<T>(T obj, JsonWriter writer);
    #endregion
}
