/*
 * Abstract base for each undoable edit in this code: a subclass applies its change in Execute and
 * reverses it in UnExecute, and UndoRedo calls these as it moves commands between its stacks.
 */
using System;
using VoxelTerrainCore;

namespace VoxTerrainLogic
{
    public abstract class ICommand
    {
        private EM_CommandSource m_eSource;
        private EM_CommandAction m_eAction;
        private string m_strContent;
        private DateTime m_dateTime;

        public EM_CommandSource source { get { return m_eSource; } }
        public EM_CommandAction action { get { return m_eAction; } }
        public string content { get { return m_strContent; } }
        public DateTime dateTime { get { return m_dateTime; } }

        public void Init(EM_CommandSource source, EM_CommandAction eAction, string strContent)
        {
            m_eSource = source;
            m_eAction = eAction;
            m_strContent = strContent;
            // Records the local time when Init is called, not when the command is executed.
            m_dateTime = System.DateTime.Now;
        }

        public abstract void Execute();

        public abstract void UnExecute();
    }
}
