using System.Collections.Generic;
using Autofac;
using Common._3dpControl;
using Common.Serialize;

namespace UIEditor
{
    /// <summary>
    /// The stack of controls being filled from JSON that SerializeCenter and its converters share (one for the whole
    /// editor): a control that makes its nested controls pushes itself while its members are read, and the converters
    /// ask the one on top (Peek) to make a nested control or list. SerializeCenter expects it empty after each load.
    /// </summary>
    [Register(Singleton = true)]
    public class ControlListHandlerManager : IControlListHandlerManager
    {
        private readonly Stack<IControl> _handlers = new Stack<IControl>();

        public void Push(IControl handler)
        {
            _handlers.Push(handler);
        }

        public IControl Pop()
        {
            return _handlers.Pop();
        }

        /// <summary>Null when the stack is empty (ControlConverter then leaves a null member null).</summary>
        public IControl Peek()
        {
            return _handlers.Count == 0 ? null : _handlers.Peek();
        }

        public int Count
        {
            get { return _handlers.Count; }
        }

        public void Clear()
        {
            _handlers.Clear();
        }
    }
}
