/*
 * Stores snapshots of material-replace selections and replays them for undo and redo. A snapshot
 * record holds a clicked block, its selected blocks and the texture indices per chunk; the
 * height-map variant holds a selected position and an area instead. Both command classes work the
 * same way. They clear MaterialReplaceController and then re-add every area from one snapshot
 * list: the current list on Execute and the previous list on UnExecute. Each call therefore
 * replaces the controller's whole state rather than patching it.
 */
using System.Collections.Generic;
using VoxelTerrainCore;

namespace VoxTerrainLogic
{
    public class MaterialReplaceDataUnRedo
    {
        public Vector3i clickBlockPos;
        public int textureIndex;
        public HashSet<Vector3i> blocks = new HashSet<Vector3i>();
        public Dictionary<Vector3i, List<int>> _chunkTextureIndexs = new Dictionary<Vector3i, List<int>>();
        public List<int> needChangeTextureIndexs = new List<int>();
    }
    public class UndoRedoMaterialReplaceAction : ICommand
    {
        private List<MaterialReplaceDataUnRedo> curUnRedoData;
        private List<MaterialReplaceDataUnRedo> preUnRedoData;
        private bool isCreate;
        public UndoRedoMaterialReplaceAction(List<MaterialReplaceDataUnRedo> data, bool isCreate)
        {
            this.isCreate = isCreate;
            // Copies the list itself but not its records, which stay shared with the caller.
            curUnRedoData = new List<MaterialReplaceDataUnRedo>(data);
        }

        /// <summary>
        /// Takes both lists by reference; UnExecute reads preUnRedoData, which only this
        /// constructor sets.
        /// </summary>
        public UndoRedoMaterialReplaceAction(List<MaterialReplaceDataUnRedo> cur, List<MaterialReplaceDataUnRedo> pre)
        {
            curUnRedoData = cur;
            preUnRedoData = pre;
        }

        public override void Execute()
        {
            // Clearing first means no area from the other snapshot can survive; an empty list
            // leaves the controller with no areas.
            MaterialReplaceController.Instance.ClearData();
            for (int i = 0; i < curUnRedoData.Count; i++)
            {
                MaterialReplaceController.Instance.AddAreaByUnRedoData(curUnRedoData[i].clickBlockPos, curUnRedoData[i].blocks,
                    curUnRedoData[i].needChangeTextureIndexs, curUnRedoData[i]._chunkTextureIndexs);
            }
        }

        public override void UnExecute()
        {
            // Same replay as Execute, driven by the previous snapshot instead.
            MaterialReplaceController.Instance.ClearData();
            for (int i = 0; i < preUnRedoData.Count; i++)
            {
                MaterialReplaceController.Instance.AddAreaByUnRedoData(preUnRedoData[i].clickBlockPos, preUnRedoData[i].blocks,
                    preUnRedoData[i].needChangeTextureIndexs, preUnRedoData[i]._chunkTextureIndexs);
            }
        }
    }

    public class MaterialReplaceDataHeightMapUnRedo
    {
        public Vector3i selectPos;
        public HashSet<Vector3i> area;

    }

    /// <summary>
    /// 替换高度图
    /// </summary>
    class UnRedoMaterialReplaceHeightMapAction : ICommand
    {
        private List<MaterialReplaceDataHeightMapUnRedo> curUnRedoData;
        private List<MaterialReplaceDataHeightMapUnRedo> preUnRedoData;
        private bool isCreate;
        public UnRedoMaterialReplaceHeightMapAction(List<MaterialReplaceDataHeightMapUnRedo> data, bool isCreate)
        {
            this.isCreate = isCreate;
            curUnRedoData = new List<MaterialReplaceDataHeightMapUnRedo>(data);
        }

        public UnRedoMaterialReplaceHeightMapAction(List<MaterialReplaceDataHeightMapUnRedo> cur, List<MaterialReplaceDataHeightMapUnRedo> pre)
        {
            curUnRedoData = cur;
            preUnRedoData = pre;
        }

        public override void Execute()
        {
            // Replays each stored selection through the height-map path after clearing, just as
            // the block-based command does.
            MaterialReplaceController.Instance.ClearData();
            for (int i = 0; i < curUnRedoData.Count; i++)
            {
                MaterialReplaceController.Instance.AddAreaByUnRedoDataHeightMap(curUnRedoData[i].selectPos, curUnRedoData[i].area);
            }
        }

        public override void UnExecute()
        {
            // Restores the earlier height-map selections in list order.
            MaterialReplaceController.Instance.ClearData();
            for (int i = 0; i < preUnRedoData.Count; i++)
            {
                MaterialReplaceController.Instance.AddAreaByUnRedoDataHeightMap(preUnRedoData[i].selectPos, preUnRedoData[i].area);
            }
        }
    }
}
