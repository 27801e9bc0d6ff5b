/*
 * Runs the several MessageCommands produced from one message strictly one after another.
 * BuildAndRunCommandList parses the message, converts it with the list hook and attaches the
 * caller's callbacks to every command. RunMessageCommand then hands only the head of the list to
 * the invoker. That command's completion, or the cancellation of the command last handed over,
 * sends the next one. A later call replaces the pending list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

using System.Linq;

namespace MessageCommandFrame
{
    public class MessageCommandListManager
    {
        #region static method

        private static MessageCommandListManager _instance;
        private static readonly object locker = new object();

        /// <summary>  
        /// 实例化  
        /// </summary>  
        public static MessageCommandListManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (locker)
                    {
                        if (_instance == null)
                        {
                            _instance = new MessageCommandListManager();
                        }
                    }
                }
                return MessageCommandListManager._instance;
            }
        }

        private MessageCommandListManager()
        {
        }

        #endregion
        public delegate void ParseMessageCommandList(ref List<MessageCommand> commandList, Command message);
        /// <summary>
        /// Hook that fills the command list from a parsed Command; without it every message yields
        /// an empty list.
        /// </summary>
        public ParseMessageCommandList ParseMessageCommandListExternal;

        /// <summary>
        /// 构建命令执行链
        /// </summary>
        /// <param name="message"></param>
        /// <param name="tag"></param>
        /// <param name="onCommandStart"></param>
        /// <param name="OnCommandComplete"></param>
        public void BuildAndRunCommandList(string message, string tag = "", UnityAction<MessageCommand> onCommandStart = null, UnityAction<MessageCommand> OnCommandComplete = null)
        {

            //解析Message
            CommandManager.Instance.OnRecieveCommand(message);
            Command command = CommandManager.Instance.CurrentCommand;
            //转换为MessageCommand
            _messageCommand = MessageCommandConverter.GetMessageCommandList(command, tag);
            // Caller callbacks go on every command in the list, not just the first.
            if (OnCommandComplete != null)
            {
                foreach (var item in _messageCommand)
                    item.OnCommandComplete += OnCommandComplete;
            }

            if (onCommandStart != null)
            {
                foreach (var item in _messageCommand)
                    item.OnCommandStart += onCommandStart;
            }
            RunMessageCommand();
            Debug.LogFormat("解析消息并且执行 BuildAndRunCommandList end {0}", Time.realtimeSinceStartup);

        }

        /// <summary>
        /// Pending commands not yet handed to the invoker; RunMessageCommand removes them from the
        /// front and needs this list to be non-null.
        /// </summary>
        public List<MessageCommand> _messageCommand;
        public MessageCommand _curMsgCmd;


        private void OnCommandStart(MessageCommand msgCmd)
        {

        }

        private void OnCommandEnd(MessageCommand msgCmd)
        {
            RunMessageCommand();

        }
        private void OnCommandCancel(MessageCommand curMsgCmd)
        {
            // Only a cancel of the command this manager last handed over advances the list, so a
            // stale cancel from an earlier command is ignored.
            if (_curMsgCmd == curMsgCmd)
                RunMessageCommand();
        }
        #region 顺序执行列表中事件
        public void RunMessageCommand()
        {

            if (_messageCommand.Count() > 0)
            {
                _curMsgCmd = _messageCommand[0];
                // Zero-action commands are skipped by removing them and recursing through
                // OnCommandEnd, so a list of empty commands drains in one call.
                if(_curMsgCmd.ActionCount == 0)
                {
                    _messageCommand.RemoveAt(0);
                    OnCommandEnd(_curMsgCmd);
                    return;
                }
                _curMsgCmd.OnCommandStart += OnCommandStart;
                _curMsgCmd.OnCommandComplete += OnCommandEnd;
                _curMsgCmd.OnCommandCancel += OnCommandCancel;
                Debug.LogFormat("消息执行 CommandEnqueue ActionCount {0}", _curMsgCmd.ActionCount);
                // Taken off the list before it is queued: a command can complete (and run the next) before
                // CommandEnqueue returns.
                _messageCommand.RemoveAt(0);
                // The command goes to its own QueueName with no lock key. If a locked queue, or
                // one that drops it, receives it, neither completion nor cancel fires, and the
                // rest of the list stays pending.
                MessageCommandInvoker.Instance.CommandEnqueue(_curMsgCmd);
            }
        }

        #endregion
    }
}
