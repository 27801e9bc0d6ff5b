using System;
using System.Reflection;

namespace PostProcessing.Common
{
    #region Json的中间类型属性元数据
    /// <summary>
    /// JSON属性对象元数据
    /// </summary>
    internal struct PropertyMetadata
    {
        /// <summary>
        /// 属性成员基类
        /// </summary>
        public MemberInfo Info;
        /// <summary>
        /// 是否字段
        /// </summary>
        public bool       IsField;
        /// <summary>
        /// 属性类型
        /// </summary>
        public Type       Type;
    }
    #endregion
}
