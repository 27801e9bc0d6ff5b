/*
 * Single undo/redo history. Undo and redo lists act as stacks whose top is the last element, and
 * each is capped at CommandSizeLimited entries. When a new command is added while redo entries
 * exist, the abandoned redo branch is moved into m_lstCommandBuffer. Undoing that new command then
 * restores the branch onto the redo stack and parks the command in m_commandBuffer, and Redo
 * replays the parked command first. Each public stepping method ends by notifying
 * eNM_UpdateHistoryItem.
 */
using System;
using System.Collections.Generic;
using VoxelTerrainCore;

namespace VoxTerrainLogic
{
    public class UndoRedo
    {
        /// <summary>
        /// Cap for each stack. When a push makes the count exceed it, index 0 is removed: with 50
        /// entries, pushing a 51st drops the oldest.
        /// </summary>
        public static int CommandSizeLimited = 50;
        public static readonly UndoRedo singleton = new UndoRedo();
        /// <summary>
        /// Command from a branch that was undone back to the branch point. It is replayed by the
        /// next Redo, or moved onto the redo stack by a later normal Undo.
        /// </summary>
        private ICommand m_commandBuffer;

        public System.Action<ICommand> _funcAddCommandCallBack;
        private List<ICommand> _Undocommands = new List<ICommand>();
        private List<ICommand> _Redocommands = new List<ICommand>();
        /// <summary>
        /// Redo entries of an abandoned branch, kept so that undoing the command that abandoned
        /// them can bring them back.
        /// </summary>
        private List<ICommand> m_lstCommandBuffer = new List<ICommand>();

        public List<ICommand> undoCommands
        {
            get { return _Undocommands; }            
        }

        public List<ICommand> redoCommands
        {
            get { return _Redocommands; }
        }
        
        private UndoRedo() { }

        /// <summary>
        /// A null command is ignored with no notification and no callback.
        /// </summary>
        public void AddCommand(ICommand cmd)
        {
            if (cmd == null)
            {
                return;
            }

            PushUndoCommand(cmd);
            m_commandBuffer = null;
            // If redo entries exist, they are saved as the abandoned branch. Otherwise any older
            // saved branch is discarded, so only the most recent branch is kept.
            if (_Redocommands.Count > 0)
            {
                m_lstCommandBuffer.Clear();
                _Redocommands.ForEach(item =>
                {
                    m_lstCommandBuffer.Add(item);
                });
                _Redocommands.Clear();
            }
            else if (m_lstCommandBuffer.Count > 0)
            {
                m_lstCommandBuffer.Clear();
            }

            NotifyCenter.Instance().Notify(EM_NotifyMessage.eNM_UpdateHistoryItem);

            if (_funcAddCommandCallBack != null)
            {
                _funcAddCommandCallBack(cmd);
            }
        }

        public void Redo(int levels, bool bLoad = false)
        {
            if (bLoad)
            {
                // With bLoad set, both branch buffers are discarded first, so stepping uses only
                // the two stacks.
                ClearBuffer();
            }
            // Runs levels times. An iteration with nothing to apply does nothing, and if levels is
            // zero or negative only the notification is sent.
            for(int i=1;i<=levels;i++)
            {
                if (m_commandBuffer != null)
                {
                    m_commandBuffer.Execute();
                    // The parked command goes back onto the undo stack, and the current redo list
                    // becomes the saved branch again. This undoes what Undo did when it parked it.
                    PushUndoCommand(m_commandBuffer);
                    m_commandBuffer = null;
                    //保存多次撤销记录
                    m_lstCommandBuffer.Clear();
                    _Redocommands.ForEach(item =>
                    {
                        m_lstCommandBuffer.Add(item);
                    });
                    _Redocommands.Clear();
                }
                else if (_Redocommands.Count != 0)
                {
                    // Takes the top of the redo stack, executes it, and moves it to the undo
                    // stack.
                    ICommand command = _Redocommands[_Redocommands.Count - 1];
                    _Redocommands.RemoveAt(_Redocommands.Count - 1);
                    command.Execute();
                    PushUndoCommand(command);
                }
            }

            NotifyCenter.Instance().Notify(EM_NotifyMessage.eNM_UpdateHistoryItem);
        }

        public void Undo(int levels, bool bLoad = false)
        {
            if (bLoad)
            {
                ClearBuffer();
            }
            for (int i = 1; i <= levels;i++ )
            {
                if (_Undocommands.Count != 0)
                {
                    ICommand command = _Undocommands[_Undocommands.Count - 1];
                    _Undocommands.RemoveAt(_Undocommands.Count - 1);
                    command.UnExecute();

                    //保存多次撤销记录
                    if (m_lstCommandBuffer.Count > 0)
                    {
                        // The undone command is the one that abandoned the saved branch, so it is
                        // parked and the branch becomes the redo stack again.
                        m_commandBuffer = command;
                        _Redocommands.Clear();
                        m_lstCommandBuffer.ForEach(item =>
                        {
                            _Redocommands.Add(item);
                        });
                        m_lstCommandBuffer.Clear();
                    }
                    else
                    {
                        // A normal undo moves any buffered branching command onto the redo stack in
                        // place of the old branch, so Redo replays it after this one; from then on
                        // only the redo stack drives Redo.
                        if (m_commandBuffer != null)
                        {
                            _Redocommands.Clear();
                            PushRedoCommand(m_commandBuffer);
                            m_commandBuffer = null;
                        }
                        PushRedoCommand(command);
                    }
                }
            }
            NotifyCenter.Instance().Notify(EM_NotifyMessage.eNM_UpdateHistoryItem);
        }

        /// <summary>
        /// Reverses the latest command without putting it on the redo stack, and leaves the branch
        /// buffers as they are. DeleteUndoCommand removes the first remaining occurrence of that
        /// instance, if any, and sends the notification.
        /// </summary>
        public void UndoAndDeleteThis()
        {
            if (_Undocommands.Count != 0)
            {
                ICommand command = _Undocommands[_Undocommands.Count - 1];
                _Undocommands.RemoveAt(_Undocommands.Count - 1);
                command.UnExecute();
                this.DeleteUndoCommand(command);
            }
        }

        private void ClearBuffer()
        {
            m_commandBuffer = null;
            m_lstCommandBuffer.Clear();
        }

        /// <summary>
        /// Clears only the redo stack. The branch buffers are kept.
        /// </summary>
        public void ClearRedoBuf()
        {
            _Redocommands.Clear();
        }

        public void Clear()
        {
            m_commandBuffer = null;
            m_lstCommandBuffer.Clear();
            _Redocommands.Clear();
            _Undocommands.Clear();
        }

        public void PushRedoCommand(ICommand command)
        {
            _Redocommands.Add(command);
            if (_Redocommands.Count > CommandSizeLimited)
            {
                _Redocommands.RemoveAt(0);
            }
        }

        public void PushUndoCommand(ICommand command)
        {
            _Undocommands.Add(command);
            if (_Undocommands.Count > CommandSizeLimited)
            {
                _Undocommands.RemoveAt(0);
            }
        }

        /// <summary>
        /// 去掉当前撤销列表中的某条命令
        /// </summary>
        /// <param name="command"></param>
        public void DeleteUndoCommand(ICommand command)
        {
            // List.Remove uses reference equality for these command objects and removes at most
            // one occurrence.
            _Undocommands.Remove(command);
            NotifyCenter.Instance().Notify(EM_NotifyMessage.eNM_UpdateHistoryItem);
        }
    }
}
