/*
 * Undo/redo command for switching the ocean on or off: it stores the state before and after,
 * Execute applies the after state and UnExecute the before state.
 */
using UnityEngine;
using VoxelTerrainCore;
using VoxelTerrainCore.Ceto;

namespace VoxTerrainLogic
{
    class UnRedoOceanOpeanAction : ICommand
    {
        bool bOpen = false;   //操作前
        bool aOpen = false;   //操作后
        public UnRedoOceanOpeanAction(bool bOpen,bool aOpen)
        {
            this.bOpen = bOpen;
            this.aOpen = aOpen;
        }
        public override void Execute()
        {
            Do(aOpen);
        }
        public override void UnExecute()
        {
            Do(bOpen);
        }
        private void Do(bool isOpen)
        {
            // The notification goes out for both states; then, if CetoWaterMannager exists, the
            // ocean instance is bound from the map's OceanSystem when opening or cleared when
            // closing, each only when not already in that state.
            NotifyCenter.Instance().Notify(EM_NotifyMessage.eNM_UpdateSeaOpen, isOpen);
            if (isOpen)
            {
                //开启海洋系统
                if (CetoWaterMannager.Instance != null && CetoWaterMannager.Instance.oceanInstance == null)
                {
                    CetoWaterMannager.Instance.oceanInstance = TerrainMap.GetInstance().OceanSystem.GetComponent<Ocean>();
                }
            }
            else
            {
                //关闭海洋系统
                if (CetoWaterMannager.Instance != null && CetoWaterMannager.Instance.oceanInstance != null)
                {
                    CetoWaterMannager.Instance.oceanInstance = null;
                }

            }
        }
    }
}
