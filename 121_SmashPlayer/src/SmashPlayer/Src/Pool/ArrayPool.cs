/*
 * Pools arrays by exact length. Get pops a released array of that length or allocates a new one,
 * and Release pushes an array onto the stack for its length. The stacks and the running total are
 * changed only inside a lock on the dictionary. The optional get and release callbacks run outside
 * that lock.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace SmashPlayer.Src.Pool
{
    class ArrayPool<T>
    {
        /// <summary>
        /// Counts the elements, not bytes, of every array this pool has allocated; nothing here
        /// ever lowers it.
        /// </summary>
        public int bufferLengthAll { get; private set; }

        readonly UnityAction<T[]> m_ActionOnGet;
        readonly UnityAction<T[]> m_ActionOnRelease;
        readonly Dictionary<int, Stack<T[]>> dictBuffers = new Dictionary<int, Stack<T[]>>();
        public ArrayPool(UnityAction<T[]> actionOnGet, UnityAction<T[]> actionOnRelease)
        {
            m_ActionOnGet = actionOnGet;
            m_ActionOnRelease = actionOnRelease;
        }

        public T[] Get(int length)
        {
            T[] element;
            lock (dictBuffers)
            {
                Stack<T[]> stack;
                if (!dictBuffers.TryGetValue(length, out stack))
                {
                    stack = new Stack<T[]>();
                    dictBuffers.Add(length, stack);
                }
                if (stack.Count == 0)
                {
                    // Only new allocations add to the total: requests for 512 and then 1024 with
                    // nothing released leave it at 1536.
                    element = new T[length];
                    bufferLengthAll += length;
                }
                else
                {
                    element = stack.Pop();
                }
            }
            if (m_ActionOnGet != null)
            {
                m_ActionOnGet(element);
            }
            return element;
        }

        public void Release(T[] element)
        {
            if (m_ActionOnRelease != null)
            {
                m_ActionOnRelease(element);
            }
            lock (dictBuffers)
            {
                // The key is the array's own length, so an array of a size never requested still
                // gets a stack and can serve later Gets of that length.
                int length = element.Length;
                Stack<T[]> stack;
                if (!dictBuffers.TryGetValue(length, out stack))
                {
                    stack = new Stack<T[]>();
                    dictBuffers.Add(length, stack);
                }
                // Compares only against the top of the stack; after logging, the array is still
                // pushed.
                if (stack.Count > 0 && stack.Peek() == element)
                {
                    Debug.LogError("Internal error. Trying to destroy object that is already released to pool.");
                }
                stack.Push(element);
            }
        }

        public override string ToString()
        {
            return "BufferSize:" + bufferLengthAll;
        }
    }
}
