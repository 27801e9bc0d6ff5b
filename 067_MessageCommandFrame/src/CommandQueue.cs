/*
 * Runs MessageCommands one after another for one named queue. CommandEnqueue stores a command and
 * registers OnNext on its completion event, so each finished command pulls the next one from the
 * FIFO. The execute type decides whether a new arrival waits, cancels the running command or is
 * dropped. A lock key, once set, admits only commands carrying that key, and SetEnable pauses or
 * resumes dequeuing. _currentCommand keeps the last started command even after it has finished.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UniRx;

namespace MessageCommandFrame
{
    /// <summary>
    /// 命令队列
    /// </summary>
    public class CommandQueue
    {
        /// <summary>
        /// Intelligent mode weighs the running command's Interruptable flag and its actions;
        /// Interruption mode always cancels the running command.
        /// </summary>
        private CommandExecuteType executeType = CommandExecuteType.Intelligent;
        private Queue<MessageCommand> _commandQueue = new Queue<MessageCommand>();
        private MessageCommand _currentCommand;
        private bool _isRunning = true;//队列可中断，当前命令停止，下一条命令开始
        /// <summary>
        /// Empty means unlocked. The first Lock key wins, and later keys are ignored until UnLock
        /// is called with that same key.
        /// </summary>
        private string _lockKey = string.Empty;
        public MessageCommand CurrentCommand
        {
            get { return this._currentCommand; }
        }
        /// <summary>
        /// 设置队列执行类型
        /// </summary>
        /// <param name="commandExecuteType"></param>
        public void SetExecuteType(CommandExecuteType commandExecuteType)
        {
            executeType = commandExecuteType;
        }
        /// <summary>
        /// 队列开启关闭
        /// </summary>
        /// <param name="enable"></param>
        public void SetEnable(bool enable)
        {
            _isRunning = enable;
            // Resuming starts the oldest waiting command at once; OnNext does not check whether
            // the current command is still running.
            if (enable)
            {
                OnNext();
            }
        }
        /// <summary>
        /// 阻塞队列
        /// </summary>
        /// <param name="key"></param>
        public void Lock(string key)
        {
            if (string.IsNullOrEmpty(_lockKey))
            {
                _lockKey = key;
            }
        }
        /// <summary>
        /// 非阻塞队列
        /// </summary>
        /// <param name="key"></param>
        public void UnLock(string key)
        {
            if (_lockKey == key)
            {
                _lockKey = string.Empty;
            }
        }

        /// <summary>
        /// 将命令送入队列
        /// </summary>
        /// <param name="command"></param>
        public void CommandEnqueue(MessageCommand command,string key = "")
        {
            if (!string.IsNullOrEmpty(_lockKey))
            {
                if (key != _lockKey)
                {
                    // While the queue is locked, a command whose key differs from the lock key is
                    // discarded, not held back.
                    return;
                }
            }
            // Commands with no actions are ignored, so they never become current.
            if (command != null && command.ActionCount > 0)
            {
                _commandQueue.Enqueue(command);
                command.OnCommandComplete += OnNext;
                Debug.LogFormat("队列类型 executeType {0}", executeType);
                // _currentCommand is never cleared, so this idle branch is taken only for the
                // queue's first command. Later arrivals in Intelligent mode fall through to the
                // checks below even when the previous command has already finished.
                if (_currentCommand == null || executeType == CommandExecuteType.Interruption)
                {
                    if (_currentCommand != null)
                    {
                        _currentCommand.Cancel();
                    }
                    // Cancel does not raise OnCommandComplete, so this call is what advances the
                    // queue. It starts the oldest waiting command, which is the new one when
                    // nothing else was waiting.
                    OnNext();
                    return;
                }
                else if (_currentCommand != null && executeType == CommandExecuteType.Intelligent)
                {
                    // A running command with Interruptable false keeps the new one queued until it
                    // completes and fires OnNext. A finished command has Interruptable and
                    // CmdComplete both true, so its Cancel does nothing and the new command simply
                    // starts.
                    if (_currentCommand.Interruptable == true)
                    {
                        Common._Log.Info(this, "当前指令Interruptable == true");
                        //判断当前指令包含 AppHideAction动作
                        if (_currentCommand.IsActionContain("AppHideAction"))
                        {
                            Common._Log.Info(this, "当前指令包含AppHideAction");
                            //如果执行指令包含3D_CharacterEx_Switch或者AppShowAction指令 打断执行该指令
                            if (command.IsActionContain("3D_CharacterEx_Switch") || command.IsActionContain("AppShowAction"))
                            {
                                Common._Log.Info(this, "要执行指令包含3D_CharacterEx_Switch或者");
                                Common._Log.Info(this, "打断当前指令");
                                _currentCommand.Cancel();
                            }
                            else//否则丢弃
                            {
                                // Drops the command just added, which sits at the tail: with A, B
                                // and the new command queued, Take(2) rebuilds the queue as A, B.
                                // Its OnNext handler is removed as well, so it cannot advance this
                                // queue later.
                                _commandQueue = new Queue<MessageCommand>(_commandQueue.Take(_commandQueue.Count - 1));
                                command.OnCommandComplete -= OnNext;
                                return;
                            }
                        }
                        else
                        {
                            //打断当前指令
                            Common._Log.Info(this, "打断当前指令");
                            _currentCommand.Cancel();
                        }
                        OnNext();
                    }
                }
            }

        }

        private void OnNext(MessageCommand lastCommand = null)
        {
            if (_isRunning && _commandQueue.Count > 0)
            {
                _currentCommand = _commandQueue.Dequeue();
                if (_currentCommand != null)
                {
                    // Null entries are skipped by recursing. An unbuilt command only logs an error
                    // in Invoke and never completes, so nothing advances the queue from it.
                    _currentCommand.Invoke();
                }
                else
                {
                    OnNext();
                }

            }
        }
    }

}
