/*
 * Routes events that registered handlers publish back to named handlers through two lookup tables.
 * AddHandler stores handlers by name in EventSet. RegisterEvent then subscribes OnEventListener to
 * the streams of the handlers named roleModule and animModule, so it has to run after those are
 * added. An incoming event's HandlerName and its action's Target and Name are matched against
 * ActionDic, and the match's position becomes a ConditionDic key. The resolved action goes through
 * CallAction to the target handler's OnRecieveEvent, and Destroy tears down every stored handler.
 */
using System.Collections.Generic;
using UniRx;

/// <summary>
/// EventManger是一个事件管理类，他的事件处理体系如下
/// ActionDic是个存储事件具体处理行为的字典
/// </summary>
public class EventManager {
    /// <summary>
    /// Stays null until Instance is first read, which creates the single shared instance.
    /// </summary>
    private static EventManager _instance;

    /// <summary>
    /// 单例
    /// </summary>
    public static EventManager Instance {
        get {
            if(_instance == null) {
                _instance = new EventManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// EventManager管理的所有EventHandler的集合
    /// </summary>
    public Dictionary<string, IEventHandler> EventSet = new Dictionary<string, IEventHandler>();

    /// <summary>
    /// 事件处理的Action字典，它对应了所有的事件处理这里称作Action
    /// 比如当玩家触发了进入房间的动作时(msgHandlerFactory)，如果走入的是回形针的房间(case:0 回形针的展示)，这里
    /// 当我们进入房间就会走事件管理，对Message类型的Handler发送一个进入的请求(比如我们要求页面显示角色)，此时Message
    /// 的EventArgBase会携带对应的Action参数，比如这里的(GameManager.Instance.RoleModule) 和("roleModule",[switchRole])
    /// 第一个参数是具体的对象，用于区分具体handler
    /// 第二个参数是对应的具体回调，回调具体参数可以在swtich里进行匹配，同时Action也可以携带对应参数。
    /// 在EventManager里，会对Action进行判断而执行Handler类型的函数回调，这样就执行了事件
    /// 例：(event = new EventArgBase("msgHandlerFactory", "Message", nameof(switchRole));)
    /// </summary>
    public Dictionary<string, List<EventAction>> ActionDic = new Dictionary<string, List<EventAction>>()
     {
         // message 解析后发送给应用层事件 显示/隐藏雕塑播放相应的动作。
         {"roleModule",new List<EventAction>()
            {
                new EventAction("model", "show", new object[]{1}),
                new EventAction("model", "hide", new object[]{1})
            }
         },
         {"uiModule",new List<EventAction>()
            {
                new EventAction("BubbleDialogue", "Show", new object[]{1}),
                new EventAction("BubbleDialogue", "Hide", new object[]{0}),
                new EventAction("BubbleDialogue", "SetPosition", new object[]{1}),
                new EventAction("BubbleDialogue", "SetBubble", new object[]{1})
            }
         },
         {"msgHandlerFactory",new List<EventAction>()
            {
                new EventAction("Message", "switchRole", new object[]{1})
            }
         },
         {"equipmodule", new List<EventAction>()
            {
                new EventAction("writing", "Equip", new object[]{1}),
                new EventAction("writing", "UnEquip", new object[]{1}),
                new EventAction("book", "Equip", new object[]{1}),
                new EventAction("book", "UnEquip", new object[]{1})
            }
         },
     };

    /// <summary>
    /// 当EventManager的Action字典有多个对应具体类型的字段时，用于区分(区分uiModule里的具体对象)
    /// 例如uiModule下有一个键 uiModule_0 对应下面字典的对象，第一个是handlername=uiModule,第二个是索引，指示动作列表
    /// 比如AAB这样的话会计算a，a，b分别是对应的模块的第几个，因为Name有可能重复所以要区分,来进一步定位细粒度粒度行为
    /// </summary>
    public Dictionary<string, KeyValuePair<string, int>> ConditionDic = new Dictionary<string, KeyValuePair<string, int>>()
    {
        { "roleModule_0", new KeyValuePair<string, int>("roleModule", 0)},
        { "roleModule_1", new KeyValuePair<string, int>("roleModule", 1)},

        { "uiModule_0", new KeyValuePair<string, int>("uiModule", 0)},
        { "uiModule_1", new KeyValuePair<string, int>("uiModule", 1)},
        { "uiModule_2", new KeyValuePair<string, int>("uiModule", 2)},
        { "uiModule_3", new KeyValuePair<string, int>("uiModule", 3)},

        { "equipmodule_0", new KeyValuePair<string, int>("equipmodule", 0)},
        { "equipmodule_1", new KeyValuePair<string, int>("equipmodule", 1)},
        { "equipmodule_2", new KeyValuePair<string, int>("equipmodule", 2)},
        { "equipmodule_3", new KeyValuePair<string, int>("equipmodule", 3)},

        { "msgHandlerFactory_0", new KeyValuePair<string, int>("msgHandlerFactory", 0)},
    };

    /// <summary>
    /// 添加Handler
    /// </summary>
    /// <param name="handler"></param>
    public void AddHandler(string name, IEventHandler handler)
    {
        // If the name is already present, the first handler is kept and the new one is ignored
        // without error.
        if(EventSet!= null && !EventSet.ContainsKey(name))
            EventSet.Add(name, handler);
    }

    /// <summary>
    /// 注册事件观测，当被观测的Handler发布事件，Handler的事件被这里订阅处理
    /// Handler的名称作为case case是查询的方式，可以更细分一点在OnRecieveEvent里继续通过动作名称动作类型等可以
    /// </summary>
    public void RegisterEvent()
    {
        // Only handlers already registered under these two names get subscribed, and a handler
        // added later is never listened to. Calling RegisterEvent twice adds a second
        // subscription, so each event would be handled twice.
        IEventHandler eventHandler = GetEventHandler("roleModule");
        if (eventHandler != null)
        {
            eventHandler.GetHandler().Subscribe(e =>
            {
                OnEventListener(e);
            });
        }
        IEventHandler animHandler = GetEventHandler("animModule");
        if(animHandler != null)
        {
            animHandler.GetHandler().Subscribe(e =>
            {
                OnEventListener(e);
            });
        }
    }

    /// <summary>
    /// Example: HandlerName "uiModule" with action BubbleDialogue/Hide matches index 1 of
    /// ActionDic["uiModule"], which gives key "uiModule_1" and maps back to ("uiModule", 1). The
    /// configured Target and Name are reused, but Param always comes from the incoming event.
    /// </summary>
    private void OnEventListener(EventArgBase args)
    {
        if (args == null)
            return;
        // A HandlerName with no ActionDic entry, such as "animModule", is ignored.
        if(ActionDic !=null &&  ActionDic.ContainsKey(args.HandlerName))
        {
            var list = ActionDic[args.HandlerName];
            // Target and Name must both match because the same Name (Equip, UnEquip) repeats
            // across targets in equipmodule. FindIndex returns the first match, or -1 when nothing
            // matches.
            int index = list.FindIndex(a => a.Name == args.Action.Name && a.Target == args.Action.Target);
            string conditionKey = $"{args.HandlerName}_{index}";
            // Keys missing from ConditionDic, such as "uiModule_-1", drop the event.
            if(ConditionDic.ContainsKey(conditionKey))
            {
                KeyValuePair<string, int> pair = ConditionDic[conditionKey];
                string handlerName = pair.Key;
                int conditionIndex = pair.Value;
                if(ActionDic.ContainsKey(handlerName))
                {
                    var actionList = ActionDic[handlerName];
                    // Skips a ConditionDic entry whose index lies past the end of its ActionDic
                    // list.
                    if(actionList != null  && conditionIndex < actionList.Count)
                    {
                        // A new EventAction is built, so the ActionDic entry is left untouched
                        // while the incoming Param is swapped in.
                        EventAction action = new EventAction(actionList[conditionIndex].Target, actionList[conditionIndex].Name, args.Action.Param);
                        CallAction(handlerName, action);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 执行事件
    /// 使用Action的目的是解耦：Handler只需要发布EventArgBase，自己的回调Action统一由EventM处理
    /// 而EventM不用关心自己管理的是哪些Handler，Handler之间是如何封装的，Handler只需要实现IEventHandler的接口就行
    /// 这里的Manger只需要一个关键字就能获取到对应的Handler并发送对应的回调事件，所以回调参数可以自己派发，Manager不关心内部细节
    /// 所以对应的action在manger的字典里ActionDic配置。
    /// </summary>
    public void CallAction(string handlerName, EventAction action)
    {
        // The handler must be registered in EventSet under the same name as its ActionDic key to
        // receive the call.
        IEventHandler handler = GetEventHandler(handlerName);
        EventArgBase args = new EventArgBase(handlerName, action.Target, action.Name, action.Param);
        handler.OnRecieveEvent(args);
    }
    
    /// <summary>
    /// 根据名称获取Handler
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public IEventHandler GetEventHandler(string name)
    {
        // Returns null when the name is not registered, which is why RegisterEvent checks for
        // null.
        IEventHandler handler = null;
        if(EventSet!= null && EventSet.ContainsKey(name))
        {
            handler = EventSet[name];
        }
        return handler;
    }

    /// <summary>
    /// EventManagerr的生命结束请调用
    /// </summary>
    public void Destroy()
    {
        if(EventSet != null)
        {
            // A handler's Destroy must not add or remove EventSet entries, because changing a
            // Dictionary while its Keys are enumerated throws.
            foreach (var key in EventSet.Keys)
            {
                EventSet[key].Destroy();
            }
            // After this, GetEventHandler returns null for every name until handlers are added
            // again.
            EventSet.Clear();
        }
    }
}
