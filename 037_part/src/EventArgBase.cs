using System;
using UniRx;

public class EventArgBase : EventArgs
{
    /// <summary>
    /// 本次Event的发起者Handler，用于进行Switch 的case判断
    /// </summary>
    public string HandlerName;

    public EventAction Action;

    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="target">Component的名称</param>
    /// <param name="name">Event的名称</param>
    public EventArgBase(string name, string target, string actionName, object[] param = null)
    {
        // The first argument is the handler name; the action's target and name come second and
        // third.
        HandlerName = name;
        Action = new EventAction(target, actionName, param);
    }
}
