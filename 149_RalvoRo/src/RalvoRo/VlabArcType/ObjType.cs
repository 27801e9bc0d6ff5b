namespace RalvoRo.VlabArcType
{
    /// <summary>
    /// 模拟物体类型：流体、粉末等
    /// </summary>
    public enum ObjType
    {
        /// <summary>
        /// Kinds of simulated material.
        /// </summary>
        liquid,
        powder
    }
}
