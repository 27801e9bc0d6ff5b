namespace Common
{
    /// <summary>
    ///     工具预览模式
    /// </summary>
    public enum RuntimeMode
    {
        /// <summary>
        /// First member, so it is the enum default: an unset mode reads as not ready.
        /// </summary>
        None, //表示该IRuntimeContext还没有准备好
        Edit, //编辑模式，用于设计时预览用，和Play模式类似
        Play, //运行
        AfterConfig, // 146: the run mode's configuration is done
        // 028's drop-down names the edit and run modes so.
        Inspector = Edit,
        Runtime = Play,
        // 140's editor names them so.
        Editor = Edit,
        Game = Play
    }
}
