/*
 * Snapshots of the chunks and height-map cells a drag changes are kept in per-key dictionaries.
 * "Before" calls keep the first record for a key and "after" calls overwrite it, so what remains
 * is each key's state at the start and at the end of the drag. All of this lives in one lazily
 * made instance. Callers are expected to call BeginDragAction, then any number of before and after
 * calls, then EndDragAction or CancelDragAction; entering or leaving material replace also
 * discards the recording.
 */
using System.Collections.Generic;
using UnityEngine;
using VoxelTerrainCore;

namespace VoxTerrainLogic
{
    /// <summary>
    /// The editor's recorder of terrain edits (154's IActionRecorder): while a drag goes on, each stroke hands it the
    /// chunks (voxel terrain) or height-map cells it changes before and after the change; the first "before" and the
    /// last "after" of each are kept. EndDragAction makes them one UndoRedoAction on UndoRedo.singleton, so one undo
    /// reverts the whole drag; CancelDragAction drops them. Decoration edits are recorded as their own commands.
    /// </summary>
    public class WorldRecorder : IActionRecorder
    {
        private static WorldRecorder _instance;
        public static WorldRecorder Instance { get { return _instance ?? (_instance = new WorldRecorder()); } }

        /// <summary>
        /// Keyed by chunk position, so a chunk touched by many strokes has one record on each side.
        /// </summary>
        private readonly Dictionary<Vector3i, ChunkRecord> oldChunks = new Dictionary<Vector3i, ChunkRecord>();
        private readonly Dictionary<Vector3i, ChunkRecord> newChunks = new Dictionary<Vector3i, ChunkRecord>();
        private readonly Dictionary<Vector2i, ContorlMapRecord> oldCells = new Dictionary<Vector2i, ContorlMapRecord>();
        private readonly Dictionary<Vector2i, ContorlMapRecord> newCells = new Dictionary<Vector2i, ContorlMapRecord>();
        private readonly List<int> oldTextureIds = new List<int>();
        private readonly List<int> newTextureIds = new List<int>();
        private readonly List<DecorationObject> randomDecorations = new List<DecorationObject>();
        private readonly List<DecorationObject> deletedRandomDecorations = new List<DecorationObject>();
        private readonly Dictionary<int, newOrold_DecorationInfo> effectedDecorations = new Dictionary<int, newOrold_DecorationInfo>();
        private readonly Dictionary<int, DecorationObject> effectedObjects = new Dictionary<int, DecorationObject>();
        private readonly List<DecorationActionData> deletedDecorations = new List<DecorationActionData>();

        /// <summary>True while the material-replace tool is in use.</summary>
        public bool IsMaterialReplace { get; private set; }

        public void BeginDragAction()
        {
            // Starting a drag discards anything left from a drag that was never ended.
            CancelDragAction();
        }

        /// <summary>Drops what the current drag recorded; the terrain keeps its changes.</summary>
        public void CancelDragAction()
        {
            oldChunks.Clear(); newChunks.Clear();
            oldCells.Clear(); newCells.Clear();
            oldTextureIds.Clear(); newTextureIds.Clear();
            randomDecorations.Clear(); deletedRandomDecorations.Clear();
            effectedDecorations.Clear(); effectedObjects.Clear();
            deletedDecorations.Clear();
        }

