/*
 * Stores up to a fixed number of items in a ring buffer. EnQueue writes at tail and DeQueue reads
 * at head, and each index wraps modulo capacity. The length field counts stored items, so a full
 * queue and an empty one, which both have head equal to tail, can be told apart. EnQueue refuses
 * when the queue is full instead of overwriting, and DeQueue returns default(T) when it is empty.
 */
using System;
using System.Threading;


namespace RalvoRo.ChemistryEngine.Common
{
    internal class CircleQueue<T> : IDisposable
    {
        private T[] queue;
        private int length;
        private int capacity;
        private int head;
        private int tail;

        public CircleQueue(int capacity)
        {
            this.capacity = capacity;
            this.head = 0;
            this.tail = 0;
            this.length = 0;
            this.queue = new T[capacity];
        }

        public void Clear()
        {
            this.head = 0;
            this.tail = 0;
            this.length = 0;
            for (int i = 0; i < this.queue.Length; ++i)
            {
                this.queue[i] = default(T);
            }
        }

        public bool IsEmpty()
        {
            return this.length == 0;
        }

        public bool IsFull()
        {
            return this.length == this.capacity;
        }

        public int Length()
        {
            return this.length;
        }

        public bool EnQueue(T node)
        {
            if (!this.IsFull())
            {
                this.queue[this.tail] = node;
                // Wraps the write index; with capacity 4, tail 3 becomes 0.
                this.tail = (++this.tail) % this.capacity;
                Interlocked.Increment(ref this.length);

                return true;
            }
            return false;
        }

        public T DeQueue()
        {
            T t = default(T);

            if (!this.IsEmpty())
            {
                // return head data.
                t = this.queue[this.head];

                // clear head.
                this.queue[this.head] = default(T);
                // update head.
                this.head = (++this.head) % this.capacity;
                Interlocked.Decrement(ref this.length);
            }
            return t;
        }

        /// <summary>
        /// Dispose drops the array, so any later call that reads or writes a slot throws.
        /// </summary>
        public void Dispose()
        {
            // release resource.
            this.queue = null;
        }

    }
}
