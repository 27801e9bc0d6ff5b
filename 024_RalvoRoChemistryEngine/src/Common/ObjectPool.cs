/*
 * Reuses instances of T. GetObject and GetObjects hand out queued instances first and call the
 * generator for the rest, while RecycleObject and RecycleObjects put instances back. Each queue
 * access except in Dispose takes a lock on the queue. The pool has no size limit and no duplicate
 * check, so an object recycled twice can be handed out twice. Dispose disposes only the instances
 * still queued and clears the queue reference, after which further calls throw.
 */
using System;
using System.Collections.Generic;


namespace RalvoRo.ChemistryEngine.Common
{
    /// <summary>
    /// 对象池
    /// </summary>
    public class ObjectPool<T> : IDisposable
    {
        /// <summary>
        /// 实例列表
        /// </summary>
        private Queue<T> objectQueue;
        /// <summary>
        /// 实例生成方法
        /// </summary>
        private Func<T> objectGenerator;


        public ObjectPool(Func<T> objectGenerator)
        {
            if (objectGenerator == null)
            {
                throw new ArgumentNullException("objectGenerator");
            }

            this.objectGenerator = objectGenerator;
            this.objectQueue = new Queue<T>();
        }

        /// <summary>
        /// 实例池数量
        /// </summary>
        public int Count
        {
            get
            {
                lock (this.objectQueue)
                {
                    return this.objectQueue.Count;
                }
            }
        }

        /// <summary>
        /// 获取对象实例
        /// </summary>
        public T GetObject()
        {
            lock (this.objectQueue)
            {
                if (this.objectQueue.Count > 0)
                {
                    return objectQueue.Dequeue();
                }
            }

            // The generator runs outside the lock, so creating a new instance doesn't block other
            // callers.
            return objectGenerator();
        }

        /// <summary>
        /// 获取指定数量的实例
        /// </summary>
        /// <param name="objects">实例列表</param>
        /// <param name="count">指定数量</param>
        public bool GetObjects(ICollection<T> objects, int count)
        {
            // A count of zero or less adds nothing and returns false; any other count returns
            // true.
            if (count <= 0)
            {
                return false;
            }

            lock (this.objectQueue)
            {
                // With 2 queued instances and count 5, 2 are reused and 3 generated, all while the
                // lock is held.
                for (int i = 0; i < count; ++i)
                {
                    if (this.objectQueue.Count > 0)
                    {
                        objects.Add(this.objectQueue.Dequeue());
                    }
                    else
                    {
                        objects.Add(objectGenerator());
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 回收对象实例
        /// </summary>
        public void RecycleObject(T obj)
        {
            lock (this.objectQueue)
            {
                objectQueue.Enqueue(obj);
            }
        }

        /// <summary>
        /// 回收对象实例
        /// </summary>
        public void RecycleObjects(ICollection<T> objects)
        {
            lock (this.objectQueue)
            {
                foreach (var obj in objects)
                {
                    this.objectQueue.Enqueue(obj);
                }

                // Empties the caller's collection once its items are back in the pool.
                objects.Clear();
            }
        }

        /// <summary>
        /// 回收指定数量的对象实例
        /// </summary>
        public void RecycleObjects(List<T> objects)
        {
            lock (this.objectQueue)
            {
                // A List argument binds to this overload rather than the ICollection one and is
                // walked by index.
                for (int i = 0; i < objects.Count; ++i)
                {
                    T obj = objects[i];
                    objectQueue.Enqueue(obj);
                }

                objects.Clear();
            }
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            // release IDisposable.
            if (typeof(IDisposable).IsAssignableFrom(typeof(T)))
            {
                foreach (var obj in this.objectQueue)
                {
                    (obj as IDisposable).Dispose();
                }
            }

            // release resource.
            this.objectQueue = null;
        }
    }

}
