/*
 * Wraps a parameterless delegate so it can be queued as an IEditorTask; DoTask runs it, and a null
 * delegate makes a no-op.
 */
using UnityEngine;

namespace GarreLor
{
    public class EditorTask : IEditorTask
    {

        public delegate void DoEditorTask();

        DoEditorTask m_DoEditorTask;

        public EditorTask(DoEditorTask doEditorTask)
        {
            m_DoEditorTask = doEditorTask;
        }

        public void DoTask()
        {

            if (m_DoEditorTask != null)
            {
                m_DoEditorTask();
            }
        }
    }

}