        /// <summary>Makes the recorded drag one command on the undo stack (nothing when nothing was recorded).</summary>
        public void EndDragAction(EM_CommandSource source, EM_CommandAction action, string content, bool isRandomDec = false)
        {
            // Only the "before" collections are tested, so a drag that recorded only "after"
            // states adds no command.
            if (oldChunks.Count == 0 && oldCells.Count == 0 && randomDecorations.Count == 0 && deletedRandomDecorations.Count == 0
                && effectedDecorations.Count == 0 && deletedDecorations.Count == 0)
            {
                return;
            }
            var command = new UndoRedoAction();
            // Chunk records are always set, even as empty lists when the drag touched only
            // height-map cells or decorations.
            command.SetChunkRecords(new List<ChunkRecord>(oldChunks.Values), new List<ChunkRecord>(newChunks.Values));
            if (oldCells.Count > 0)
            {
                var oldHeights = new List<HeightMapRecord>();
                var newHeights = new List<HeightMapRecord>();
                // Height records are built from the same cell records and carry only the
                // height-map point.
                foreach (var r in oldCells.Values) oldHeights.Add(new HeightMapRecord { heightMapData = r.heightMapData });
                foreach (var r in newCells.Values) newHeights.Add(new HeightMapRecord { heightMapData = r.heightMapData });
                command.SetHeightMapRecord(oldHeights, newHeights);
                command.SetControlMapRecord(new List<ContorlMapRecord>(oldCells.Values), new List<int>(oldTextureIds),
                    new List<ContorlMapRecord>(newCells.Values), new List<int>(newTextureIds));
            }
            if (randomDecorations.Count > 0) command.SetRandomDecoration(randomDecorations);
            if (deletedRandomDecorations.Count > 0) command.SetRandomDeleteDecoration(deletedRandomDecorations);
            if (effectedDecorations.Count > 0)
            {
                var moved = new Dictionary<int, newOrold_DecorationInfo>();
                foreach (var e in effectedDecorations)
                {
                    var info = e.Value;
                    DecorationObject obj;
                    // The end place is read from the live object, because
                    // AddDragActionEffectedDecObjs stored the starting place as both old and new.
                    // If the object is gone or null, the new place stays equal to the old one.
                    if (effectedObjects.TryGetValue(e.Key, out obj) && obj != null) info.newInfo = obj.PlaceInfo;
                    moved[e.Key] = info;
                }
                command.SetEffectedDeoObjs(moved);
            }
            if (deletedDecorations.Count > 0) command.SetDeleteDecorationInfo(deletedDecorations);
            command.Init(source, action, content);
            // The recording is cleared before the command is pushed, so the next drag starts
            // empty.
            CancelDragAction();
            UndoRedo.singleton.AddCommand(command);
        }

        public void EnterMaterialReplace()
        {
            CancelDragAction();
            IsMaterialReplace = true;
        }

        public void ExitMaterialReplace()
        {
            CancelDragAction();
            IsMaterialReplace = false;
        }

        #region voxel chunks
        /// <summary>
        /// Reads every block of one chunk from the voxel terrain into a jagged n×n×n array. Blend
        /// lists are cloned so the record holds arrays of its own.
        /// </summary>
        private static ChunkRecord Snapshot(Vector3i chunkPos)
        {
            var terrain = TerrainMap.GetInstance<VoxelTerrain>();
            int n = VoxelMap.BlockNumPerAxisInAChunk;
            var record = new ChunkRecord { pos = chunkPos, blocks = new BlockData[n][][] };
            for (int x = 0; x < n; x++)
            {
                record.blocks[x] = new BlockData[n][];
                for (int y = 0; y < n; y++)
                {
                    record.blocks[x][y] = new BlockData[n];
                    for (int z = 0; z < n; z++)
                    {
                        terrain.GetBlockData(chunkPos, new Vector3i(x, y, z), ref record.blocks[x][y][z]);
                        if (record.blocks[x][y][z].blendColorList != null)
                            record.blocks[x][y][z].blendColorList = (byte[])record.blocks[x][y][z].blendColorList.Clone();
                    }
                }
            }
            return record;
        }

        public void AddDragActionBefore(Vector3i v3iPosChunk)
        {
            // The first snapshot of a chunk during a drag is kept; later strokes leave it alone.
            if (!oldChunks.ContainsKey(v3iPosChunk)) oldChunks[v3iPosChunk] = Snapshot(v3iPosChunk);
        }

        public void AddDragActionAfter(Vector3i v3iPosChunk)
        {
            // Each stroke overwrites the snapshot, so the last one of the drag is kept.
            newChunks[v3iPosChunk] = Snapshot(v3iPosChunk);
        }

        public void AddDragActionBefore(List<Vector3i> affectedChunkPosSet)
        {
            foreach (var pos in affectedChunkPosSet) AddDragActionBefore(pos);
        }

        public void AddDragActionAfter(List<Vector3i> affectedChunkPosSet)
        {
            foreach (var pos in affectedChunkPosSet) AddDragActionAfter(pos);
        }

        public void AddDigDataBefore(Vector3i chunkPos) { AddDragActionBefore(chunkPos); }
        public void AddDigDataAfter(Vector3i chunkPos) { AddDragActionAfter(chunkPos); }
        public void AddMaterialReplaceActionBefore(List<Vector3i> chunks) { AddDragActionBefore(chunks); }
        public void AddMaterialReplaceActionAfter(List<Vector3i> chunks) { AddDragActionAfter(chunks); }
        #endregion

