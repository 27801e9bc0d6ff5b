/*
 * Keeps undo and redo history for user actions as two stacks of commands held by one lazily
 * created UndoRedoManager. UndoRedoCommand carries its undo and redo behaviour as UnityEvent
 * listeners that callers attach through onUndo and onRedo, and registers itself with the manager
 * through Submit or SubmitAndExecute. Undo moves the newest command from the undo stack to the
 * redo stack and runs it, Redo does the reverse, and adding any new command discards the redo
 * history.
 */
using System;
using System.Collections.Generic;
using RalvoRo.LabEvent;
using UnityEngine.Events;

namespace RalvoRo
{
    public class UndoRedoCommand : IUndoRedoCommand
    {
        private UnityEvent _UndoEvent = new UnityEvent();
        private UnityEvent _RedoEvent = new UnityEvent();
        public UnityEvent onUndo 
        {
            get { return _UndoEvent;}
        }

        public UnityEvent onRedo 
        {
            get { return _RedoEvent;}
        }
        
        /// <summary>
        /// Virtual so subclasses can replace or extend the event-based behaviour; the manager runs
        /// commands through Undo and Redo.
        /// </summary>
        public virtual void Undo()
        {
            _UndoEvent.Invoke();
        }

        public virtual void Redo()
        {
            _RedoEvent.Invoke();
        }

        /// <summary>
        /// Records an action that has already been applied, so nothing runs now; SubmitAndExecute
        /// also runs Redo once as the initial do.
        /// </summary>
        public void Submit()
        {
            UndoRedoManager.Instance.AddUndoRedoCommand(this);
        }

        public void SubmitAndExecute()
        {
            UndoRedoManager.Instance.AddExecuteCommand(this);
        }
    }

    public class UndoRedoManager : IMsgSender
    {
        public static UndoRedoManager _gInstance;
        
        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public static UndoRedoManager Instance
        {
            get
            {
                if (_gInstance == null)
                {
                    _gInstance = new UndoRedoManager();
                }

                return _gInstance;
            }
        }
        
        private UndoRedoManager()
        {
        }

        private Stack<IUndoRedoCommand> _RedoStack = new Stack<IUndoRedoCommand>();
        private Stack<IUndoRedoCommand> _UndoStack = new Stack<IUndoRedoCommand>();

        public void AddUndoRedoCommand(IUndoRedoCommand command)
        {
            if (command == null) 
                return;
            _UndoStack.Push(command);
            _RedoStack.Clear();
        }
        
        /// <summary>
        /// The command is pushed before Redo runs.
        /// </summary>
        public void AddExecuteCommand(IUndoRedoCommand command)
        {
            if (command == null) 
                return;
            _UndoStack.Push(command);
            command.Redo();
            _RedoStack.Clear();
        }

        public void Clear()
        {
            _RedoStack.Clear();
            _UndoStack.Clear();
        }
        
        public void Undo()
        {
            if (_UndoStack.Count > 0)
            {
                // The command moves to the redo stack before it runs, so it changes stacks even
                // when Undo throws; the Sim-channel message is sent only after a successful Undo.
                IUndoRedoCommand command = _UndoStack.Pop();
                _RedoStack.Push(command);
                try
                {
                    command.Undo();
                    this.SendMsgByChannel(MsgChannel.Sim, "Undo");
                }
                catch (Exception e)
                {
                    U3DUtil.LogAppError("Fail to Undo:" + e.Message + e.StackTrace);
                }
                
            }
        }

        public void Redo()
        {
            if (_RedoStack.Count > 0)
            {
                // Mirror of Undo: the command returns to the undo stack before Redo runs, and an
                // exception is logged rather than thrown.
                IUndoRedoCommand command = _RedoStack.Pop();
                _UndoStack.Push(command);
                try
                {
                    command.Redo();
                    this.SendMsgByChannel(MsgChannel.Sim, "Redo");
                }
                catch (Exception e)
                {
                    U3DUtil.LogAppError("Fail to Redo:" + e.Message + e.StackTrace);
                }
            }
        }
        
        public bool CanRedo()
        {
            return _RedoStack.Count > 0;
        }

        public bool CanUndo()
        {
            return _UndoStack.Count > 0;
        }
    }
    
}
