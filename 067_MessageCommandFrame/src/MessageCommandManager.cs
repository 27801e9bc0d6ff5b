/*
 * Entry point for single commands and home of the three extension hooks the frame calls. The hooks
 * supply an order map for chaining action types, a parser that fills a command's actions from a
 * Command, and a pre-build step run at the start of every Build. BuildAndRunCommand parses a
 * message, converts and builds one command, attaches the caller's callbacks and enqueues it. The
 * other methods reach the queues through MessageCommandInvoker to lock them, or to cancel or abort
 * the command a queue started last.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UniRx;
using Common;

namespace MessageCommandFrame
{
    public class MessageCommandManager
    {
        #region static method

        private static MessageCommandManager _instance;
        private static readonly object locker = new object();

        /// <summary>  
        /// 实例化  
        /// </summary>  
        public static MessageCommandManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (locker)
                    {
                        if (_instance == null)
                        {
                            _instance = new MessageCommandManager();
                        }
                    }
                }
                return MessageCommandManager._instance;
            }
        }

        private MessageCommandManager()
        {
        }

        #endregion
        public delegate void GetActionOrderSetting(ref Dictionary<string, List<string>> order);
        /// <summary>
        /// CommandUtility reads this afresh each time a command is built, so a change applies to
        /// later builds.
        /// </summary>
        public GetActionOrderSetting GetActionOrderExternal;
        public delegate void ParseMessageCommand(ref MessageCommand command, Command message);
        /// <summary>
        /// Receives the command by ref so it may replace it; the tag is already set when the hook
        /// runs.
        /// </summary>
        public ParseMessageCommand ParseMessageCommandExternal;
        public delegate void PreBuild(MessageCommand command);
        public PreBuild PreBuildExternal;

        /// <summary>
        /// 构造并且执行命令
        /// </summary>
        /// <param name="message">命令文本</param>
        /// <param name="tag">命令标签</param>
        /// <param name="onCommandStart">指令开始执行回调</param>
        /// <param name="OnCommandComplete">指令完成回调</param>
        public void BuildAndRunCommand(string message,string tag = "", UnityAction<MessageCommand> onCommandStart = null, UnityAction<MessageCommand> OnCommandComplete = null)
        {
            //解析Message
            CommandManager.Instance.OnRecieveCommand(message);
            Command command = CommandManager.Instance.CurrentCommand;
            //转换为MessageCommand
            MessageCommand msgCmd = MessageCommandConverter.GetMessageCommand(command,tag);
            // Callbacks are attached after Build but before enqueueing, so they are in place
            // before the command can start.
            if (OnCommandComplete != null)
                msgCmd.OnCommandComplete += OnCommandComplete;
            if (onCommandStart != null)
                msgCmd.OnCommandStart += onCommandStart;
            //推入队列并且执行
            MessageCommandInvoker.Instance.CommandEnqueue(msgCmd);
        }
        /// <summary>
        /// 阻塞指定队列中命令执行
        /// </summary>
        /// <param name="queueName"></param>
        /// <param name="key"></param>
        public void LockCommandInvoker(string queueName, bool block,string key)
        {
            // Lock and unlock must use the same key. A queue that has not yet received any command
            // is not affected.
            if (block)
            {
                MessageCommandInvoker.Instance.LockQueue(queueName,key);
            }
            else
            {
                MessageCommandInvoker.Instance.UnLockQueue(queueName,key);
            }
        }
        /// <summary>
        /// 打断指定队列中正在执行的指令
        /// </summary>
        /// <param name="queueName"></param>
        public void CancelCurrentCommand(string queueName = "default")
        {
            MessageCommand msgCmd = MessageCommandInvoker.Instance.GetCurrentCommnad(queueName);
            if (msgCmd != null)
            {
                // Cancelling raises OnCommandCancel, not OnCommandComplete, so the queue itself
                // does not start its next waiting command at this point. If the command has
                // already completed, nothing happens.
                msgCmd.Cancel();
            }
        }
        /// <summary>
        /// 中断指令中的方法
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="queueName"></param>
        public void AbortActionInCurrentCommand<T>(string queueName = "default",object param = null) where T : IAction
        {
            MessageCommand msgCmd = MessageCommandInvoker.Instance.GetCurrentCommnad(queueName);
            if (msgCmd != null)
            {
                T action = default(T);
                // Only the first action whose type name matches T is aborted; other actions and
                // the command itself keep running.
                if (msgCmd.ContainsAction<T>(out action))
                {
                    action.AbortAction(param);
                }
            }
        }
        /// <summary>
        /// 中断指令中的方法
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="queueName"></param>
        public void AbortActionCorotineInCurrentCommand<T>(string queueName = "default", object param = null) where T : IActionCoroutine
        {
            MessageCommand msgCmd = MessageCommandInvoker.Instance.GetCurrentCommnad(queueName);
            if (msgCmd != null)
            {
                T action = default(T);
                // Uses the same first-match-by-type-name rule; with no current command or no
                // match, nothing happens.
                if (msgCmd.ContainsAction<T>(out action))
                {
                    action.AbortAction(param);
                }
            }
        }
    }
}
