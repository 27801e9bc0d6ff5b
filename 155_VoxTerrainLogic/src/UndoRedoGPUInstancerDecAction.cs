/*
 * Undo/redo command for GPU-instanced decoration changes: Execute pushes the after info and
 * UnExecute the before info to GPUInstancerDecManager, and both then notify decoration listeners.
 */
using UnityEngine;
using VoxelTerrainCore;

namespace VoxTerrainLogic
{
    public class UndoRedoGPUInstancerDecAction : ICommand
    {
        private GPUInstancer.GPUInstancerDecInfo m_before;
        private GPUInstancer.GPUInstancerDecInfo m_cur;
         public UndoRedoGPUInstancerDecAction(GPUInstancer.GPUInstancerDecInfo before,GPUInstancer.GPUInstancerDecInfo after)
        {
            m_before = before;
            m_cur = after;
        }

        public override void Execute()
        {
            GPUInstancer.GPUInstancerDecManager.GetInstance().ChangeGPUInstancerInfo(m_cur);
            NotifyOnDecorationUndoRedo();
        }

        public override void UnExecute()
        {
            GPUInstancer.GPUInstancerDecManager.GetInstance().ChangeGPUInstancerInfo(m_before);
            NotifyOnDecorationUndoRedo();
        }

        private void NotifyOnDecorationUndoRedo()
        {
            // Sent after the info is swapped in either direction, so listeners see the applied
            // state.
            NotifyCenter.Instance().Notify(EM_NotifyMessage.eNM_RedoUndoDecoration);
        }
    }
}
