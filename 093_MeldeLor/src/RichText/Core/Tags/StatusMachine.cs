/*
 * Wraps a StatusStack so that pushes, clears, default changes and pops that change the count raise
 * StatusChanged; Value reads the top of the stack.
 */
using System;
using System.Collections.Generic;

namespace RichText.Core.Tags
{
    public class StatusMachine<T>
    {
        public Action StatusChanged;

        public T Value => Stack.Peek();

        public T DefValue
        {
            get { return Stack.DefStatus; }
            set
            {
                // Assigning an equal default is a no-op and raises no event.
                if (Compare(Stack.DefStatus, value)) return;

                Stack.DefStatus = value;
                OnStatusChanged();
            }
        }

        private StatusStack<T> Stack { get; }

        public StatusMachine(T value)
        {
            Stack = new StatusStack<T>(value);
        }

        public void Push(T newItem)
        {
            Stack.Push(newItem);
            OnStatusChanged();
        }

        public T Pop()
        {
            // Counts are compared around the pop, so a pop that leaves the count unchanged raises
            // no event.
            var countBefore = Stack.Count();
            var val = Stack.Pop();
            var countAfter = Stack.Count();
            if (countBefore != countAfter) OnStatusChanged();
            return val;
        }

        public int Count()
        {
            return Stack.Count();
        }

        public void Clear()
        {
            Stack.Clear();
            // Clear raises the event even when the stack held nothing.
            OnStatusChanged();
        }

        private void OnStatusChanged()
        {
            StatusChanged?.Invoke();
        }

        private static bool Compare(T a, T b)
        {
            return EqualityComparer<T>.Default.Equals(a, b);
        }
    }
}
