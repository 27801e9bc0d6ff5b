/*
 * Collection-change notification: an enum of change kinds, a handler delegate taking the sender
 * and a NotifyCollectionChangedEventArgs, and an interface that exposes the event.
 */
namespace SRInteractiveBaseLib
{
    public enum NotifyCollectionChangedAction
    {
        Add,
        Remove,
        Replace,
        Move,
        Reset
    }

    public delegate void NotifyCollectionChangedEventHandler(object sender, NotifyCollectionChangedEventArgs e);

    public interface INotifyCollectionChanged
    {
        event NotifyCollectionChangedEventHandler CollectionChanged;
    }
}
