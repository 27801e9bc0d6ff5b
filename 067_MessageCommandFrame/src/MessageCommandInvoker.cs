/*
 * Keeps one CommandQueue per queue name and routes each MessageCommand to the queue named by its
 * QueueName. Queues are created lazily on the first enqueue for a name. The enable, execute-type
 * and lock calls therefore affect only a queue that has already received a command, and do nothing
 * for an unknown name. The class is a lazily created singleton guarded by double-checked locking.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using System.Threading;
using UnityEngine.Events;

namespace MessageCommandFrame
{
    public class MessageCommandInvoker
    {
        private static MessageCommandInvoker _instance = null;
        public static MessageCommandInvoker Instance
        {
            get
            {
                if (_instance == null)
                {
                    // The second null check inside the lock stops two threads that both saw null
                    // from creating two instances.
                    lock (locker)
                    {
                        if (_instance == null)
                        {
                            _instance = new MessageCommandInvoker();
                        }
                    }
                }
                return _instance;
            }
        }

        private Dictionary<string, CommandQueue> _cmdQueue = new Dictionary<string, CommandQueue>();
        private static System.Object locker = new System.Object();

        private MessageCommandInvoker()
        {
            this.Initialize();
        }
        /// <summary>
        /// 初始化
        /// </summary>
        private void Initialize()
        {
        }
        /// <summary>
        /// 设置队列开启关闭
        /// </summary>
        /// <param name="queueName"></param>
        /// <param name="enable"></param>
        public void SetMessageQueueEnable(string queueName, bool enable)
        {
            if (_cmdQueue.ContainsKey(queueName))
            {
                _cmdQueue[queueName].SetEnable(enable);
            }
        }
        public void SetMessageQueueExecutiveType(string queueName,CommandExecuteType type)
        {
            if (_cmdQueue.ContainsKey(queueName))
            {
                _cmdQueue[queueName].SetExecuteType(type);
            }
        }
        /// <summary>
        /// 阻塞队列
        /// </summary>
        /// <param name="queueName"></param>
        public void LockQueue(string queueName,string lockStr)
        {
            if (_cmdQueue.ContainsKey(queueName))
            {
                _cmdQueue[queueName].Lock(lockStr);
            }
        }
        /// <summary>
        /// 非阻塞队列
        /// </summary>
        /// <param name="queueName"></param>
        public void UnLockQueue(string queueName, string lockStr)
        {
            if (_cmdQueue.ContainsKey(queueName))
            {
                _cmdQueue[queueName].UnLock(lockStr);
            }
        }

        /// <summary>
        ///将命令推入指定队列
        /// </summary>
        /// <param name="command"></param>
        public void CommandEnqueue(MessageCommand command,string lockStr = "")
        {
            // Commands with an empty queue name are silently dropped. The lock string is passed on
            // and must match the queue's lock key for the command to be accepted while that queue
            // is locked.
            if (!string.IsNullOrEmpty(command.QueueName))
            {
                CommandQueue cmdQueue = GetCommandQueue(command.QueueName);
                cmdQueue.CommandEnqueue(command,lockStr);
            }
        }

        private CommandQueue GetCommandQueue(string queueName)
        {
            // On first use of a name, a queue is created and registered with its default settings:
            // Intelligent mode and running.
            if (_cmdQueue.ContainsKey(queueName))
            {
                return _cmdQueue[queueName];
            }
            else
            {
                CommandQueue cmdQueue = new CommandQueue();
                _cmdQueue.Add(queueName, cmdQueue);
                return cmdQueue;
            }
        }
        public MessageCommand GetCurrentCommnad(string queueName)
        {
            MessageCommand currentCmd = null;
            CommandQueue cmdqueue = null;
            if (_cmdQueue.TryGetValue(queueName, out cmdqueue))
            {
                // This is the last command the queue started, which may already have completed; an
                // unknown name gives null.
                currentCmd = cmdqueue.CurrentCommand;
            }

            return currentCmd;
        }
    }
}
