/// <summary>
/// EventAction是具体的事件处理行为(执行需要一个Action实例,每个实例都会依次顺序执行一个Action)
/// </summary>
public class EventAction
{
    /// <summary>
    /// 目标类型（某个Handler/Prefab）
    /// </summary>
    public string Target;
    /// <summary>
    /// 事件名称(本次事件处理的事件，如果是动画播放和停止就是动画名称 如果是表情播放就是表情名字等等)
    /// </summary>
    public string Name;
    /// <summary>
    /// 如果有参数，作为参数列表的第一个，后续格式[(type)val]
    /// </summary>
    public object[] Param;

    /// <summary>
    /// 构造
    /// </summary>
    /// <param name="target"></param>
    /// <param name="name"></param>
    public EventAction(string target, string name, object[] param = null)
    {
        // Param keeps the caller's array itself, not a copy, and stays null when no parameters are
        // passed.
        Target = target;
        Name = name;
        Param = param;
    }
}
