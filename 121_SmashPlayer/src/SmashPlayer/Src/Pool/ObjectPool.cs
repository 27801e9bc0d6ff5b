/*
 * Keeps released objects on a stack and hands them out again before making new ones. Only the
 * stack is locked. The optional get and release callbacks run outside the lock, on the caller's
 * thread.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace SmashPlayer.Src.Pool
{
    /// <summary>
    /// Reuses released objects; new ones are made with their default constructor. countAll counts objects ever made.
    /// </summary>
    public class ObjectPool<T> where T : new()
    {
        readonly Stack<T> m_Stack = new Stack<T>();
        readonly UnityAction<T> m_ActionOnGet;
        readonly UnityAction<T> m_ActionOnRelease;

        public int countAll { get; private set; }

        public ObjectPool(UnityAction<T> actionOnGet, UnityAction<T> actionOnRelease)
        {
            m_ActionOnGet = actionOnGet;
            m_ActionOnRelease = actionOnRelease;
        }

        public T Get()
        {
            T element;
            lock (m_Stack)
            {
                if (m_Stack.Count == 0)
                {
                    element = new T();
                    // countAll grows only here. It counts objects ever made, not those currently
                    // in use, and Release never lowers it.
                    countAll++;
                }
                else
                    element = m_Stack.Pop();
            }
            // The get callback runs on both reused and new objects, after the lock has been
            // released.
            if (m_ActionOnGet != null)
                m_ActionOnGet(element);
            return element;
        }

        public void Release(T element)
        {
            if (m_ActionOnRelease != null)
                m_ActionOnRelease(element);
            lock (m_Stack)
            {
                // The check compares the object only with the top of the stack, so it notices an
                // object released twice in a row.
                if (m_Stack.Count > 0 && ReferenceEquals(m_Stack.Peek(), element))
                    Debug.LogError("Internal error. Trying to destroy object that is already released to pool.");
                m_Stack.Push(element);
            }
        }
    }
}
