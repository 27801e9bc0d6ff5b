namespace PostProcessing.Common
{
    /// <summary>
    /// 滤镜数据类型枚举
    /// </summary>
    public enum PostProcssingPersistenceFieldType
    {
        /// <summary>
        /// Single类型
        /// </summary>
        Float,
        /// <summary>
        /// Int类型
        /// </summary>
        Int,
        /// <summary>
        /// Bool类型
        /// </summary>
        Bool,
        /// <summary>
        /// Vector2类型
        /// </summary>
        Vector2,
        /// <summary>
        /// Vector3类型
        /// </summary>
        Vector3,
        /// <summary>
        /// Vector4类型
        /// </summary>
        Vector,
        /// <summary>
        /// Color类型
        /// </summary>
        Color,

        /// <summary>
        /// 矩阵参数
        /// </summary>
        Matrix,

        /// <summary>
        /// 着色器类型 引用类型 尽量避免用
        /// </summary>
        Shader,
        /// <summary>
        /// Texture2D类型 引用类型 尽量避免用
        /// </summary>
        Texture2D,
                        
        /// <summary>
        /// 一维参数  单个关键帧数据
        /// </summary>
        KeyFrame,

        /// <summary>
        /// The values are implicit and follow declaration order, so new members must go last or
        /// saved data will map to the wrong types.
        /// </summary>
        GradientColor,
    }

}