        #region height map
        /// <summary>
        /// Each cell is keyed by the truncated x and z of its height point, so (3.7, 10, 5.2)
        /// becomes (3, 5). Its colours come from index i of each control list, and a missing or
        /// shorter list gives fewer colours. When keepFirst is set, a cell already present is
        /// skipped.
        /// </summary>
        private static void AddCells(Dictionary<Vector2i, ContorlMapRecord> cells, bool keepFirst, List<Vector3> heights,
            List<Color> control1, List<Color> control2)
        {
            if (heights == null) return;
            for (int i = 0; i < heights.Count; i++)
            {
                var key = new Vector2i((int)heights[i].x, (int)heights[i].z);
                if (keepFirst && cells.ContainsKey(key)) continue;
                var colors = new List<Color>();
                if (control1 != null && i < control1.Count) colors.Add(control1[i]);
                if (control2 != null && i < control2.Count) colors.Add(control2[i]);
                cells[key] = new ContorlMapRecord { heightMapData = heights[i], controlMapValue = colors };
            }
        }

        public void AddDragActionBefore(List<Vector3> effectHeightMap, List<Color> effectControlMap1, List<Color> effectControlMap2, List<int> effectTextureId)
        {
            AddCells(oldCells, true, effectHeightMap, effectControlMap1, effectControlMap2);
            // Texture IDs are taken only from the first "before" call that passes a list.
            if (oldTextureIds.Count == 0 && effectTextureId != null) oldTextureIds.AddRange(effectTextureId);
        }

        public void AddDragActionAfter(List<Vector3> effectHeightMap, List<Color> effectControlMap1, List<Color> effectControlMap2, List<int> effectTextureId)
        {
            AddCells(newCells, false, effectHeightMap, effectControlMap1, effectControlMap2);
            // "After" texture IDs are replaced on every call, so the last stroke's list is kept.
            newTextureIds.Clear();
            if (effectTextureId != null) newTextureIds.AddRange(effectTextureId);
        }

        /// <summary>The material tool's form: the control colours per cell.</summary>
        public void AddDragActionBefore(List<Vector3> heights, List<List<Color>> controls, List<int> textureIds)
        {
            List<Color> c1, c2;
            // The per-cell colour lists are split into the two control-map lists, then follow the
            // same path.
            HeightMapTerrainControlMaps.Split(controls, out c1, out c2);
            AddDragActionBefore(heights, c1, c2, textureIds);
        }

        public void AddDragActionAfter(List<Vector3> heights, List<List<Color>> controls, List<int> textureIds)
        {
            List<Color> c1, c2;
            HeightMapTerrainControlMaps.Split(controls, out c1, out c2);
            AddDragActionAfter(heights, c1, c2, textureIds);
        }
        #endregion

        #region decorations
        public void AddRandomDecorations(List<DecorationObject> decorations)
        {
            if (decorations != null) randomDecorations.AddRange(decorations);
        }

        public void DelRandomDecorations(DecorationObject delObj)
        {
            if (delObj != null) deletedRandomDecorations.Add(delObj);
        }

        /// <summary>A decoration edit is a command of its own, on the undo stack at once.</summary>
        public void Record(DecorationObject[] objects, DecorateAction curAction)
        {
            // A null or empty selection records nothing.
            if (objects == null || objects.Length == 0) return;
            var command = new UnRedoDecorateAction(objects, curAction);
            // Clear is recorded as a delete; every other action is recorded as an add.
            command.Init(EM_CommandSource.eCS_Decoration, curAction == DecorateAction.Clear ? EM_CommandAction.eCA_Delete : EM_CommandAction.eCA_Add, "");
            UndoRedo.singleton.AddCommand(command);
        }

        /// <summary>Decorations a terrain edit moves: their place before the drag, and after it at its end.</summary>
        public void AddDragActionEffectedDecObjs(List<DecorationObject> decorationObjects)
        {
            if (decorationObjects == null) return;
            foreach (var obj in decorationObjects)
            {
                // Null objects are skipped. An ID already seen keeps the place it had when first
                // recorded, which is its place at the drag's start.
                if (obj == null || effectedDecorations.ContainsKey(obj.ID)) continue;
                effectedDecorations[obj.ID] = new newOrold_DecorationInfo { oldInfo = obj.PlaceInfo, newInfo = obj.PlaceInfo };
                effectedObjects[obj.ID] = obj;
            }
        }

        public void AddDeleteDecorationDragActionArea(List<DecorationObject> decorationObjects)
        {
            if (decorationObjects == null) return;
            foreach (var obj in decorationObjects)
                if (obj != null) deletedDecorations.Add(new DecorationActionData { placeInfo = obj.PlaceInfo, guid = obj.Guid, id = obj.ID, _oldId = -1 });
        }
        #endregion
    }
}
