namespace NAssetsDatabase
{
    /// <summary>
    /// 资源风格-临时设置，应该保存到对应的资源描述中
    /// 2021.5.19 不同的资源表述类型不同，以枚举类型，无法为数据服务平台所复用!
    /// </summary>
    public enum ResStyle
    {
        /// <summary>
        /// The default, meaning no style is set.
        /// </summary>
        None,
       
        /// <summary>
        /// 次元
        /// </summary>
        TwiceElement,
        
        /// <summary>
        /// 皮克斯
        /// </summary>
        Pixar,
        
        /// <summary>
        /// 水墨
        /// </summary>
        InkPaintingStyle,
        
        /// <summary>
        /// 写实
        /// </summary>
        Poto,
        
        /// <summary>
        /// 3D
        /// </summary>
        Realistic
    }
}
