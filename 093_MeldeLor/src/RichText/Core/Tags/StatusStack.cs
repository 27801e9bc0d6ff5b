using System.Collections.Generic;

namespace RichText.Core.Tags
{
    /// <summary>
    /// A stack of values over a default: Peek is the top, or the default when empty; Pop on an empty stack leaves it empty
    /// and returns the default.
    /// </summary>
    public class StatusStack<T>
    {
        private readonly List<T> _items = new List<T>();

        public T DefStatus { get; set; }

        public StatusStack(T defStatus)
        {
            DefStatus = defStatus;
        }

        public void Push(T item)
        {
            _items.Add(item);
        }

        public T Pop()
        {
            if (_items.Count == 0) return DefStatus;
            var item = _items[_items.Count - 1];
            _items.RemoveAt(_items.Count - 1);
            return item;
        }

        public T Peek()
        {
            return _items.Count == 0 ? DefStatus : _items[_items.Count - 1];
        }

        public int Count()
        {
            return _items.Count;
        }

        public void Clear()
        {
            _items.Clear();
        }
    }
}
