namespace AnimalModule
{
    /// <summary>
    /// Where a resource is stored. Mixed is listed as a separate value from Local and Cloud.
    /// </summary>
    public enum StorageMedium
    {
        /// <summary>
        /// 空
        /// </summary>
        None,

        /// <summary>
        /// 本地
        /// </summary>
        Local,

        /// <summary>
        /// 云
        /// </summary>
        Cloud,

        /// <summary>
        /// 混合
        /// </summary>
        Mixed
    }

    /// <summary>
    /// 碰撞挂点类型
    /// </summary>
    public enum ColliderType
    {
        /// <summary>
        /// 空
        /// </summary>
        None,
        /// <summary>
        /// Box and BoneBase are the collider attachment kinds besides None.
        /// </summary>
        Box,
        BoneBase
    }
}
