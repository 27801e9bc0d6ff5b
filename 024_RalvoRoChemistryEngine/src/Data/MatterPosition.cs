namespace RalvoRo.ChemistryEngine.Data
{
    // 创建于: 2020年2月23日 20:03

    /// <summary>
    /// 物质的位置
    /// </summary>
    internal enum MatterPosition
    {
        /// <summary>
        /// 容器中
        /// </summary>
        Container = 0,
        /// <summary>
        /// 阳极容器中
        /// </summary>
        ContainerAnode = 1,
        /// <summary>
        /// 阴极容器中
        /// </summary>
        ContainerCathode = 2,
        /// <summary>
        /// 连接容器中
        /// </summary>
        ConnectContainer = 3
    }
}
