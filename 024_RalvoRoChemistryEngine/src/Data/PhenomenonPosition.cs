namespace RalvoRo.ChemistryEngine.Data
{
    /// <summary>
    /// 现象的发生的位置
    /// </summary>
    public enum PhenomenonPosition
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,
        /// <summary>
        /// 物品表面
        /// </summary>
        Artifact_Surface = 1,
        /// <summary>
        /// 物品内部
        /// </summary>
        Artifact_Inner = 2,
        /// <summary>
        /// 容器端口
        /// </summary>
        Container_Port = 3,
        /// <summary>
        /// 容器底部
        /// </summary>
        Container_Bottom = 4,
        /// <summary>
        /// 容器表面(侧壁)
        /// </summary>
        Container_Wall = 5,
        /// <summary>
        /// 容器内部
        /// </summary>
        Container_Inner = 6
    }
}
