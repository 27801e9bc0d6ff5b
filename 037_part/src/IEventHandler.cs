using UniRx;

/// <summary>
/// IEventHandler表示了一个事件处理器接口，事件由event和action（发给OnRecieveEvent）组成
/// </summary>
public interface IEventHandler
{
    // 事件处理类的名字
    string Name { get; set; }
    // 事件发布器
    Subject<EventArgBase> EventHandler { get; set; }
    // 获取数据处理器的发布者，用于订阅
    IObservable<EventArgBase> GetHandler();
    // 发布/响应数据，根据发布的数据处理具体的后续事件
    void Publish(EventArgBase args);
    // 事件激活回调
    void OnRecieveEvent(EventArgBase args);
    // 销毁接口
    void Destroy();
}
